/*
 * Flame-thrower mini-cutscene. StartReaction burns the player's head, plays the flame sound and
 * raises the combo, and OnCutsceneCompleteEVENT ends the cutscene through the base class.
 */
using Holoville.HOTween;
using UnityEngine;

public class FlameThrowerCutscene : MiniCutscene {

  public void StartReaction()
  {
    TiplerUI.instance.BurnHead();
    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.FlameHead, false);
    IncreaseCombo();
  }

  public void OnCutsceneCompleteEVENT()
  {
    OnCutsceneComplete();
  }

  override public void OnCutsceneComplete()
  {
    base.OnCutsceneComplete();
  }

}
