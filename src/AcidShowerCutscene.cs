/*
 * Acid shower mini-cutscene. DoCutscene shows the prop through the animator's Show flag, and
 * StartShower plays the acid particles. StartReaction triggers the player's acid-shower reaction,
 * plays a skin-burning sound and raises the combo.
 */
using Holoville.HOTween;
using UnityEngine;

public class AcidShowerCutscene : MiniCutscene {

  public ParticleSystem acidParticleSystem;

  // Use this for initialization
  void Start()
  {
    
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  /// <summary>
  /// Clears both animator flags and stops the particles, so the prop goes back to its hidden, idle
  /// state before the next run.
  /// </summary>
  override public void Reset()
  {
    base.Reset();
    animator.SetBool("Show", false);
    animator.SetBool("Activate", false);

    if (acidParticleSystem != null) {
      acidParticleSystem.Stop();
    }
  }

  override public void DoCutscene()
  {
    base.DoCutscene();
    animator.SetBool("Show", true);
  }

  public void StartShower()
  {
    if (acidParticleSystem != null) {
      acidParticleSystem.Play();
    }
  }

  public void StartReaction()
  {
    TiplerUI.instance.AcidShower();
    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.SkinBurning, false);
    IncreaseCombo();
  }

  override public void OnCutsceneComplete()
  {
    base.OnCutsceneComplete();
  }

}
