/*
 * Fills a purchase confirmation popup with the last bought pack's icon, texture, title and
 * description each time it is enabled, reading the pack from the catalog by
 * InAppPurchaseController.lastPurchasedItemId.
 */
using UnityEngine;

public class PaymentFeedbackPopup : MonoBehaviour
{
	// Components
	public UISprite packIcon;
    public UITexture packTexture;
	public UILabel packTitleLabel;
	public UILabel packDescriptionLabel;
	
	// Use this for initialization
	void OnEnable () {
		// Get paquet data
		CatalogPackData catalogPackData = Singleton<CatalogDataController>.Instance.GetPackData(InAppPurchaseController.lastPurchasedItemId);
		
		// Update icon
        if (packIcon != null)
        {
            packIcon.spriteName = catalogPackData.iconName;
        }

        // Update Texture
        if (packTexture != null)
        {
            // The resource path is the fixed prefix plus iconName with its last four characters
            // removed, so an icon named "gold.png" loads "resource.master.resource.gold".
            string textureName = "resource.master.resource." + catalogPackData.iconName;
            
            // enlève l'extension
            textureName = textureName.Substring(0, textureName.Length - 4);

            Texture texture = Singleton<ResourceDataController>.Instance.Load<Texture>(textureName);
            // If no texture loads, the texture already on packTexture stays.
            if (texture != null)
            {
                packTexture.mainTexture = texture;
            }
        }
        

        // The title label is always set; the icon, texture and description are set only when their
        // fields are assigned.
        packTitleLabel.text = Localization.Get (catalogPackData.title);
        
        if (packDescriptionLabel != null)
        {
            packDescriptionLabel.text = Localization.Get(catalogPackData.description);
        }
	}
}
