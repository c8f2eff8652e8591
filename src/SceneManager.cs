/*
 * Builds and runs a level's playfield: the background, one pooled FindObject for each placed
 * PropsData, and the in-game animations. Init caches the GameController, the level description and
 * the props list, so it has to run before InitGraphs, ShowObjectsInScene and the rest. After that,
 * objects are looked up by PropsData id in m_objects to toggle colliders, play found effects, ring
 * them with a prefab or switch their state. ReInit and OnDestroy return pooled objects under the
 * same keys they were taken with. DoCigale darkens the screen and switches the objects of enabled
 * HO gellules, then reverts both after a delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SceneManager : Singleton<SceneManager> {
		public GameObject animPrefab;
		public GameObject propsPrefab;
		public GameObject puzzlePrefab;
		public GameObject picturePrefab;

		public Transform propsParent;
		public Transform propsParentDiff;

		public Background bg;
	
		public BGCollider bgCollider;
		public UITexture bgDiff;

		/// <summary>
		/// This is the delay in seconds passed to Invoke when DoCigale is not given an int.
		/// </summary>
		public static int DURATION_CIGALE = 5;

		private LevelDesc m_levelDesc;
		private List<PropsData> m_propsData;
		private List<AnimData> m_animsData;

		/// <summary>
		/// Keyed by PropsData id. It is null until ShowObjectsInScene runs and again after
		/// PoolObjects, and ReInit treats null as meaning there is nothing to clear.
		/// </summary>
		private Dictionary<string, FindObject> m_objects;
		private List<AnimInGame> m_anims;

		private GameController m_gc;

		public UISprite darkScreen;

		public void Init () {
				m_gc = Singleton<GameController>.Instance;
		
				m_levelDesc = m_gc.levelDesc;
				m_propsData = m_gc.LevelLoader.PropsData;
				bgCollider.InitValues();

				if (GameplayBase.IsHO(m_gc.levelDesc.gameplay) || GameplayBase.IsMulti(m_gc.levelDesc.gameplay)) {
						bg.EnableZoom = true;
				} 
				else {
						bg.EnableZoom = false;
				}
		}

		/// <summary>
		/// The dictionary is cleared and set to null even when the pool singleton is gone and
		/// nothing could be returned to it.
		/// </summary>
		private void PoolObjects () {
				if (m_objects != null) {
						if (Singleton<ObjectPool>.Instance != null) {
								foreach (KeyValuePair<string, FindObject> pair in m_objects) {
										Singleton<ObjectPool>.Instance.Pool (pair.Value.gameObject, "hidden_object");
								}
						}
						m_objects.Clear ();
						m_objects = null;
				}
		}

		void OnDestroy () {
				PoolObjects ();

				if (m_anims != null) {
						if (Singleton<ObjectPool>.Instance != null) {
								for (int i = 0; i < m_anims.Count; i++) {
										Singleton<ObjectPool>.Instance.Pool (m_anims [i].gameObject, "anim_in_game");
								}
						}
						m_anims.Clear ();
						m_anims = null;
				}
		}

		internal void FlipX()
    {
        // Sets the grandparent's x scale to -1 rather than negating it, so calling this twice
        // still leaves the scene mirrored. The z scale is forced to 1.
        transform.parent.parent.localScale = new Vector3(-1, transform.parent.parent.localScale.y, 1);
    }
    
    internal void FlipY()
    {
        transform.parent.parent.localScale = new Vector3(transform.parent.parent.localScale.x, -1, 1);
    }

		public void ReInit () {
				// Returns early when no objects exist, so the zoom is reset only when objects
				// existed.
				if (m_objects == null) {
						return;
				}

				PoolObjects ();
				bg.ResetZoom ();
		}

		public void ChangePropsList (List<PropsData> newList) {
				m_propsData = newList;
		}

		public void InitGraphs () {
				ShowBG ();

				UISprite prefabProps = propsPrefab.GetComponent<UISprite> ();
				// Switches the props and animation prefabs' sprites to the level loader's atlas
				// file and texture.
				AtlasManager.ChangeAtlas (prefabProps, m_gc.LevelLoader.AtlasFile, m_gc.LevelLoader.AtlasTexture, m_gc.LevelLoader.sizeAtlas);

				UISprite prefabAnim = animPrefab.GetComponent<UISprite>();
				AtlasManager.ChangeAtlas(prefabAnim, m_gc.LevelLoader.AtlasFile, m_gc.LevelLoader.AtlasTexture, m_gc.LevelLoader.sizeAtlas);
		}

		public void ShowBG () {
				// The second argument is false only in diff gameplays.
				bg.SetBG (m_gc.LevelLoader.BG, !GameplayBase.IsDiff(m_gc.levelDesc.gameplay));
		}

		public void ShowObjectsInScene () {
				m_objects = new Dictionary<string, FindObject> ();
				foreach (PropsData propData in m_propsData) {
						// l'objet ne sera pas sur la map
						if (propData.apparition < 0.0f) {
								continue;
						}
				
						GameObject po = Singleton<ObjectPool>.Instance.GetFromPool ("hidden_object");
						FindObject fO = po.GetComponent<FindObject> ();
						fO.item = propData;
						po.transform.parent = propsParent;
						po.name = fO.item.id;
						fO.ReInit ();
						// Ids must be unique, because Dictionary.Add throws when an id repeats.
						m_objects.Add (fO.item.id, fO);
				}
		}

		public FindObject GetObjectById (string id) {
				FindObject fO;
				// Returns null when the id was never spawned.
				m_objects.TryGetValue (id, out fO);
				return fO;
		}

		public void ActivateObject (object o, bool _able = true) {
				// Handles only PropsData and PicturePiece. Objects of any other type are ignored.
				if (o is PropsData) {
						PropsData p = o as PropsData;
						FindObject fO = GetObjectById (p.id);
						if (fO != null) {
								if (_able) {
										fO.ActivateCollider ();
								} else {
										fO.DeactivateCollider ();
								}
						} else {
								DebugExt.LogWarning ("object not found " + p.id);
						}
				}
				else if (o is PicturePiece) {
						PicturePiece pp = o as PicturePiece;
						pp.Select (_able);
				}
		}

		public void ObjectFound (object p, bool _showFX = true) {
				if (p is PropsData) {
						FindObject fO = GetObjectById ((p as PropsData).id);
						// The collider goes off first so the object cannot be clicked again while
						// its effect plays.
						fO.DeactivateCollider();
						if (_showFX && Singleton<PlayerDataController>.Instance.SHOW_FX) {
                            if (m_levelDesc.switchProp)
                            {
                                fO.ChangeState();
                            }
                            else
                            {
                                fO.AnimateFadeOut();
                            }

                            // For example, a found_score of 100 with a combo of 3 gives 300. The
                            // N0 format adds group separators and no decimals, so 1200 shows as
                            // "1,200" in an English culture.
                            int score = m_gc.scoreData.found_score * m_gc.Score.currentCombo;
                            string txt = string.Format("{0:N0}", score);
						    Singleton<FXManager>.Instance.AddFXClickObject (fO, txt, 0f, 0f, false, m_levelDesc.flipX, m_levelDesc.flipY);
						} 
						else {
								// When effects are off, the object is hidden at once.
								fO.gameObject.SetActive(false);
						}
				} 
				else if (p is PicturePiece) {
						PicturePiece pp = p as PicturePiece;
						if (_showFX) {
								pp.ShowFx ();
						}
						pp.Select (false);
				}
		}

		internal void ObjectMiss (PropsData p) {
				FindObject fO = GetObjectById (p.id);
				fO.DeactivateCollider ();
		}

		public void ShowAnimationsInScene (List<AnimData> _animsData) {
				// Runs once per scene; it is skipped entirely at SD resolution.
				if (m_anims != null || SetAtlases.currentResolution == SetAtlases.Resolution.SD) 
				{
						return;
				}
		
				m_animsData = _animsData;

				// A non-null m_anims is the guard that stops a second call from spawning the
				// animations twice.
				m_anims = new List<AnimInGame>();
				foreach (AnimData animData in m_animsData) {
						GameObject animObject = Singleton<ObjectPool>.Instance.GetFromPool ("anim_in_game");
						AnimInGame animGraph = animObject.GetComponent<AnimInGame> ();
						animGraph.transform.parent = propsParent;

						animGraph.SetData (animData);
						m_anims.Add (animGraph);
				}
		}

		internal void AddFXClickObjectExtra (PropsData p, string val, int typeColor) {
				FindObject fO = GetObjectById (p.id);
				Singleton<FXManager>.Instance.AddFXClickObjectExtra (fO.gameObject, val, typeColor);
		}

		internal void AbleProps (string _name, bool b) {
				// "all" depends on the gameplay. Multi toggles every spawned object. Vrac toggles
				// only the central gellule's object. Any other gameplay toggles the object of each
				// enabled HO gellule. Any other name toggles the first prop whose name matches,
				// ignoring case.
				if (_name == "all") {
						if (GameplayBase.IsMulti(m_levelDesc.gameplay)) {
								foreach (string key in m_objects.Keys) {
										FindObject fO = m_objects[key];
										if (b) {
												fO.ActivateCollider();
										} 
										else {
												fO.DeactivateCollider();
										}
								}
						} 
						else if (GameplayBase.IsVrac(m_levelDesc.gameplay)) {
								Gellule g = m_gc.GelluleManager.m_gelluleCentrale;
								if (g.enabled && g.Object != null) {
										ActivateObject(g.Object, b);
								}
						} 
						else {
								foreach (Gellule g in m_gc.GelluleManager.m_gellulesHO) {
										if (g.enabled && g.Object != null) {
												ActivateObject(g.Object, b);
										}
								}
						}
				} 
				else {
						PropsData p = m_propsData.Find (delegate(PropsData e) {
								return e.name.ToLower () == _name.ToLower ();
						});
						if (p != null) {
								ActivateObject (p, b);
						}
				}
		}

		/// <summary>
		/// Returns null when no prop has that name or when the prop was never spawned.
		/// </summary>
		internal GameObject CircleProps (string _name, GameObject prefabCircle) {
				GameObject obj = null;

				PropsData p = m_propsData.Find (delegate(PropsData e) {
						return e.name.ToLower () == _name.ToLower ();
				});
				if (p != null) {
						FindObject fO = GetObjectById (p.id);
						if (fO != null) {
								obj = NGUITools.AddChild (fO.gameObject, prefabCircle);
								return obj;
						} 
						else {
								DebugExt.LogWarning ("object not found " + p.id);
						}
				}
				return obj;
		}

		internal void DoCigale (object o) {
		
				int duration = DURATION_CIGALE;
		
				// Only a boxed int overrides the duration. Null or any other type keeps the
				// default.
				if (o != null && o is int) {
						duration = (int)o;
				}
		
				ShowDarkScreen (true);
				ShowFindObjects (true);
				// Invoke calls by method name after that many seconds, so renaming
				// ShowHiddenObjects would silently break the restore.
				Invoke ("ShowHiddenObjects", duration);
		}

		private void ShowHiddenObjects () {
				ShowFindObjects (false);
				ShowDarkScreen (false);
		}

		/// <summary>
		/// true switches each enabled HO gellule's object to its alternate state, and false
		/// switches it back.
		/// </summary>
		private void ShowFindObjects (bool changeToFind = true) {
				foreach (Gellule g in m_gc.GelluleManager.m_gellulesHO) {
						if (g.Object != null && g.enabled) {
								FindObject fO = GetObjectById ((g.Object as PropsData).id);
								if (changeToFind) {
										fO.ChangeState ();
								} 
								else {
										fO.ChangeStateBack ();
								}
						}
				}
		}

		public void ShowDarkScreen (bool b) {
				darkScreen.enabled = b;
		}

		void OnPinch(PinchGesture gesture) {
				// Pinch zoom applies only during play and outside the tutorial.
				if (m_gc.State == GameController.eStateGame.game && !Singleton<TutorialManager>.Instance.IsInTuto) {
						bg.SetZoom(gesture.Delta, gesture.Position);
				}
		}
}
