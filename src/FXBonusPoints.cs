using UnityEngine;

// End-of-level bonus: over its duration the score gauge climbs from valueStart to valueEnd while
// the bonus gauge, if any, empties.
public class FXBonusPoints : FX {
	public int valueStart;
	public int valueEnd;
	public float valueGaugeStart;
	public Gauge gauge;

	public override bool UpdateFX(){
		bool over = base.UpdateFX();
		float t = over || duration <= 0 ? 1f : 1f - (float)timer / duration;

		Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_SCORE, Mathf.RoundToInt(Mathf.Lerp(valueStart, valueEnd, t)));
		if (gauge != null){
			gauge.SetValue(Mathf.Lerp(valueGaugeStart, 0f, t), 0f, null);
		}
		return over;
	}
}
