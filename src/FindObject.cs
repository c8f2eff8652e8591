/*
 * Drives one clickable prop sprite. Awake caches the sprite, transform, collider and three tweens.
 * ReInit resets them, shows the item's hidden layer at its stack depth and leaves the collider off
 * until ActivateCollider is called. A click reports the item to GameController and broadcasts a
 * "tuto_click_props" event with the lowercased item name. ChangeState, ChangeStateBack and
 * AnimateFadeOut swap between the hidden and found layers.
 */
using UnityEngine;

public class FindObject : MonoBehaviour
{
    UISprite m_sprite;
    [SerializeField]
    public PropsData item;
    Transform m_transform;
    BoxCollider m_collider;
    TweenAlpha m_tweenAlpha;
    TweenScale m_tweenScale;
    TweenPosition m_tweenPosition;

    public Transform cachedTransform { get { return m_transform; } }
    public UISprite sprite { get { return m_sprite; } }

    void Awake()
    {
        m_sprite = GetComponent<UISprite>();
        m_transform = transform;
        m_collider = GetComponent<BoxCollider>();
        m_tweenAlpha = GetComponent<TweenAlpha>();
        m_tweenScale = GetComponent<TweenScale>();
        m_tweenPosition = GetComponent<TweenPosition>();
    }

    public void ReInit()
    {
        m_tweenAlpha.enabled = false;
        m_tweenScale.enabled = false;
        m_tweenPosition.enabled = false;

        // The tweens are disabled and rewound so a reused object starts from its first frame.
        m_tweenAlpha.ResetToBeginning();
        m_tweenScale.ResetToBeginning();
        m_tweenPosition.ResetToBeginning();

        m_sprite.alpha = 1;
        m_sprite.enabled = true;
        SetSprite(item.hiddenLayer);
        m_sprite.depth = item.stack;
        m_sprite.ParentHasChanged();

        gameObject.SetActive(true);
        // Clicks are ignored until ActivateCollider turns the collider back on.
        DeactivateCollider();
    }

    void OnClick()
    {
        Singleton<GameController>.Instance.ObjectClicked(item);
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("tuto_click_props", item.name.ToLower());
    }

    private void SetSprite(PropsData.ItemLayer layer)
    {
        // Every "é" is stripped from the configured name before it is used as a sprite name.
        m_sprite.spriteName = layer.spriteName.Replace("é", string.Empty);
        m_sprite.MakePixelPerfect();
        transform.localScale = Vector3.one;
        // The layer position is offset by half the sprite size using integer division. For
        // example, layer (10,20) with a 40×30 sprite gives local position (30,5).
        m_transform.localPosition = new Vector3(layer.position.x + m_sprite.width / 2, layer.position.y - m_sprite.height / 2);
        m_collider.center = new Vector3(0, 0, 0);
        int x = m_sprite.width;
        int y = m_sprite.height;

        // The collider is made larger than the sprite to make the prop easier to tap.
        x = OversizeCollider(x);
        y = OversizeCollider(y);

        m_collider.size = new Vector3(x, y, 1);
        m_sprite.depth = item.stack;
    }

    /// <summary>
    /// Small sizes grow the most: 80 becomes 160, 120 becomes 180 and 200 becomes 210, with
    /// truncation after scaling.
    /// </summary>
    private int OversizeCollider(int t)
    {
        if(t < 100)
        {
            t *= 2;
        }
        else if(t < 160)
        {
            t = (int)(t * 1.5f);
        }
        else
        {
            t = (int)(t * 1.05);
        }

        return t;
    }

    public void AnimateFadeOut()
    {
        SetSprite(item.foundLayer);
        // Depth 500 draws the found sprite above props with a lower stack value while the scale
        // tween plays.
        m_sprite.depth = 500;

        TweenScale scale = GetComponent<TweenScale>();
        scale.enabled = true;
    }

    internal void DeactivateCollider()
    {
        m_collider.enabled = false;
    }

    internal void ActivateCollider()
    {
        m_collider.enabled = true;
    }

    internal void ChangeState()
    {
        SetSprite(item.foundLayer);
        m_sprite.depth = 500;
    }

    internal void ChangeStateBack()
    {
        SetSprite(item.hiddenLayer);
        m_sprite.depth = item.stack;
    }

    public void HideObject()
    {
        gameObject.SetActive(false);
    }
}
