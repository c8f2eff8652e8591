using System;
using System.Collections.Generic;
using UnityEngine;

// The level's running state beside GameController: score, the objects to find and found, the end of
// the game, and the classifiers of the level's gameplay string ("ho", "vrac", "mutli", "diff",
// "picture", "puzzle", followed by "_"-separated variants: "ho_blitz", "ho_bombe", "ho_sortilege_boss").
public class GameplayBase : MonoBehaviour {
	public const string VARIANT_BLITZ = "blitz";
	public const string VARIANT_BOMBE = "bombe";
	public const string VARIANT_BOSS = "boss";
	public const string VARIANT_SORTILEGE = "sortilege";

	public Score Score { get; private set; }
	// True from the end of a game, and before the first start, until the game is started or resumed.
	public bool IsEndGame { get; private set; }
	public string ExitType { get; set; }
	public List<PropsData> ListObjectToFind { get; private set; }
	public List<PropsData> ListObjectFound { get; private set; }
	public List<PropsData> RandomList { get; set; }

	private GameController m_gc;
	private int m_nbObjectsToFind;

	public void Init()
	{
		m_gc = Singleton<GameController>.Instance;
		Singleton<SceneManager>.Instance.Init();
	}

	public void ReInit()
	{
		Score = new Score();
		IsEndGame = true;
		ExitType = string.Empty;
		ListObjectToFind = new List<PropsData>();
		ListObjectFound = new List<PropsData>();
		RandomList = new List<PropsData>();
		// Pieces of picture and puzzle levels are not props: their count is the level's.
		m_nbObjectsToFind = m_gc.levelDesc.objectToFound;

		m_gc.guiBas.InitValues();
		m_gc.guiHaut.InitValues();
	}

	public void StartGame()
	{
		Score.Start(m_gc.scoreData);
		IsEndGame = false;
		m_gc.guiBas.StartGame();
	}

	public void EndGame()
	{
		IsEndGame = true;
		Score.EndGame();
	}

	// Back to play after an abandon was cancelled or an end-game booster was bought.
	public void Resume()
	{
		IsEndGame = false;
		ExitType = string.Empty;
		Score.Resume();
		m_gc.ObjectiveManager.Resume();
		if (m_gc.guiBas.warning.Enable)
		{
			m_gc.guiBas.warning.StartWarning();
		}
	}

	// levelApparition marks the props that can be asked this game: each prop with an apparition
	// above 0 is drawn with that percent chance, then props passed over fill in until there are
	// enough objects to find. A negative apparition keeps the prop out of the scene, 0 keeps it as
	// scenery.
	public void ComputeApparitionProps()
	{
		List<PropsData> passedOver = new List<PropsData>();
		int nb = 0;
		foreach (PropsData p in m_gc.LevelLoader.PropsData)
		{
			p.levelApparition = (p.apparition > 0 && UnityEngine.Random.Range(0, 100) < p.apparition) ? 1 : 0;
			if (p.levelApparition > 0)
			{
				nb++;
			}
			else if (p.apparition > 0)
			{
				passedOver.Add(p);
			}
		}

		passedOver = Randomize(passedOver);
		for (int i = 0; i < passedOver.Count && nb < m_gc.levelDesc.objectToFound; i++, nb++)
		{
			passedOver[i].levelApparition = 1;
		}
	}

	public void CreateRandomListOfObjects()
	{
		RandomList = Randomize(m_gc.LevelLoader.PropsData.FindAll(p => p.levelApparition > 0));
	}

	public void CreateListObjectsToFind(int count)
	{
		ListObjectToFind = RandomList.GetRange(0, Mathf.Min(count, RandomList.Count));
		ListObjectFound = new List<PropsData>();
		m_nbObjectsToFind = ListObjectToFind.Count;
	}

	// The gellules then show the objects to find in turn.
	public void InitObjectsToFind(int count)
	{
		CreateListObjectsToFind(count);
		m_gc.GelluleManager.AddObjectsToFind(ListObjectToFind);
		m_gc.GelluleManager.ActivateObjects();
	}

	// o is the found PropsData, or a picture piece, or null for a puzzle piece; puzzle taps are
	// counted as hits by the puzzle itself. Returns true when every object has been found or missed.
	public bool ObjectFound(object o, bool bAddHit = true)
	{
		PropsData p = o as PropsData;
		if (p != null)
		{
			ListObjectFound.Add(p);
		}

		Score.Found(bAddHit);
		// A find restarts the idle warning.
		m_gc.guiBas.warning.HideWarning();

		GlobalEventListener events = Singleton<GlobalEventListener>.Instance;
		events.BroadcastEvent<int>(Constants.UPDATE_COMBO, Score.currentCombo);
		events.BroadcastEvent<int>(Constants.UPDATE_NB_OBJECTS, Score.nbObjectsFound);
		events.BroadcastEvent<int>(Constants.UPDATE_SCORE, Score.ScoreFinal);
		// Last, as reaching the hit limit ends the game.
		if (bAddHit)
		{
			events.BroadcastEvent<int>(Constants.UPDATE_HIT, Score.currentHits);
		}

		return CheckAllObjectsFound();
	}

	// An object of a bomb level blew up before being found.
	public bool ObjectMiss(PropsData p)
	{
		Score.currentMiss++;
		Singleton<SceneManager>.Instance.ObjectMiss(p);
		return CheckAllObjectsFound();
	}

	// A wrong tap: one more hit, and a live combo is broken.
	public void OnHitBG(int click)
	{
		bool comboBroken = !Score.IsComboTimeOut();
		Score.HitOnBG();

		if (comboBroken)
		{
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_COMBO, 0);
		}
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_HIT, Score.currentHits);
	}

	// The objectives decide, read after ObjectiveManager.EndGame; checkScore false leaves out the
	// points objective.
	public bool CheckHasWon(bool checkScore)
	{
		return m_gc.ObjectiveManager.CheckObjectives(checkScore);
	}

	public bool CheckAllObjectsFound()
	{
		return Score.nbObjectsFound + Score.currentMiss >= m_nbObjectsToFind;
	}

	public static string BasicGameplay(string gameplay)
	{
		return gameplay.Split('_')[0];
	}

	private static bool HasVariant(string gameplay, string variant)
	{
		return Array.IndexOf(gameplay.Split('_'), variant) != -1;
	}

	public static bool IsSortilege(string gameplay)
	{
		return HasVariant(gameplay, VARIANT_SORTILEGE);
	}

	public static bool IsBlitz(string gameplay)
	{
		return HasVariant(gameplay, VARIANT_BLITZ);
	}

	public static bool IsBombe(string gameplay)
	{
		return HasVariant(gameplay, VARIANT_BOMBE);
	}

	public static bool IsBoss(string gameplay)
	{
		return HasVariant(gameplay, VARIANT_BOSS);
	}

	public static bool IsDiff(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_DIFF;
	}

	public static bool IsHO(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_HO;
	}

	public static bool IsMulti(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_MULTI;
	}

	public static bool IsPicture(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_PICTURE;
	}

	public static bool IsPuzzle(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_PUZZLE;
	}

	public static bool IsVrac(string gameplay)
	{
		return BasicGameplay(gameplay) == Constants.GAMEPLAY_VRAC;
	}

	// A shuffled copy of the list.
	public static List<T> Randomize<T>(List<T> list)
	{
		List<T> result = new List<T>(list);
		for (int i = result.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = result[i];
			result[i] = result[j];
			result[j] = tmp;
		}
		return result;
	}
}
