/*
 * When the popup starts, it fills its sprite and labels from the next unlocked entity, localizing
 * the title and description, then passes that same entity back to be marked.
 */
using UnityEngine;

public class BoosterEarnedPopup : MonoBehaviour {
    [SerializeField]
    private UISprite boosterSprite;
    [SerializeField]
    private UILabel boosterTitle;
    [SerializeField]
    private UILabel boosterDescription;

    private void Start()
    {
        BoosterData data = Singleton<EntitiesDataController>.Instance.GetNextUnlockedEntity();

        // Uses the "_off" variant of the icon.
        boosterSprite.spriteName = data.icon+"_off";
        boosterSprite.MakePixelPerfect();
        boosterTitle.text = Localization.Get(data.title);
        boosterDescription.text = Localization.Get(data.description);

        Singleton<EntitiesDataController>.Instance.MarkUnlockEntity(data);
    }
}
