/*
 * Syringe mini-cutscene. StartReaction triggers the player's syringe reaction and raises the
 * combo, PlayBlood shows the syringed head with blood particles, and two methods play the stab and
 * inject audio sources.
 */
using Holoville.HOTween;
using UnityEngine;

public class SyringeCutscene : MiniCutscene {

  public ParticleSystem blood;
  public AudioSource m_stabAudio;
  public AudioSource m_injectAudio;

  public void StartReaction()
  {
    TiplerUI.instance.Syringe();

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

  public void PlayBlood()
  {
    TiplerUI.instance.SyringedHead();
    blood.Play();
  }

  public void PlayStabAudio()
  {
    m_stabAudio.Play();
  }

  public void PlayInjectAudio()
  {
    m_injectAudio.Play();
  }

}
