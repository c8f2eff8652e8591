using UnityEngine;

/// <summary>
/// Holds no behaviour; tips are loaded and picked by TipsLoader.
/// </summary>
public class TipsDataController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
