/*
 * Loads tip entries once from the tips JSON resource and picks a random tip that fits a gameplay
 * and an objective. Each tip's achiev and gameplay fields are semicolon-separated strings split
 * into lists. The gameplays go through GameplayBase.BasicGameplay so they compare equal to the
 * argument, which is normalised the same way. Init must run before GetTip, which reads m_listData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TipsLoader :Singleton<TipsLoader>
{
    #region Resource catalogs name
    public const string PATH_TIPS = "resource.master.resource.tips.tips";

    #endregion

    List<TipsData> m_listData;

    [SerializeField]
    private TextAsset tipsFile;

	protected TipsLoader () {}

	static bool mStarted = false;

	public void Init() {
	
		if (!mStarted) {
            TextFile textFile = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_TIPS);
            LoadTipsFile(textFile.text);

            mStarted = true;
		}
	}    

	

	void LoadTipsFile(string file)
	{
        var dico = MiniJSON.Json.Deserialize(file) as Dictionary<string, object>;
        if (dico == null)
        {
            DebugExt.Log("Tutorial file issue");
        }

        m_listData = new List<TipsData>();

        var data = JsonUtil.GetDictionary(dico, "data");

        var jsonTipsRoot = JsonUtil.GetList(JsonUtil.GetDictionary(data, "tips"), "tip");
        LoadTips(jsonTipsRoot);
	}

	void LoadTips(List<object> jsonTipsRoot) {
        string stringLoad = string.Empty;
		for (int i = 0; i < jsonTipsRoot.Count; i++ ) {
            var tipRoot = jsonTipsRoot[i] as Dictionary<string, object>;
            TipsData tData = new TipsData();
            stringLoad = JsonUtil.GetString(tipRoot, "achiev");
            // For example, "a;b" becomes ["a","b"], and an empty string gives one empty entry.
            string[] spltAchiev = stringLoad.Split(new char[] { ';' });
            tData.achiev = new List<string>();
            foreach (string achiev in spltAchiev)
            {
                tData.achiev.Add(achiev);
            }
            stringLoad = JsonUtil.GetString(tipRoot, "gameplay");
            string[] spltGameplay = stringLoad.Split(new char[] { ';' });
            tData.gameplay = new List<string>();
            foreach (string gameplay in spltGameplay)
            {
                var gp = GameplayBase.BasicGameplay(gameplay);
                tData.gameplay.Add(gp);
            }
            tData.idText = JsonUtil.GetString(tipRoot, "idText");
            tData.img = JsonUtil.GetString(tipRoot, "img");
            tData.booster = JsonUtil.GetString(tipRoot, "booster");
            m_listData.Add(tData);
        }
	}

    public TipsData GetTip(string gameplay, string objective)
    {
        var gp = GameplayBase.BasicGameplay(gameplay);

        List<TipsData> listPossible = new List<TipsData>();

        // An empty objective gives no candidates, so the fallback tip is returned.
        if (objective != string.Empty)
        {
            foreach (TipsData t in m_listData)
            {
                if (t.achiev.Contains(objective) && t.gameplay.Contains(gp))
                {
                    // A tip tied to a booster is kept only when the player meets that booster's
                    // unlock conditions.
                    if (!string.IsNullOrEmpty(t.booster))
                    {
                        BoosterData bData = Singleton<EntitiesDataController>.Instance.GetBoostData(t.booster);
                        if (!Singleton<PlayerDataController>.Instance.CheckCost(bData.unlockConditions))
                        {
                            continue;
                        }
                    }
                    listPossible.Add(t);
                }
            }
        }

        if (listPossible.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index falls
            // between 0 and Count minus 1.
            return listPossible[UnityEngine.Random.Range(0, listPossible.Count)];
        }
        else
        {
            // In the fallback tip only idText is set, and all other fields stay null.
            return new TipsData() { idText = "FINISH_LOOSE_NO_TIPS" };
        }
    }
}
