using UnityEngine;

// The first scene's start: its object holds the game's lasting controllers. It sets the data and services going in
// the order their callers need (each one reads what the ones before it loaded), then opens the menu.
public class Launcher : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Everything is read through the resource list, and texts need the language.
		Singleton<ResourceDataController>.Instance.Init();
		Singleton<LangController>.Instance.InitLang();
		// The player's defaults unlock levels of the map, so the map comes first.
		Singleton<MapDataController>.Instance.Init();
		Singleton<PlayerDataController>.Instance.Init();
		Singleton<EntitiesDataController>.Instance.Init();
		Singleton<CatalogLoader>.Instance.Init();
		// Collections link their objects to the map's levels.
		Singleton<CollectionLoader>.Instance.Init();
		Singleton<CollectionDataController>.Instance.Init();
		Singleton<TipsLoader>.Instance.Init();
		Singleton<DialogDataLoader>.Instance.Init();
		Singleton<TutorialManager>.Instance.Init();
		Singleton<SalesEventLoader>.Instance.Init();
		Singleton<SalesEventDataController>.Instance.Init();
		// These read the player's platform settings.
		Singleton<OpenGraphManager>.Instance.Init();
		Singleton<AdsManager>.Instance.Init();
		Singleton<InAppPurchaseController>.Instance.Init();
		UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
	}
}
