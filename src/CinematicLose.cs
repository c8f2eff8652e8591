/*
 * Shows the level-lost popup. It has a localized title with the level number, a hint for one
 * failed objective, a live emerald balance, and quit and replay buttons. After enough losses on a
 * level with a zero count it also offers to buy the level with hard currency. A successful spend
 * records the level, adds a star and rewards, saves and quits, while a failed spend opens the
 * emerald pack shop. The leaderboard is initialised hidden and shown by OnAnimEnd outside show
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicLose : MonoBehaviour {

	/// <summary>
	/// Compared with &gt;=, so with 4 the buy button appears from the fourth loss.
	/// </summary>
	public static int NB_FAIL_SHOW_BUY_LEVEL = 4;

	private GameController m_gc;
	public UILabel labelTitlelevel;
	public UILabel labelHint;
	public UITexture texHint;
	public GameObject btnBuyLevel;
	public UILabel labelPriceBuyLevel;
	public UILabel labelCurrency;
	public GameObject btnQuit;
	public GameObject btnTryAgain;

	public List<AudioClip> soundFX;
	public Leaderboard m_leaderboard;

	void Start () 
	{
		m_gc = Singleton<GameController>.Instance;
		Populate();
	}

	private void OnDestroy()
    {
        if (Singleton<GlobalEventListener>.Instance != null)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);
        }
    }

    private void OnUpdateHardCurrency(string currType)
    {
        int count = Singleton<PlayerDataController>.Instance.GetCount("currency", "hardcurrency");
        labelCurrency.text = count.ToString();
    }
	
	private void Populate()
	{
        SetLocalization();
		
		int countEmeralds = Singleton<PlayerDataController>.Instance.GetCount("currency", "hardcurrency");
		labelCurrency.text = countEmeralds.ToString();

        // Removing before adding keeps a single registration, and OnDestroy removes it.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);
		Singleton<GlobalEventListener>.Instance.AddEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);

		ManageHint();
		
		int nbLose = Singleton<PlayerDataController>.Instance.GetLevelNbFails(m_gc.levelDesc.id);
		
		int completion = Singleton<PlayerDataController>.Instance.GetCount("level", m_gc.levelDesc.id);
		// For example, 4 fails and a level count of 0 outside show mode shows the button priced at
		// levelHardCurrencyCost.
		if(!Singleton<PlayerDataController>.Instance.SHOW_MODE 
			&& nbLose >= NB_FAIL_SHOW_BUY_LEVEL 
			&& completion == 0)
		{
			btnBuyLevel.SetActive(true);

			int costHC = Singleton<PlayerDataController>.Instance.playerConfiguration.levelHardCurrencyCost;

			labelPriceBuyLevel.text = costHC.ToString();

			UIEventListener.Get(btnBuyLevel).onClick = onClickBuy;
		} else {
			btnBuyLevel.SetActive(false);
		}
        
        //Initialisation events clic des boutons
		UIEventListener.Get(btnQuit).onClick = onClickQuit;
		UIEventListener.Get(btnTryAgain).onClick = onClickReplay;

		// The lose sound plays only if soundFX holds a clip named "JGL_Lose".
		AudioClip sound = soundFX.Find(e => e.name == "JGL_Lose");
		if(sound != null)
		{
			SoundHandler.Instance.PlaySound(sound);
		}

		m_leaderboard.Init(Singleton<GameController>.Instance.levelDesc);
		m_leaderboard.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks one failed objective at random. With none, an empty objective is passed to GetTip. A
	/// null tip leaves the hint blank and the texture unchanged.
	/// </summary>
	private void ManageHint()
	{
		List<string> objectivesList = new List<string>();
		Dictionary<string, bool> success = Singleton<ObjectiveManager>.Instance.GetObjectiveSuccess();
		foreach (string key in success.Keys)
		{
			if (!success[key])
			{
				objectivesList.Add(key);
			}
		}
		labelHint.text = string.Empty;
		string objective = string.Empty;
		if (objectivesList.Count > 0)
		{
			objective = objectivesList[Random.Range(0,objectivesList.Count)];
		}
		TipsData tip = Singleton<TipsLoader>.Instance.GetTip(m_gc.levelDesc.gameplay, objective);
		if (tip == null)
		{
			DebugExt.LogError("tip null");
			return ;
		}
		labelHint.text = Localization.Get(tip.idText);
		if (tip.img != null)
		{
			// For example, a tip image "hint_time.png" loads "resource.master.resource.hint_time".
			// A failed load keeps the current texture.
			string path = "resource.master.resource." + tip.img.Replace(".png", string.Empty);
			Texture t = Singleton<ResourceDataController>.Instance.Load<Texture>(path);
			if (t != null)
			{
				texHint.mainTexture = t;
			}
		}
	}

	/// <summary>
	/// Runs as a localization message and re-applies the title.
	/// </summary>
	private void OnLocalize()
	{
        SetLocalization();
    }

    private void SetLocalization(string lang = "")
    {
		// [VALUE] is replaced with the story id, so level 12 shows 12 in the title.
		labelTitlelevel.text = TextUtil.GetLocalization("FINISH_LOSE_TITLE", 
			new string[,] { { "[VALUE]", m_gc.levelDesc.idStory.ToString() }});
	}

	public void onClickQuit(GameObject go = null)
	{
		PopupManager.ClosePopup();
		m_gc.QuitScene();
	}

	public void onClickReplay(GameObject go = null)
	{
		m_gc.ShowPopupIntroLevel();
	}

	/// <summary>
	/// Tries to spend levelHardCurrencyCost hard currency. On success the level resource is added
	/// with a count of 1, a star and step-one rewards are granted, data is saved, the purchase is
	/// tracked, and the popup quits.
	/// </summary>
	public void onClickBuy(GameObject go = null)
	{
		bool success = Singleton<PlayerDataController>.Instance.Spend("currency", "hardcurrency", Singleton<PlayerDataController>.Instance.playerConfiguration.levelHardCurrencyCost);
		if (success)
		{
			Singleton<PlayerDataController>.Instance.AddResource(new GameResource("level", m_gc.levelDesc.id, 0), 1);
			Singleton<PlayerDataController>.Instance.AddStarOnLevel(m_gc.levelDesc.id);
		  	Singleton<RewardManager>.Instance.AddRewards(m_gc.levelDesc.rewardsStep1);
		// save
		   Singleton<PlayerDataController>.Instance.SaveData();
			int idStory = m_gc.levelDesc.idStory;
			TrackerManager.TrackEvent("LEVEL", 
				"LEVEL_" + idStory, 
				"BUY_LEVEL", 
				string.Empty, 
				string.Empty);
			onClickQuit(null);
		}
		else
        {
			PopupManager.ShowPopup("emeraldPack");
		}
	}

	public void OnAnimEnd()
	{
		if (!Singleton<PlayerDataController>.Instance.SHOW_MODE)
		{
			m_leaderboard.gameObject.SetActive(true);
		}
	}
}
