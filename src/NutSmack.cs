/*
 * A mini-cutscene in which the player is kicked. The swing plays a swing sound; when the boot
 * connects, the combo rises, the player is pushed upward by bumpForce, and the two impact sounds
 * and the UI effect play.
 */
using UnityEngine;
using UnityEngine.Events;

public class NutSmack : MiniCutscene
{
    public float bumpForce;

    public override void Reset()
    {
        base.Reset();
    }

    private void OnStartSwing()
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.KickDickSwing);
        }
    }

    private void OnBootConnected()
    {
        IncreaseCombo();
        TiplerController.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bumpForce), ForceMode2D.Impulse);
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.KickedInTheNuts);
            SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.KickDickImpact);
        }
        TiplerUI.instance.NutSmack();
    }
}
