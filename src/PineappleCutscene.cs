/*
 * Pineapple mini-cutscene. Bump1 and Bump2 push the player upward with their own impulse forces
 * and play the same sound. StartReaction starts the pineapple reaction and raises the combo, and
 * OnCutsceneCompleteEVENT runs the second reaction step before ending the cutscene.
 */
using Holoville.HOTween;
using UnityEngine;

public class PineappleCutscene : MiniCutscene {

  public float bump1Force;
  public float bump2Force;
  public AudioClip upButtSound;

  public void Start()
  {
  }

  override public void Reset()
  {
    base.Reset();
  }

  public void Bump1()
  {
    TiplerUI.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bump1Force), ForceMode2D.Impulse);
    SoundManager.PlaySFX(upButtSound, SFX.InGame, 1);
  }

  public void Bump2()
  {
    TiplerUI.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bump2Force), ForceMode2D.Impulse);
    SoundManager.PlaySFX(upButtSound, SFX.InGame, 1);
    // updating stat from here since we remove this bump if smhb is active and animatortrigger trigger doesnt
    StatsManager.UpdateStat("PineappleUpButt", 1);
  }

  public void StartReaction()
  {
    TiplerUI.instance.PinappleInButt_1();
    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.UpButt, false);
    IncreaseCombo();
  }

  public void OnCutsceneCompleteEVENT()
  {
    // The second reaction step runs before the base completion ends the happy ending.
    TiplerUI.instance.PinappleInButt_2();
    OnCutsceneComplete();
  }

  override public void OnCutsceneComplete()
  {
    base.OnCutsceneComplete();
  }
}
