/*
 * Spawns short visual effects from ObjectPool, parents and positions them under the scene, its
 * parent, the background or the overlay, then calls Init and tracks each one in m_fxs. Update
 * ticks every tracked FX each frame. A finished one goes back to the pool, leaves the list and
 * then runs its Callback, which is how the end-game bonus sequence steps on through
 * GameController.NextBonus. Magnifying-glass effects can also end early on global events. Start
 * must run before any spawn call, since it creates m_fxs and caches the parent transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXManager : Singleton<FXManager> {
	public GameObject m_scene;
	public GameObject m_background;
	/// <summary>
	/// Indexed by name into m_PrefabDict at Start, but only when SHOW_FX is on; names must be
	/// unique or Dictionary.Add throws.
	/// </summary>
	[SerializeField]private List<GameObject> m_prefabs;
	public List<FX>         m_fxs;
	public TweenAlpha       m_flash;
	
	public GameObject m_overlay;
	

	/// <summary>
	/// Cached at Start as spawn parents: the scene, the scene's parent and the background.
	/// </summary>
	private Transform sceneTransform;
	private Transform sceneParent;
	private Transform backgroundParent;
	private Dictionary<string, GameObject> m_PrefabDict;
	
	private FXManager()
	{
	}

	void Start(){
		m_fxs = new List<FX>();
		sceneParent = m_scene.transform.parent;
		sceneTransform = m_scene.transform;
		backgroundParent = m_background.transform;
	
		m_PrefabDict = new Dictionary<string, GameObject>();
		if (Singleton<PlayerDataController>.Instance.SHOW_FX){
			for (int f = 0; f < m_prefabs.Count; f++) {
				if (m_prefabs[f] != null) {
					m_PrefabDict.Add(m_prefabs[f].name, m_prefabs[f]);
				}
			}
		}
	}

	void   OnDisable()
	{
		// The Unity object test skips the removals once the listener singleton is gone.
		if (Singleton<GlobalEventListener>.Instance){
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, RemoveFxMagnifyingPuzzleFX);
		}
    }
	private GameObject GetFxPrefab(string id)
	{
		// This id always yields null, so that effect only comes from the pool. Unknown ids also
		// give null, as does every id when SHOW_FX was off at Start.
		if (id.Equals("fx_particle_object_found"))
			return null;
        if(m_PrefabDict.ContainsKey(id)) { 
			return m_PrefabDict[id];
        } else return null;
	}

	public void AddFXClickObject(FindObject findObject, string points, float offsetX = 0, float offsetY = 0, bool OnlyOffset = false, bool flipX = false, bool flipY = false)
	{
		GameObject o = null;
		FX fx = null;
		// With SHOW_FX off nothing is spawned, not even the points text.
		if (!Singleton<PlayerDataController>.Instance.SHOW_FX)
			return;
		o = Singleton<ObjectPool>.Instance.GetFromPool("fx_particle_object_found");
		if (o == null) {
			DebugExt.Log("cannot find fx_particle_object_found prefab");
			return;
		}
		
		o.transform.parent = sceneTransform;
		o.transform.localScale = Vector3.one;
		// With OnlyOffset the offsets are a position in scene space; otherwise they shift the
		// found object's position. The z value is -5 either way.
		if (OnlyOffset){
			o.transform.localPosition = new Vector3(offsetX ,offsetY, -5);
		}else{
			o.transform.localPosition = new Vector3(findObject.cachedTransform.localPosition.x + offsetX,findObject.cachedTransform.localPosition.y + offsetY, -5);
		}


		fx = o.GetComponent<FX>();
		fx.Init();
		m_fxs.Add(fx);
		
		// An empty points string shows only the particle.
		if (points == string.Empty)
			return;
		
		o = Singleton<ObjectPool>.Instance.GetFromPool("fx_text_up_01");
		if (o == null) {
			DebugExt.Log("cannot find fx_text_up_01 prefab");
			return;
		}
		o.transform.parent = sceneTransform;
		// flipX or flipY mirror the text with a scale of -1 on that axis.
		o.transform.localScale = new Vector3(1*(flipX?-1:1), 1*(flipY?-1:1));
		
		UILabel label = o.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.depth = 500;
			label.text = points;
		}
		UISprite sprite = findObject.sprite;
		// The text starts above the object's sprite: a height of 81 gives 81/2 = 40 in integer
		// division, so y + 50.
		o.transform.localPosition = new Vector3(findObject.cachedTransform.localPosition.x, findObject.cachedTransform.localPosition.y + (sprite.height/2) + 10 , 0);
		
		fx = o.GetComponent<FX>();
		fx.Init();
		m_fxs.Add(fx);
	}

	#region SimpleMethods
	/// <summary>
	/// Particle only, at a transform's position plus integer offsets, without the SHOW_FX check.
	/// </summary>
	public void AddFXClickObject(Transform tf, int offsetX, int offsetY){
		GameObject o = Singleton<ObjectPool>.Instance.GetFromPool("fx_particle_object_found");
		if (o == null) {
			DebugExt.Log("cannot find fx_particle_object_found prefab");
			return;
		}
		
		o.transform.parent = sceneTransform;
		o.transform.localScale = Vector3.one;
		o.transform.localPosition = new Vector3(tf.localPosition.x + offsetX, tf.localPosition.y + offsetY, -5);		
		FX fx = o.GetComponent<FX>();
		fx.Init();
		m_fxs.Add(fx);
	}

	/// <summary>
	/// Floating text above o, which needs a UISprite for its height. A color of 1, 2 or 3 picks one
	/// of three fixed label colors, and any other value keeps the prefab's color.
	/// </summary>
	public void AddFXClickObjectExtra(GameObject o, string extraText = "", int color = 0){
		UISprite sprite = o.GetComponent<UISprite>();
		
		GameObject o2 = Singleton<ObjectPool>.Instance.GetFromPool("fx_text_up_02");
		if (o2 == null) {
			DebugExt.Log("cannot find fx_text_up_02 prefab");
			return;
		}
		o2.transform.parent = sceneTransform;
		o2.transform.localScale = Vector3.one;
		
		UILabel label = o2.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.depth = 500;
			label.text = extraText;
			switch(color){
				case 1:
					label.color = new Color(0.9f,0.62f,0.0f);
					break;
				case 2: 
					label.color = new Color(0.51f,0.72f,0.79f);
					break;
				case 3:
					label.color = new Color(0.99f,0.89f,0.0f);
					break;
			}
			
		}
		o2.transform.localPosition = new Vector3(o.transform.localPosition.x, o.transform.localPosition.y + (sprite.height/2) + 20 , 0);

		FX fx2 = o2.GetComponent<FX>();
		fx2.Init();
		m_fxs.Add(fx2);		
	}
	#endregion
		
	#region SimpleMethods
	/// <summary>
	/// Takes an effect from the pool under _name or, if none is pooled, instantiates prefab under
	/// m_scene. The rename to _name lets the removal handlers find it, and it tells the two puzzle
	/// copies apart. Returns null when neither source gives an object.
	/// </summary>
	private FX AddFx(GameObject prefab, float posX, float posY, string _name){
		
		GameObject o2 = Singleton<ObjectPool>.Instance.GetFromPool(_name);
		if (o2 == null) {
			DebugExt.LogWarning("FX <" + _name + "> not pooled");
			// With the pool empty and no prefab, as when SHOW_FX was off at Start, no effect is shown.
			if (prefab == null)
				return null;
			o2 = NGUITools.AddChild(m_scene, prefab);
		}

		o2.transform.parent = sceneTransform;
		o2.transform.localScale = Vector3.one;
		
		o2.name = _name;
		
		o2.transform.localPosition = new Vector3(posX, posY, -5);
			
		FX fx2 = o2.GetComponent<FX>();
		fx2.Init();
		m_fxs.Add(fx2);
		
		return fx2;
	}

	/// <summary>
	/// "Combo broken" text, parented to the scene's parent so pos is read in that space, 10 units
	/// above pos.
	/// </summary>
	public void AddFXMissClickMessage(Vector3 pos){
		GameObject o = Singleton<ObjectPool>.Instance.GetFromPool("fx_text_up_01");
		if (o == null) {
			DebugExt.Log("cannot find fx_text_up_01 prefab");
			return;
		}
		o.transform.parent = sceneParent;
		o.transform.localScale = Vector3.one;
		
		UILabel label = o.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.depth = 500;
			label.text = Localization.Get("COMBO_BROKEN");
		}
		o.transform.localPosition = new Vector3(pos.x, pos.y + 10 , 0);
		
		FX fx = o.GetComponent<FX>();
		fx.Init();
		m_fxs.Add(fx);
	}
	#endregion
	
	#region UpdateFX


	
	void      Update()
	{			
		// if no fx -> out
		if (m_fxs.Count == 0)
			return;
		
		// for each fx => update
		for (int i = m_fxs.Count - 1; i >= 0; i--){
			if (m_fxs[i] == null){
				m_fxs.RemoveAt(i);
				continue;
			}
			if (m_fxs[i].UpdateFX()){
				RemoveFX(m_fxs[i]);
			}				
		}
	}
	
	/// <summary>
	/// Pooling and removal come before Callback, so effects spawned by a callback join a list that
	/// no longer holds this one.
	/// </summary>
	void RemoveFX(FX fX){
		Singleton<ObjectPool>.Instance.Pool(fX.gameObject);
		m_fxs.Remove(fX);
		if (fX.Callback != null){
			fX.Callback();
		}
		fX = null;
	}

	#endregion
	#region FXMagnifyingGlass
	/// <summary>
	/// A non-zero forcedDuration replaces the timer, in milliseconds. The effect ends when the
	/// timer runs out or on the next UPDATE_NB_OBJECTS event.
	/// </summary>
	public void AddFXMagnifyingGlass(FindObject findObject, int forcedDuration = 0)
	{
		GameObject prefab = GetFxPrefab("fx_boost_magnifying_glass");
		FX f = AddFx(prefab, findObject.cachedTransform.localPosition.x, findObject.cachedTransform.localPosition.y, "fx_boost_magnifying_glass");
		if (f != null)
			f.Init();
		if (forcedDuration != 0 && f != null) {
			f.timer = forcedDuration;
		}
		
		// Removing before adding keeps a single registration when the effect is shown again before
		// the event fires.
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
	}

	public void AddFXMagnifyingGlass(GameObject go, int forcedDuration = 0)
	{
		GameObject prefab = GetFxPrefab("fx_boost_magnifying_glass");

		FX f = AddFx(prefab, go.transform.localPosition.x, go.transform.localPosition.y,  "fx_boost_magnifying_glass");
		if (forcedDuration != 0 && f != null) {
			f.timer = forcedDuration;
		}

		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
	}

	/// <summary>
	/// One-shot: the listener is dropped and only the first effect named fx_boost_magnifying_glass
	/// ends. The break also leaves the foreach right after RemoveFX changes the list.
	/// </summary>
	private void RemoveFxMagnifyingGlassFX(int i)
	{
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, RemoveFxMagnifyingGlassFX);
		foreach (FX fx in m_fxs) {
			if (fx != null && fx.gameObject != null && fx.gameObject.name == "fx_boost_magnifying_glass") {
				RemoveFX(fx);
				break;
			}
		}
	}

	internal void AddFXMagnifyingGlassPuzzle(GameObject o, GameObject o2)
	{
		GameObject prefab = GetFxPrefab("fx_boost_magnifying_puzzle");

		UITexture tex = o.GetComponent<UITexture>(), tex2 = o2.GetComponent<UITexture>();
		// Placed half the texture's width right and half its height down: a 200 by 100 texture at
		// (0, 0) puts the effect at (100, -50).
		AddFx(prefab, o.transform.localPosition.x + tex.width/2, o.transform.localPosition.y - tex.height / 2, "fx_boost_magnifying_puzzle1");
		AddFx(prefab, o2.transform.localPosition.x + tex2.width/2, o2.transform.localPosition.y - tex2.height/2, "fx_boost_magnifying_puzzle2");
		
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, RemoveFxMagnifyingPuzzleFX);
		Singleton<GlobalEventListener>.Instance.AddEventListener<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, RemoveFxMagnifyingPuzzleFX);
	}

	/// <summary>
	/// Ends both puzzle effects on the next piece selection. The i-- keeps the index on the element
	/// that slid into the removed slot.
	/// </summary>
	private void RemoveFxMagnifyingPuzzleFX(PuzzlePiece p)
	{
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, RemoveFxMagnifyingPuzzleFX);
		for (int i=0; i<m_fxs.Count; i++){
			FX fx = m_fxs[i];
			if (fx != null && fx.gameObject != null) {
				if (fx.gameObject.name == "fx_boost_magnifying_puzzle1" || fx.gameObject.name == "fx_boost_magnifying_puzzle2") {
					RemoveFX(fx);
					i--;
				}
			}
		}
	}
	#endregion

	#region FXFlash
	public void ShowFlash(){
		m_flash.gameObject.SetActive(true);
		m_flash.ResetToBeginning();
		m_flash.PlayForward();
		// Added as one-shot, so the flash hides once and the handler is dropped, and each call
		// adds it again.
		EventDelegate.Add(m_flash.onFinished, OnFlashFinished, true);
		
	}
	
	public void OnFlashFinished(){
		m_flash.gameObject.SetActive(false);
	}
	#endregion


	#region FXEndGame

	/// <summary>
	/// End-of-game text, centred on the overlay in white.
	/// </summary>
	public void ShowEndMessage()
	{
		GameObject o = Singleton<ObjectPool>.Instance.GetFromPool("fx_end_game");
		if (o == null) {
			DebugExt.Log("cannot find fx_end_game prefab");
			return;
		}
		
	

        
		o.transform.parent = m_overlay.transform;
		o.transform.localScale = Vector3.one;
		
		UILabel label = o.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.depth = 500;
			label.text = Localization.Get("COMMON_END_GAME");
			label.color = new Color(1f,1f,1f);

		}
		o.transform.localPosition = new Vector3(0, 0 , 0);
		
		FX fx = o.GetComponent<FX>();
		fx.Init();
		m_fxs.Add(fx);
	}
	

	/// <summary>
	/// Runs one end-game bonus count. idFx picks the pooled particle "fx_particle_time_left_0" +
	/// idFx, so 2 gives "fx_particle_time_left_02", and 0 shows nothing. The FXBonusPoints effect
	/// counts from valStart to valEnd, gets the gauge's current value when a gauge is given, and
	/// calls NextBonus through its Callback when done.
	/// </summary>
	public void ShowFXBonusScoreEndGame(int idFx, int valStart, int valEnd, Gauge gauge = null, Transform _t = null, string legend = ""){
		if (idFx == 0)
			return;
	
		GameObject o = Singleton<ObjectPool>.Instance.GetFromPool("fx_particle_time_left_0"+idFx);
		// A missing particle returns before the Callback is set, so NextBonus is not called for
		// that step.
		if (o == null) {
			DebugExt.Log("cannot find fx_particle_time_left_0"+idFx+" prefab");
			return;
		}
		
		
		o.transform.parent = backgroundParent;
		o.transform.localScale = Vector3.one;
		o.transform.localPosition = Vector3.zero;
		
		FXBonusPoints fx = o.GetComponent<FXBonusPoints>();
		fx.Init();
		fx.valueStart = valStart;
		fx.valueEnd = valEnd;
		fx.gauge = gauge;
		if (gauge != null)
			fx.valueGaugeStart = gauge.GetValue();
		
		fx.Callback = EndFXGaugeBonus;
		fx.Init();
		m_fxs.Add(fx);

		Transform t = _t;
		if (gauge != null){
			t = gauge.transform;
		}
		
		o = Singleton<ObjectPool>.Instance.GetFromPool("fx_text_up_02");
		if (o == null) {
			DebugExt.Log("cannot find fx_text_up_02 prefab");
			return;
		}
		
		UILabel label = o.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.depth = 500;
			label.text = Localization.Get(legend);
			label.color = new Color(1f,0.54f,0f);			
		}
		o.transform.parent = backgroundParent;
		o.transform.localScale = Vector3.one;

		// The legend text is a separate effect at a fixed spot under the background.
		o.transform.localPosition = new Vector3(0, -590);
		
		
		FX fx2 = o.GetComponent<FX>();
		fx2.Init();
		m_fxs.Add(fx2);		
	}
	
	void EndFXGaugeBonus(){		
		Singleton<GameController>.Instance.NextBonus();
	}

	public void ShowFXGaugeSpeed()
	{		
		Score s = Singleton<GameController>.Instance.Score;
		
		Gauge g = Singleton<GameController>.Instance.guiBas.gaugeSpeed.GetComponent<Gauge>();
		// Speed step: from ScoreBeforeBonus, say 1000, up by a scoreSpeed of 200 to 1200, on the
		// speed gauge.
		ShowFXBonusScoreEndGame(1, s.ScoreBeforeBonus, s.ScoreBeforeBonus + s.scoreSpeed, g, null, "FX_TXT_SPEED_BONUS_TIME"); 
		
	}
	
	
	/// <summary>
	/// Time step for an objective: particle id index + 1, counting up from ScoreBeforeBonus by
	/// scoreTime. It is skipped when the objective has no container.
	/// </summary>
	internal void ShowFXGaugeTime(int index){		
		Score s = Singleton<GameController>.Instance.Score;
		
		Gauge g = null;
		Transform t = Singleton<ObjectiveManager>.Instance.GetObjectiveContainer(index);
		
		if (t != null) {
			ShowFXBonusScoreEndGame(index + 1, s.ScoreBeforeBonus, s.ScoreBeforeBonus + s.scoreTime, null, t, "FX_TXT_REMAINING_TIME");
		}
	}

	internal void ShowFXGaugeHit(int index){	
				
		Score s = Singleton<GameController>.Instance.Score;
		
		Gauge g = null;
		Transform t = Singleton<ObjectiveManager>.Instance.GetObjectiveContainer(index);
		
		if (t != null) {
			// The hit step starts after speed and time: with 1000, 200, 300 and a scoreHit of 50
			// it counts from 1500 to 1550.
			ShowFXBonusScoreEndGame(index + 1, s.ScoreBeforeBonus + s.scoreSpeed + s.scoreTime, s.ScoreBeforeBonus + s.scoreSpeed + s.scoreTime + s.scoreHit, null, t, "FX_TXT_REMAINING_HIT");
		}
	}
	
	#endregion	

	#region FX extra
	/// <summary>
	/// Shows any pooled effect by name, under the scene when fromScene is set and under the
	/// background otherwise. An object without an FX component is placed but not tracked, so Update
	/// never returns it to the pool.
	/// </summary>
	public void ShowFXByName(string _name, float offsetX = 0, float offsetY = 0, bool fromScene = false){
		GameObject o2 = Singleton<ObjectPool>.Instance.GetFromPool(_name);
		if (o2 == null) {
			DebugExt.Log("cannot find " + _name +" prefab");
			return;
		}
		if (fromScene)
			o2.transform.parent = sceneTransform;
		else 
			o2.transform.parent = backgroundParent;
		
		o2.transform.localScale = Vector3.one;
		o2.transform.localPosition = new Vector3(offsetX, offsetY);
		
		FX fx2 = o2.GetComponent<FX>();
		if (fx2 != null) {
			fx2.Init();
			m_fxs.Add(fx2);	
		}
	}
	#endregion
}
