/*
 * One collection card's references, filled by CollectionPopup: data, index, three collectible
 * slots, reward display and claim button.
 */
using UnityEngine;

public class CollectionBlock : MonoBehaviour
{

	[HideInInspector]
	public CollectionData collection;

	[HideInInspector]
	public int index;

	public DisplayCollectionObjectDescription[] collectibleSprites;
	
	public UISprite rewardSprite;
	public UILabel  rewardCount;
	public UISprite rewardObtainedSprite;
	
	public GameObject claimRewardButton;
	


}
