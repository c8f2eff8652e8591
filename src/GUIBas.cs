/*
 * Passes two calls on to the bottom HUD parts: InitValues resets speed, score, objectives and
 * boosts, and StartGame starts only speed and objectives. InitValues must come first, because it
 * caches the GameController that GaugeSpeed.StartGame reads.
 */
using UnityEngine;

public class GUIBas : MonoBehaviour
{
    public GaugeSpeed gaugeSpeed;
    public GaugeScore gaugeScore;

    public BoostManager boostManager;

    public ObjectiveManager objectiveManager;

    public Warning warning;

    public TweenPosition tween;

    public void InitValues()
    {
        gaugeSpeed.InitValues();
        gaugeScore.InitValues();
        objectiveManager.InitValues();

        boostManager.InitValues();
    }

    public void StartGame()
    {
        gaugeSpeed.StartGame();
        objectiveManager.StartGame();
    }
}
