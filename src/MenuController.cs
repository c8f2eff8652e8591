/*
 * Sets up the main menu scene on start. It loads the background for the current resolution, wires
 * the Facebook button, plays menu music, initialises achievements and schedules reminder
 * notifications. When online, it first shows a data sync popup and waits for CHECK_UPDATE_DONE. It
 * then reloads the configuration and checks the game version, either asking for an update or
 * continuing to the Facebook check; when offline it goes straight to that check. Facebook login
 * state drives the connect button label, the help button, the user name display and the uid label
 * through UpdateFBStatus.
 */
using UnityEngine;
using Facebook.Unity;
using VoxelBusters.NativePlugins;


public class MenuController : Singleton<MenuController> {
	
	public BtnGameCenter 	btnGC;
	public BtnMenuOption	btnOption;
	public GameObject		btnPlay;
	public GameObject		btnConnect;
	public GameObject		btnHelpGC;
	public GameObject 		btnHelpFB;
	public GameObject		btnLike;

	public UILabel			labelBtnFB;
	public DisplayUsername 	displayUserNameScript;

	private PlayerDataController pdc;
	private FacebookUserManager fum;

	public AudioClip musiqueMenu;

	public UITexture bgMenu;
	public UILabel txtUID;
	
	protected MenuController(){}
	
	void Start()
	{
		fum = Singleton<FacebookUserManager>.Instance;
		pdc = Singleton<PlayerDataController>.Instance;
		string texturePath = "bg_home";
		// SD resolution loads the "_sd" variant, e.g.
		// "resource.master.resource.dialog.img.bg_home_sd".
		if(SetAtlases.currentResolution == SetAtlases.Resolution.SD) texturePath+="_sd";
		bgMenu.mainTexture = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img." + texturePath);

		UIEventListener.Get(btnConnect).onClick = LogToFacebook;
		

		// Online, CheckFB is reached only after the update check reports back with an up-to-date
		// version; offline skips to it directly.
		if(Singleton<ConnectionManager>.Instance.Connected){
			CheckUpdate();
		}else{
			CheckFB();
		}
		
		// Players already marked as fans do not see the like button.
		if(pdc != null && pdc.Player.is_fan){
			btnLike.SetActive(false);
		}

		if(musiqueMenu != null){
			Singleton<SoundHandler>.Instance.PlayMusicClip(musiqueMenu);
		}

		if(!Singleton<AchievmentManager>.Instance.Logged)
			Singleton<AchievmentManager>.Instance.Init();

		// Clears previously scheduled notifications first, so each menu visit replaces them. One
		// fires after 86400 s (24 h) and does not repeat; the other fires after 604800 s (7 days)
		// and repeats weekly.
		Singleton<LocalNotificationManager>.Instance.ResetAllNotifs();
		string notifText = Localization.Get("MOBILE_NOTIF_24H");
		Singleton<LocalNotificationManager>.Instance.AddNotif(86400, notifText,eNotificationRepeatInterval.NONE );
		notifText = Localization.Get("MOBILE_NOTIF_REMINDER_ATRISK_7DAYS");
		Singleton<LocalNotificationManager>.Instance.AddNotif(604800, notifText,eNotificationRepeatInterval.WEEK );
	}
	

	void OnDisable()
	{
		// Returns at once when not in play mode.
		if (!Application.isPlaying) return;
		
		if(Singleton<GlobalEventListener>.Instance != null){
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("facebookPlayerLoggedIn",new Callback<string>(OnLogged));
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("CHECK_UPDATE_DONE",new Callback<int>(OnCheckUpdateDone));
		}
	}

	// ------------------------------------------------------
	// CHECK FOR UPDATE FILES
	// ------------------------------------------------------
	private void CheckUpdate(){
		// Removes any earlier registration of the handler before adding it again.
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("CHECK_UPDATE_DONE",new Callback<int>(OnCheckUpdateDone));
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>("CHECK_UPDATE_DONE",new Callback<int>(OnCheckUpdateDone));
		// The check continues only when CHECK_UPDATE_DONE is broadcast with an exit value.
		PopupManager.ShowPopup("popup_data_sync");
	}

	private void OnCheckUpdateDone(int exitValue){
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("CHECK_UPDATE_DONE",new Callback<int>(OnCheckUpdateDone));
		// An exit value of -1 is only logged; the configuration and version are still read from
		// whatever data is loaded.
		if(exitValue == -1) DebugExt.Log("error in update");
		TextFile t = Singleton<ResourceDataController>.Instance.Load<TextFile>(Singleton<ResourceDataController>.Instance.mainConfigResourceId);
		PlayerConfigurationData c = PlayerConfigurationData.FromFile(t.text);
		pdc.setConfiguration(c);
		// A value of 0 or more means an update is required and is passed to the update popup; a
		// negative value closes the sync popup and continues to the Facebook check.
		int testVersion = Singleton<ResourceDataController>.Instance.CheckVersion();
		if(testVersion >= 0){ // update needed
			PopupUpdateNeeded.checkVersion = testVersion;
			PopupManager.ShowPopup("popup_update_need");
			DebugExt.Log("version not match");
		}else{ // ok good enought to play
			PopupManager.ClosePopup();
			CheckFB();
		}
	}
	
	// ------------------------------------------------------
	// CHECK FOR LOGGIN FACEBOOK
	// ------------------------------------------------------
	private void CheckFB(){
		// Refreshes the button once, and again after fum.OnLoggedIn when a session already exists.
		UpdateFBStatus();
		if(FB.IsLoggedIn){
			fum.OnLoggedIn();
			UpdateFBStatus();
		}
		else{
			DebugExt.Log("not logged to FB");
		}
	}	
	
	
	// Click on FB Login button in main menu
	internal void LogToFacebook(GameObject go=null)
	{
		// The same button logs out when logged in. The refresh is delayed 0.1 s through Invoke,
		// which finds the method by its name string, so renaming UpdateFBStatus breaks it.
		if (FB.IsLoggedIn){
			FB.LogOut();
			Invoke("UpdateFBStatus",0.1f);
		}else{
			// if not connected we display popup error
			if(!Singleton<ConnectionManager>.Instance.Connected) {
				PopupManager.ShowPopup("popup_error_connection");
				return;
			}

			// In SHOW_MODE, login is not started.
			if(Singleton<PlayerDataController>.Instance.SHOW_MODE) return;

		Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("facebookPlayerLoggedIn",new Callback<string>(OnLogged));
		Singleton<GlobalEventListener>.Instance.AddEventListener<string>("facebookPlayerLoggedIn",new Callback<string>(OnLogged));
		// OnLogged refreshes the button once facebookPlayerLoggedIn is broadcast; if login never
		// completes, the listener stays registered until the menu is disabled.
		fum.ClickOnLogToFacebook(string.Empty);
		}
	}	
	
	// wait until user is logged with FB to update button status
	private void OnLogged(string s) {
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("facebookPlayerLoggedIn",new Callback<string>(OnLogged));
		UpdateFBStatus();
	}	
	
	
	// change FB button status (logged , not logged)
	internal void UpdateFBStatus(){

		// The connect button's collider is re-enabled on every refresh.
		btnConnect.GetComponent<Collider>().enabled = true;
		if(!FB.IsLoggedIn){ // NOT LOGGED IN FACEBOOK
			DebugExt.Log("FB not logged");
			labelBtnFB.text = Localization.Get("MOBILE_COMMON_CONNECTION");
			btnHelpFB.SetActive(true);
			displayUserNameScript.Reset();
			txtUID.gameObject.SetActive(false);
		}else{ // LOGGED IN FACEBOOK
			DebugExt.Log("FB logged");
			labelBtnFB.text = Localization.Get("MOBILE_LOGOUT");
			btnHelpFB.SetActive(false);
			displayUserNameScript.UpdateValues();
			
			// The uid label is shown only for a non-empty AppId; when logged in with an empty
			// AppId, the label keeps its earlier visibility.
			if(Singleton<PlayerDataController>.Instance.AppId != string.Empty){
				txtUID.gameObject.SetActive(true);
				txtUID.text = "uid: "+Singleton<PlayerDataController>.Instance.AppId;
			}
		}
	}
	
}
