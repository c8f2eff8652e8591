using System;
using System.Collections;
using VoxelBusters.NativePlugins;

/// <summary>
/// Schedules and clears the device's local notifications through the native plug-in.
/// </summary>
public class LocalNotificationManager : Singleton<LocalNotificationManager> {

	protected LocalNotificationManager(){}

	// Fires delaySeconds from now; the optional sound and user info key/value go with it when given.
	public void AddNotif(int delaySeconds, string text, eNotificationRepeatInterval repeat, string soundName = null, int badge = 0, string infoKey = null, string infoValue = null)
	{
		CrossPlatformNotification notification = new CrossPlatformNotification();
		notification.AlertBody = text;
		notification.FireDate = DateTime.Now.AddSeconds(delaySeconds);
		notification.RepeatInterval = repeat;
		if (!string.IsNullOrEmpty(soundName))
			notification.SoundName = soundName;
		IDictionary userInfo = new Hashtable();
		if (badge > 0)
			userInfo["badge"] = badge;
		if (!string.IsNullOrEmpty(infoKey))
			userInfo[infoKey] = infoValue;
		notification.UserInfo = userInfo;
		NPBinding.NotificationService.ScheduleLocalNotification(notification);
	}

	public void ResetAllNotifs()
	{
		NPBinding.NotificationService.CancelAllLocalNotification();
	}
}
