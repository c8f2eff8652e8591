/*
 * Chooses which promotions and sale events to show the player, using the catalogue in
 * salesEventList and the purchase history and show times kept by PlayerDataController. Init splits
 * the catalogue by type. CheckPromoAvailable then gathers the eligible promos and builds a queue,
 * and ShowNextPromo takes promos from that queue one at a time, opening the promo popup for each.
 * GetCurrentPromo and GetCurrentEvent return the chosen entry. When the static debug flags are
 * set, those getters instead index the lists with m_currentDebugId, which ShowPromoAvailable and
 * the previous and next debug methods step through.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SalesEventDataController : Singleton<SalesEventDataController> {
		public List<SalesEventData> salesEventList;
		private List<SalesEventData> salesList;
		private List<SalesEventData> promoList;
		/// <summary>
		/// These are the values stored in typeShow. "start" marks a timed promo that is being
		/// started now. "view" marks a promo that is running again or one that has no duration.
		/// </summary>
		public const string TYPE_SHOW_VIEW = "view";
		public const string TYPE_SHOW_START = "start"; 
		/// <summary>
		/// In seconds. A promo last shown 86,000 seconds ago is still held back at startup, because
		/// 86,000 is less than 86,400.
		/// </summary>
		public const float MIN_TIME_SHOW_PROMO = 24 * 3600; // 24 hours
		public static bool ENABLE_ALL_PROMO = false;
		public static bool ENABLE_ALL_SALES = false;
		/// <summary>
		/// m_promoAvailable holds every promo found eligible by the last CheckPromoAvailable, and
		/// null means no check has run yet. m_promoQueue is the part still waiting to be shown,
		/// taken from the front.
		/// </summary>
		private List<SalesEventData> m_promoAvailable;
		private List<SalesEventData> m_promoQueue;

		public SalesEventData m_currentPromo;
		public SalesEventData m_currentEvent;

		private int m_currentDebugId;

		public int CurrentPromoDebugId {
				set {
						this.m_currentDebugId = value;
				}
				get {
						return m_currentDebugId;
				}
		}

		/// <summary>
		/// Takes filtered copies of salesEventList, so it must run after the loader fills that
		/// list. Entries of any other type go into neither list.
		/// </summary>
		public void Init () {
				salesList = salesEventList.FindAll (delegate(SalesEventData e) {
						return e.type == "sale_event";
				});
		
				promoList = salesEventList.FindAll (delegate(SalesEventData e) {
						return e.type == "promo";
				});
		}

		public SalesEventData GetPromoById (string idPromo) {
				if (salesEventList == null) {
						return null;
				}
				return salesEventList.Find (delegate(SalesEventData e) {
						return e.name == idPromo;
				});
		}

		/**
	 * @_begin si on vérifie au début ou non, si oui, on affiche sauf si déjà montré
	 * **/
		public int CheckPromoAvailable (bool _begin) {
				m_currentPromo = null;
		
				m_promoAvailable = new List<SalesEventData> ();

				// First pass: a timed promo that was started within its duration and is still
				// unbought stays available without rechecking dates, conditions or carence. For
				// example, with duration 3600 and a start 1800 seconds ago it passes.
				foreach (SalesEventData saleData in promoList) {
						if (AlreadyLaunched(saleData) && !TestAlreadySold(saleData)) {
								saleData.typeShow = TYPE_SHOW_VIEW;
								m_promoAvailable.Add (saleData);
						}
						
				}

				// Second pass: every other promo must pass CheckPromoConditions. A timed promo is
				// then marked to start and an untimed one to be viewed.
				foreach (SalesEventData saleData in promoList) {
						if (m_promoAvailable.IndexOf (saleData) != -1) {
								continue;
						}
			
						if (!CheckPromoConditions (saleData)) {
								continue;
						}

						if (saleData.duration != 0f) {
								saleData.typeShow = TYPE_SHOW_START;
						}
						else {
								saleData.typeShow = TYPE_SHOW_VIEW;
						}

						m_promoAvailable.Add (saleData);
				}
				
				// Returns 0 when nothing is eligible. Returns 1 when eligible promos were all
				// filtered out of the queue. Returns 2 when the first queued promo has been shown.
				if (m_promoAvailable.Count == 0) {
						return 0;
				}

				m_promoQueue = new List<SalesEventData> ();

				foreach (SalesEventData saleData in m_promoAvailable) {
						// At startup only promos that have not been shown in any way within
						// MIN_TIME_SHOW_PROMO are queued. Otherwise every eligible promo is
						// queued.
						if (!_begin || TestNotShownRecently(saleData)) {
								m_promoQueue.Add (saleData);
						}
				}

				if (m_promoQueue.Count > 0) {
						ShowNextPromo ();
						return 2;
				} 
				else {
						return 1;
				}
		}

		/// <summary>
		/// Returns null and leaves m_currentPromo unchanged when the queue is empty or has never
		/// been built.
		/// </summary>
		public SalesEventData ShowNextPromo () {
				if (m_promoQueue == null || m_promoQueue.Count == 0) {
						return null;
				}

				m_currentPromo = m_promoQueue [0];
				m_promoQueue.RemoveAt (0);
				PopupManager.ShowPopup ("popup_promo");
				TrackerManager.TrackEvent("SHOP", m_currentPromo.name, "SHOW", string.Empty, string.Empty);
				return m_currentPromo;
		}

		/// <summary>
		/// Passes any promo that lacks a carence or a duration. For every other promo, each
		/// recorded start is checked: the time since that promo ended is measured, from its dateEnd
		/// if it has no duration or from its start plus duration if it has one. The check fails if
		/// any gap is shorter than this promo's carence. For example, a start at 10:00 with
		/// duration 7200, checked at 13:00, gives a gap of 3600, which fails a carence of 7200.
		/// </summary>
		private bool CheckCarrence (SalesEventData saleData) {
				if (saleData.carence == 0f || saleData.duration == 0f) {
						return true;
				}
		
				float carrence;
				bool carrenceOK = true;
		
				DateTime lastTimeShown;
				float promoLength;
		
				/*
		Parcourir les promos déjà montrées, 
		pour chacune voir si le pack actuel doit attendre la durée de carrence après le temps écoulé (start ou end)
		sinon ne pas afficher le nouveau pack
		*/
		
				DateTime now = DateTime.Now;
		
				List<string> ids = Singleton<PlayerDataController>.Instance.GetPromotionIds ();
				foreach (string promoName in ids) {
						lastTimeShown = Singleton<PlayerDataController>.Instance.GetLastTimePromoShown (promoName, TYPE_SHOW_START);
				
						if (lastTimeShown == DateTime.MinValue) {
								continue;
						}
				
						promoLength = 0f;
			
						SalesEventData se = promoList.Find (delegate(SalesEventData e) {
								return e.name == promoName;
						});
						if (se != null) {
								promoLength = se.duration;
								if (promoLength == 0f) {
										carrence = (float)(now - se.dateEnd).TotalSeconds;
								} 
								else {
										carrence = (float)(now - lastTimeShown.AddSeconds (promoLength)).TotalSeconds;
								}
				
								if (carrence < saleData.carence) {
										carrenceOK = false;
										break;
								}
						}
				}
		
				return carrenceOK;
		}

		/// <summary>
		/// Returns true only for a timed promo whose recorded start is less than duration seconds
		/// ago.
		/// </summary>
		private bool AlreadyLaunched(SalesEventData saleData) {
				if (saleData.duration == 0f) {
						return false;
				}

				DateTime lastTimeShown = Singleton<PlayerDataController>.Instance.GetLastTimePromoShown(saleData.name, TYPE_SHOW_START);

				if (lastTimeShown == DateTime.MinValue) {
						return false;
				}
				DateTime now = DateTime.Now;
				return (now - lastTimeShown).TotalSeconds < saleData.duration;
		}

		/// <summary>
		/// The checks run in order and &amp;&amp; short-circuits, so after the first failure the
		/// later checks are skipped and only that first reason is logged.
		/// </summary>
		private bool CheckPromoConditions (SalesEventData saleData) {
				bool pushPackIsForMe = true;
				string causeRatée = string.Empty;

				pushPackIsForMe = pushPackIsForMe && !TestAlreadySold(saleData);
				if (!pushPackIsForMe && causeRatée == string.Empty) {
					causeRatée = "already sold";
				}
		
				pushPackIsForMe = pushPackIsForMe && TestDate(saleData);
				if (!pushPackIsForMe && causeRatée == string.Empty) {
					causeRatée = "date not good " + saleData.dateEnd.ToString();
				}
		
				if (saleData.conditions != null && saleData.conditions.Count > 0) {
						pushPackIsForMe = pushPackIsForMe && Singleton<PlayerDataController>.Instance.CheckCondition(saleData.conditions);
						if (!pushPackIsForMe && causeRatée == string.Empty) {
							causeRatée = "conditions false " + saleData.conditions.Count;
						}
				}
		
				pushPackIsForMe = pushPackIsForMe && CheckCarrence(saleData);
				if (!pushPackIsForMe && causeRatée == string.Empty) {
					causeRatée = "carrence pb " + saleData.carence.ToString();
				}
		
				//--------------------validation et affichage--------------------
		
				if (!pushPackIsForMe) {
						DebugExt.Log(saleData.name + " not good because "+causeRatée);
				}
		
				return pushPackIsForMe;
		}

		private bool TestDate (SalesEventData saleData) {
				DateTime now = DateTime.Now;
				// Both ends of the date window are exclusive.
				return now > saleData.dateBegin && now < saleData.dateEnd;
		}

		private bool TestNotShownRecently (SalesEventData saleData) {
				DateTime lastTimeShown = Singleton<PlayerDataController>.Instance.GetLastTimePromoShown (saleData.name, "any");
				if (lastTimeShown == DateTime.MinValue) {
						return true;
				}
				DateTime now = DateTime.Now;
				return (now - lastTimeShown).TotalSeconds > MIN_TIME_SHOW_PROMO;
		}

		private bool TestAlreadySold (SalesEventData saleData) {
				return Singleton<PlayerDataController>.Instance.IsTransactionInHistory(saleData.idPack);
		}

		internal SalesEventData GetCurrentPromo () {
				if (ENABLE_ALL_PROMO) {
						return promoList [m_currentDebugId];
				} 
				else {
						return m_currentPromo;
				}
		}

		/// <summary>
		/// Shows at most one sale event per call. It picks the first entry, in list order, that has
		/// never been shown, is unbought, is inside its date window and meets its conditions.
		/// </summary>
		public void CheckSalesEvent () {
				foreach (SalesEventData saleData in salesList) {
						bool pushPackIsForMe = Singleton<PlayerDataController>.Instance.GetLastTimePromoShown(saleData.name, "any") == DateTime.MinValue;

						pushPackIsForMe = pushPackIsForMe && !TestAlreadySold(saleData);
						pushPackIsForMe = pushPackIsForMe && TestDate(saleData);
						pushPackIsForMe = pushPackIsForMe && Singleton<PlayerDataController>.Instance.CheckCondition(saleData.conditions);

						if (pushPackIsForMe) {
								m_currentEvent = saleData;
								PopupManager.ShowPopup ("popup_sales_event");
								break;
						}
				}
		}

		internal SalesEventData GetCurrentEvent () {
				if (ENABLE_ALL_SALES) {
						return salesList [m_currentDebugId];
				} 
				else {
						return m_currentEvent;
				}
		}

		internal void ShowPromoAvailable () {
				// DEBUG
				if (ENABLE_ALL_PROMO || ENABLE_ALL_SALES) {
						m_currentDebugId = 0;
						ShowDebugPromo ();
						return;
				}
		
				// The first call runs the full check without the recent-show filter. Later calls
				// requeue every promo from the last check and show the first.
				if (m_promoAvailable == null) {
						CheckPromoAvailable (false);
				} else {
						m_promoQueue = new List<SalesEventData> ();
						foreach (SalesEventData saleData in m_promoAvailable) {
								m_promoQueue.Add (saleData);
						}
						ShowNextPromo ();
				}
		}

		internal void LastDebugPopup () {
				// The index cannot go below 0. The current popup is closed and the debug popup is
				// reopened for the new index.
				if (m_currentDebugId > 0) {
						m_currentDebugId--;
				}
				PopupManager.ClosePopup ();
				ShowDebugPromo ();
		}

		internal void NextDebugPopup () {
				// The index stops at the last entry of whichever debug list is active.
				if (ENABLE_ALL_PROMO) {
						if (m_currentDebugId < promoList.Count - 1) {
								m_currentDebugId++;
						}
				} 
				else if (ENABLE_ALL_SALES) {
						if (m_currentDebugId < salesList.Count - 1) {
								m_currentDebugId++;
						}
				}
				PopupManager.ClosePopup ();
				
				ShowDebugPromo ();
		}

		private void ShowDebugPromo () {
				if (ENABLE_ALL_PROMO) {
						PopupManager.ShowPopup ("popup_promo");
				} 
				else if (ENABLE_ALL_SALES) {
					PopupManager.ShowPopup ("popup_sales_event");
				}
		}
}
