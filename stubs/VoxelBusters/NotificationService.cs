// Stand-in for the VoxelBusters Native Plugins local notification service (outside code, not available here): keeps
// the scheduled notifications in a list and logs them; nothing is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public enum eNotificationRepeatInterval {
		NONE,
		WEEK
	}

	public class CrossPlatformNotification {
		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public eNotificationRepeatInterval RepeatInterval { get; set; }
		public IDictionary UserInfo { get; set; }
		public string SoundName { get; set; }
	}

	public class NotificationService : MonoBehaviour {
		static int s_count;

		readonly List<CrossPlatformNotification> m_scheduled = new List<CrossPlatformNotification>();

		public ReadOnlyCollection<CrossPlatformNotification> ScheduledNotifications {
			get { return m_scheduled.AsReadOnly(); }
		}

		/// <summary>
		/// No notification is ever delivered at FireDate, while the plugin has the device show it
		/// then; the returned id is a count over all instances and is not kept with the
		/// notification.
		/// </summary>
		public string ScheduleLocalNotification(CrossPlatformNotification notification) {
			string id = "notification-" + (++s_count);
			m_scheduled.Add(notification);
			Debug.Log("NotificationService: " + id + " scheduled for " + notification.FireDate.ToString("u") + " (" + notification.RepeatInterval + "): " + notification.AlertBody);
			return id;
		}

		public void CancelAllLocalNotification() {
			Debug.Log("NotificationService: " + m_scheduled.Count + " notifications cancelled");
			m_scheduled.Clear();
		}
	}
}
