/*
 * Fills a booster purchase popup each time it is enabled, for the booster id left in
 * AddBooster.buyBoosterId. It reads that booster's pack from the catalog and shows its sprite,
 * localized title, quantity and price. It also hands the pack to the UseEmerald button. The
 * player's hard currency balance is shown only in the scene named "game", and each opening is
 * tracked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AddBoosterPopup : MonoBehaviour
{
    public string boosterId;
    
    [SerializeField]private UISprite boosterSprite = null;
    [SerializeField]private UILabel boosterTitle = null;
    [SerializeField]private UILabel boosterQty = null;
    [SerializeField]private UILabel boosterPrice = null;

    // only in game
    [SerializeField]private GameObject hardCurrencyPanel = null;
    [SerializeField]private UILabel hardCurrencyCount = null;
    [SerializeField]private UseEmerald useEmeraldButton = null;

    private CatalogDataController cdc;
    private PlayerDataController pdc;

	void OnEnable(){
        cdc = Singleton<CatalogDataController>.Instance;
        pdc = Singleton<PlayerDataController>.Instance;
        // Read again on every enable, so the static must be set before the popup is shown.
        boosterId = AddBooster.buyBoosterId;

        CatalogPackData pack = cdc.GetPackData("vtf_pack_" + boosterId);
       
        boosterSprite.spriteName = BoostManager.GetSpriteNameBooster(boosterId, true);
        boosterSprite.MakePixelPerfect();
        
        // "[VALUE_QTY]" in the localized title becomes the first resource's quantity; with qty 3
        // the title and the "X 3" label both show 3. The pack must exist and hold at least one
        // resource.
        boosterTitle.text = Localization.Get(pack.title).Replace("[VALUE_QTY]", "" + pack.resourceList[0].qty);
        boosterQty.text = "X " + pack.resourceList[0].qty;
        boosterPrice.text = "" + pack.cost.qty;

        useEmeraldButton.pack = pack;
        
        //hard currency
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game")){
            hardCurrencyPanel.SetActive(true);
            hardCurrencyCount.text = "" + pdc.GetCount("currency", "hardcurrency");
        } else {
            hardCurrencyPanel.SetActive(false);
        }

        string lvlChallenge = Singleton<PlayerDataController>.Instance.GetLevel();
        int idStory = Singleton<MapDataController>.Instance.GetIdStory(lvlChallenge);

        TrackerManager.TrackEvent("BOOSTER", "BOOSTER_" + boosterId.ToUpper(), "OPEN", "", "");
    }
}
