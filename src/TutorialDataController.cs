/*
 * Holds the tutorial data that TutorialLoader fills and looks entries up by id or by type plus
 * level id; each lookup returns the first match in list order, or null when none matches.
 */
using UnityEngine;
using MiniJSON;

public class TutorialDataController : Singleton<TutorialDataController> {

	public TutorialFileData tutorialFileData;
	private PlayerDataController pdc;

	protected TutorialDataController() { }

	void Start()
	{
		pdc = Singleton<PlayerDataController>.Instance;
	}

	public TutorialData GetTutorialData(string _idTuto)
	{
		return tutorialFileData.tutorialList.Find(e => (e.id == _idTuto));
	}
	
	public TutorialData GetTutorialData(string _type, string _levelId)
	{
		return tutorialFileData.tutorialList.Find(e => (e.type == _type && e.levelId == _levelId));
	}
}
