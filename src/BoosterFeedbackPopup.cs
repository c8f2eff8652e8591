/*
 * Shows the pack held in the static field pack when enabled: the first resource's icon and
 * quantity, and the pack's localized title and description. OK and close both go to OnClickOK.
 * Callers set pack, and optionally s_callback, before the popup opens.
 */
using UnityEngine;

public class BoosterFeedbackPopup : MonoBehaviour
{
	public delegate void callback();
	public static callback s_callback = null;
	
	public static CatalogPackData pack;
	
    public UISprite packIcon;
    public UILabel packQty;
    public UILabel packTitleLabel;
    public UILabel packDescriptionLabel;
    public GameObject btnOk;
	public GameObject btnClose;
    
    void OnEnable ()
    {
		// Without a pack the popup dismisses itself at once.
		if(pack==null){
			DebugExt.Log("no pack found");
			OnClickOK(null);//prevent crash
			return;
		}
		
		GameResource res = pack.resourceList[0];
		
        if(packIcon != null)
		{
        	packIcon.spriteName = BoostManager.GetSpriteNameBooster(res.value, false);
        }
		
		packTitleLabel.text = Localization.Get(pack.title);
       	packDescriptionLabel.text = Localization.Get(pack.description);
        packQty.text = "x" + res.qty;

		UIEventListener.Get(btnOk).onClick = OnClickOK;
        UIEventListener.Get(btnClose).onClick = OnClickOK;
    }

    void OnClickOK(GameObject go)
    {
		// When a callback is set it runs instead, and the popup is not closed here.
		if (s_callback!=null){
			s_callback();
		}else{
        	PopupManager.ClosePopup();
		}
    }
}
