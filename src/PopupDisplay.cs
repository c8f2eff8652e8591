/*
 * Animates a popup open and closed with the UITweener components on its object. Init collects them
 * and adds a scale-and-fade pair when there are none, unless the name contains "popup_dial". It
 * also sets every duration to PopupManager.TransitionDuration. Show plays the open sound and runs
 * the tweens forward from the start, while Hide reverses them. The visible flag changes at once,
 * not when the tweens end.
 */
using UnityEngine;

public class PopupDisplay : MonoBehaviour
{
    public PopupDesc desc;

    private UITweener[] animList;
    private bool visible = false;

    public bool IsVisible
    {
        get
        {
            return visible;
        }
    }

    void Awake()
    {
        Init();
    }

    public void Init(PopupDesc _desc = null)
    {
        animList = GetComponents<UITweener>();

        // if we do not find any, we cheat a bit
        if (animList.Length == 0 && this.name.IndexOf("popup_dial") == -1 ) {
            animList = new UITweener[2];
            TweenScale scale = gameObject.AddComponent<TweenScale>();
            scale.from = Vector3.zero;
            scale.to = Vector3.one;
            animList[0] = scale;
            TweenAlpha alpha = gameObject.AddComponent<TweenAlpha>();
            alpha.from = 0f;
            alpha.to = 1f;
            animList[1] = alpha;
        }
        
        for (int i=0; i<animList.Length; i++)
        {
            animList[i].duration = PopupManager.TransitionDuration;
        }

        // A null _desc keeps the current desc.
        if (_desc != null)
        {
            desc = _desc;
        }
    }

    public void Show()
    {
        SoundHandler.Instance.PlaySound(desc.openSound);

        for(int i=0; i<animList.Length; i++)
        {
            animList[i].ResetToBeginning();
            animList[i].Play(true);
        }
        visible = true;
    }

    public void Hide()
    {
        for (int i = 0; i < animList.Length; i++)
        {
            animList[i].Play(false);
        }
        visible = false;
    }
}
