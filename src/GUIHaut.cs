/*
 * Runs the top HUD: InitValues resets GelluleManager, the combo gauge and the found-objects text
 * and wires the quit button; OnClickQuit leaves the game unless a tutorial is running;
 * SetGpPictureGUI enlarges the frame.
 */
using UnityEngine;

public class GUIHaut : MonoBehaviour
{
    public GaugeCombo gaugeCombo;
    public TextObjectsFound textObjectsFound;
    public GelluleManager gelluleManager;

    public GameObject btnQuit;

    public TweenPosition tween;

    public UISprite guiHautCadre;
    public Transform ornementRight;
    public Transform ornementLeft;

    public void InitValues()
    {
        gelluleManager.InitValues();
        gaugeCombo.InitValues();
        textObjectsFound.InitValues();
        // Assigning onClick replaces any earlier handler, so repeated InitValues calls still leave
        // a single quit handler.
        UIEventListener.Get(btnQuit).onClick = OnClickQuit;
    }

    public void OnClickQuit(GameObject o)
    {
        if (TutorialManager.Instance.IsInTuto)
        {
            DebugExt.Log("cannot quit game, in tuto");
            return;
        }

        GameController.Instance.ExitGame();
    }

    public void SetGpPictureGUI()
    {
        // Each call grows the frame by another 50 units and raises it by 25 while both ornaments
        // drop 50, so repeated calls keep stacking the change.
        guiHautCadre.height += 50;
        Vector3 pos = guiHautCadre.transform.localPosition;
        guiHautCadre.transform.localPosition = new Vector3(pos.x, pos.y + 25, pos.z);
        pos = ornementLeft.localPosition;
        pos.y -= 50;
        ornementLeft.localPosition = pos;

        pos = ornementRight.localPosition;
        pos.y -= 50;
        ornementRight.localPosition = pos;
    }
}
