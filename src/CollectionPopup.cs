/*
 * Shows every collection as a centred scrolling list of cards, three per page. Each enable loads
 * the reward atlas and starts DisplayCollection, which builds the missing cards one per frame,
 * then reveals the list, the centring and the paging. When the centring settles on a card,
 * OnCenter loads that card's collectible atlas group, describes its first collectible and updates
 * the page label. The loaded atlas texture and text are tracked by path, replaced when the path
 * changes and unloaded in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionPopup : MonoBehaviour
{
	// collection display
	public GameObject oneCollectionPrefab;
	/// <summary>
	/// Must carry a UIGrid with a UICenterOnChild, both read in Awake.
	/// </summary>
	public GameObject listGameObject;
	
	// focused object
	public UILabel objectName;
	public UILabel objectMission;
	public LaunchLevelFromCollection objectMissionPlayButton;
	public GameObject objectMissionPlayObject;
	public UILabel objectMissionPlay;
	public UISprite objectSprite;
	public GameObject[] stars;
	
	// paging
	public UILabel paging;
	public GameObject centeredObject;
	
	// member
	private UIGrid listGrid;
	
	public GameObject descCollection;
	public GameObject loading;
	public UICenterOnChild centerer;

	public UISprite selector;

	private CollectionDataController cdc;
	private PlayerDataController pdc;
	
	// paging internal
	public int currentPage;
	private int collectionPageCount;

	/// <summary>
	/// Cards built so far, in collection order; its Count is where DisplayCollection resumes.
	/// </summary>
	private List<CollectionBlock> m_listBlock;
	private UIAtlas atlasReward;
	/// <summary>
	/// Atlas whose content UpdateCurrentAtlas replaces with the centred card's group.
	/// </summary>
	public UIAtlas m_atlas;
	/// <summary>
	/// Path of the loaded texture and text; it is the load key, the unload key and the check that
	/// skips reloading.
	/// </summary>
	private string m_currTexName;
	private Texture m_currTexture;
	private TextFile m_currAtlas;

	void Awake()
	{
		listGrid = listGameObject.GetComponent<UIGrid>();
		listGrid.GetComponent<UICenterOnChild>().onCenter = OnCenter;
		m_listBlock = new List<CollectionBlock>();
	}

	void OnEnable()
	{
		cdc = Singleton<CollectionDataController>.Instance;
		pdc = Singleton<PlayerDataController>.Instance;
		loading.SetActive(true);
		descCollection.SetActive(false);

		string resolution = "hd";
		if( SetAtlases.currentResolution == SetAtlases.Resolution.SD )
			resolution = "sd";
		atlasReward = Singleton<ResourceDataController>.Instance.Load<UIAtlas>("resource.master.resource.atlas.reward_"+resolution);
		paging.enabled = false;
		StartCoroutine(DisplayCollection());
	}

	void OnDestroy()
	{
		if(Singleton<ResourceDataController>.Instance == null)
			return;

		if (m_currTexture != null)
		{
			Singleton<ResourceDataController>.Instance.Unload(m_currTexture, m_currTexName);
			m_currTexture = null;
		}
		
		if (m_currAtlas != null)
		{
			Singleton<ResourceDataController>.Instance.Unload(m_currAtlas, m_currTexName);
			m_currAtlas = null;
		}
	}
	// instantiaite all the collections and collectibles
	public IEnumerator DisplayCollection()
	{
		List<CollectionData> collections = cdc.collectionList.collections;
		// Ceiling division: 7 collections give 7 / 3 = 2, plus 1 for the remainder, so 3 pages.
		collectionPageCount = collections.Count / 3 + (collections.Count % 3 > 0 ? 1 : 0); // + 1 if the division keeps rest
		
		// Blocks built at an earlier enable are kept; only the missing ones are made.
		for(int i = m_listBlock.Count; i < collections.Count; i++)
		{
			// instantiate the collection prefab in the list
			GameObject goCollection = NGUITools.AddChild(listGameObject, oneCollectionPrefab);
			CollectionBlock block = goCollection.GetComponent<CollectionBlock>();
			block.index = i;
			CollectionData collection = collections[i];
			
			goCollection.name = string.Format("collection_{0:0000}",i);
			
			// set all collectibles in the block
			SetCollectionBlockDisplay(collection, block);

			m_listBlock.Add( block );
			// Built inactive, so the whole list appears at once when the loop ends.
			goCollection.SetActive( false );

			yield return new WaitForEndOfFrame();
		}
		loading.SetActive( false );
		foreach( CollectionBlock b in m_listBlock ) {
			b.gameObject.SetActive( true );
		}
		centerer.enabled = true;
		descCollection.SetActive( true );

		listGrid.Reposition();
		paging.enabled = true;
	}
	
	// set all the info for a block
	public void SetCollectionBlockDisplay(CollectionData collection, CollectionBlock block)
	{
		// Expects at least three collectibles and one reward. The claim button shows only when all
		// three objects are owned and the collection reward is not yet claimed: three owned with a
		// collection count of 0 shows it, while a count above 0 hides it and shows the obtained
		// mark.
		block.collection = collection;
		
		int collectedCount = 0;
		collectedCount += SetCollectible(block, 0, collection.collectibles[0]);
		collectedCount += SetCollectible(block, 1, collection.collectibles[1]);
		collectedCount += SetCollectible(block, 2, collection.collectibles[2]);

		bool claimedCollection = Singleton<PlayerDataController>.Instance.GetCount("collection", collection.id) > 0;
		
		SetRewardTexture(block.rewardSprite, claimedCollection , collection.rewards[0]);
		
		block.rewardObtainedSprite.enabled = claimedCollection;
		block.claimRewardButton.SetActive( !claimedCollection && collectedCount == 3 );
		block.rewardCount.text = "+" + collection.rewards[0].qty;
	}

	private void UpdateCurrentAtlas(CollectionBlock block)
	{
		// Groups of nine cards share an atlas. Integer division runs before the float cast, so
		// CeilToInt does not round up: index 10 gives 10 / 9 = 1, +1 = 2, and the path
		// "resource.master.resource.atlas.collec2_atlas_hd" in HD; indexes 0 to 8 give group 1.
		int collecIdx = Mathf.CeilToInt( (float)(block.index / 9) ) + 1;
			// write atlas path
		string atlasName = "collec" + collecIdx + "_atlas";
		string resolution = string.Empty;
		if( SetAtlases.currentResolution == SetAtlases.Resolution.SD ) {
			resolution += "_sd";
		} else {
			resolution += "_hd";
		}
		string path = "resource.master.resource.atlas." + atlasName + resolution;
			// reload new atlas if different from current
		if( m_currTexName != path ) {
			if (m_currTexture != null) {
				Singleton<ResourceDataController>.Instance.Unload(m_currTexture, m_currTexName);
			}
			if (m_currAtlas != null) {
				Singleton<ResourceDataController>.Instance.Unload(m_currAtlas, m_currTexName);
			}
			// The path is kept even when loading fails, so the same group is not retried until
			// another group is centred.
			m_currTexName = path;
			m_currTexture = Singleton<ResourceDataController>.Instance.Load<Texture>(m_currTexName);
			m_currAtlas = Singleton<ResourceDataController>.Instance.Load<TextFile>(m_currTexName);
			if( m_currTexture != null && m_currAtlas != null ) {
				AtlasManager.ChangeAtlas( m_atlas, m_currAtlas, m_currTexture );
			} else
				DebugExt.Log("cannot load atlas "+ (m_currTexture == null) +", "+ (m_currAtlas == null) +" ("+ m_currTexName +")");
		}
	}
	
	/// <summary>
	/// Returns 1 when the player owns the object, else 0, and points the slot at the object and
	/// this popup so it can be focused.
	/// </summary>
	private int SetCollectible(CollectionBlock block, int spriteIndex, CollectibleData collectible)
	{
		bool claimed = Singleton<PlayerDataController>.Instance.GetCount("collectionObject", collectible.collectionObject.id) > 0;
		SetCollectibleSprite(block.collectibleSprites[spriteIndex].sprite, collectible.collectionObject, claimed );
		block.collectibleSprites[spriteIndex].name = collectible.collectionObject.id;
		block.collectibleSprites[spriteIndex].collectionPopup = this;
		block.collectibleSprites[spriteIndex].collectionObjectData = collectible.collectionObject;

		return claimed ? 1 : 0;
	}
	
	/// <summary>
	/// The sprite name is the icon plus "_on" or "_off"; the atlas is copied only when a parent
	/// sprite is given.
	/// </summary>
	private void SetCollectibleSprite(UISprite sprite, CollectionObjectData collectionObject, bool obtained, UISprite _parent = null)
	{
		string onOff = "_off";
		if(obtained)
		{
			onOff = "_on";
		}

		string spriteName = collectionObject.icon + onOff;
		sprite.spriteName = spriteName;
		if(_parent != null) {
			sprite.atlas = _parent.atlas;
		}
	}

	/// <summary>
	/// Reward sprites come from the reward atlas, named "reward_" + value + "_on" or "_off".
	/// </summary>
	private void SetRewardTexture(UISprite sprite, bool obtained, GameResource reward)
	{
		sprite.atlas = atlasReward;
		string onOff = obtained ? "_on" : "_off";
		sprite.spriteName = "reward_" + reward.value + onOff;
	}

	// manage paging display when scrolling
	private void OnCenter(GameObject centeredObject)
	{
		// The page is zero-based: card 7 gives 7 / 3 = 2 and the label "3/N". The first
		// collectible of the centred card is described, with the selector on its sprite.
		this.centeredObject = centeredObject;
		CollectionBlock block = centeredObject.GetComponent<CollectionBlock>();
		
		UpdateCurrentAtlas( block );
		CollectionObjectData collectionObject = block.collection.collectibles[0].collectionObject;
		SetCollectionObjectDescription(collectionObject, block.collectibleSprites[0].sprite);


		currentPage = block.index / 3;
		paging.text = (currentPage + 1) +"/"+ collectionPageCount;
	}

	private void UpdateAtlas(CollectionBlock b, UIAtlas atlas)
	{
		DebugExt.Log("updating block "+ b.index +" with atlas "+ atlas.name  );
		b.collectibleSprites[0].sprite.atlas = atlas;
		b.collectibleSprites[1].sprite.atlas = atlas;
		b.collectibleSprites[2].sprite.atlas = atlas;
	}
	
	// displau the description of the focused object
	public void SetCollectionObjectDescription(CollectionObjectData collectionObject, UISprite _parent = null)
	{
		// A null object only logs a warning and leaves the display as it was.
		if(collectionObject == null)
		{
			DebugExt.LogWarning("Trying to focus a null object");
			return;
		}
		
		
		objectName.text = Localization.Get(collectionObject.id.ToUpper() + "_TITLE");
		string key = "POPUP_COLLECTIONS_ROLL2";
		bool claimed = Singleton<PlayerDataController>.Instance.GetCount("collectionObject", collectionObject.id) > 0;
		
		// Owned objects use the ROLL text and others ROLL2; both get the reward level's idStory
		// for [VALUE].
		if (claimed)
			key = "POPUP_COLLECTIONS_ROLL";			

		if( collectionObject.rewardLevel != null )
		{
			objectMission.enabled = true;
				objectMissionPlayButton.gameObject.SetActive( true );
			objectMission.text = Localization.Get(key).Replace("[VALUE]", string.Empty + collectionObject.rewardLevel.idStory);
				objectMissionPlayButton.SetLevel(collectionObject.rewardLevel.id);
				if(!claimed)
					objectMissionPlay.text = Localization.Get("POPUP_COLLECTIONS_CLICK").Replace("[VALUE]", string.Empty + collectionObject.rewardLevel.idStory);
				// The play shortcut shows only for an object not yet owned whose reward level is
				// unlocked: idStory 12 with the last unlocked at 10 hides it.
				objectMissionPlayObject.SetActive( !claimed && collectionObject.rewardLevel.idStory <= pdc.GetLastUnlockedLevelIdStory());
			for(int i = 0; i < 3; i++) {
				// rewardStep 2 lights stars[1]; a step outside 1 to 3 lights none.
				stars[i].SetActive( i == collectionObject.rewardStep -1 );
			}
		} else {
			objectMission.enabled = false;
				objectMissionPlayButton.gameObject.SetActive( false );
			for(int i = 0; i < 3; i++) {
				stars[i].SetActive( false );
			}
		}


		SetCollectibleSprite(objectSprite, collectionObject, claimed, _parent);

		if(_parent != null)
		{
			// The selector is moved under the focused sprite at its origin; without a parent it is
			// hidden.
			selector.enabled = true;
			selector.transform.parent = _parent.transform;
			selector.transform.localPosition = Vector3.zero;
		}
		else
		{
			selector.enabled = false;
		}
	}
}
