/*
 * Laser mini-cutscene. FireLaser plays the laser particles and the firing sound, and StartReaction
 * electrocutes the player with a hit sound and raises the combo. OnCutsceneCompleteEVENT ends the
 * cutscene through the base class.
 */
using Holoville.HOTween;
using UnityEngine;

public class LaserCutscene : MiniCutscene {

  public ParticleSystem laserParticles;

  /// <summary>
  /// The particles are started before the base Reset disables the animators.
  /// </summary>
  override public void Reset()
  {
    if (laserParticles != null) {
      laserParticles.Play();
    }

    base.Reset();
  }

  public void StartReaction()
  {
    TiplerUI.instance.Electrocute();
    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.HitByLaser, false);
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

  public void FireLaser()
  {
    if (laserParticles != null) {
      laserParticles.Play();
    }
    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.FireLaser, false);
  }
}
