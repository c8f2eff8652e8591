/*
 * Shield booster: its action turns off the scene's background collider, shows the shield effect at
 * the button's parent container, marks itself checked and plays its sound.
 */
using UnityEngine;
using System;

public class BoostShield : Boost
{
    public override void SetSprite()
    {
        if (m_view != null)
        {
            m_view.SetSprite(SpriteName);
        }
    }
    public override string Type
    {
        get { return BoostManager.BOOSTER_SHIELD; }
    }
    public static string SpriteName
    {
        get { return "boost_armure_02_off"; }
    }
    public static string BigSpriteName
    {
        get { return "boost_armure_02_off"; }
    }
    public override void DoAction(object o)
    {
        Singleton<SceneManager>.Instance.bgCollider.DeactivateCollider();
        Singleton<FXManager>.Instance.ShowFXByName("fx_boost_shield", gameObject.transform.parent.localPosition.x, gameObject.transform.parent.localPosition.y, false);
        Check(true);
        // Disabling its own collider keeps the button from being pressed again.
        gameObject.GetComponent<Collider>().enabled = false;
        Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostShield");
    }
}
