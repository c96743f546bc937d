/*
 * Base for one-shot cutscene props. StartCutscene is guarded by started; it plays sounds, shows
 * the prop and hands the player a target position with DoCutscene as the callback. Subclasses
 * react, then OnCutsceneComplete ends the player's happy ending and plays a voice-over. Reset
 * stops coroutines, clears started and disables every child animator, and Activate re-enables
 * them.
 */
using Holoville.HOTween;
using UnityEngine;

public class MiniCutscene : MonoBehaviour, ILevelProp {

  public bool started;
  public Animator animator;
  public Transform targetPosition;
  [SerializeField, HideInInspector]
  private TiplerController target;
  private bool isStarted;
  private Animator[] animators;
  public AudioClip[] voiceOverClips;
  public AudioClip[] showClips;

  private Animator[] GetAnimators()
  {
    // Before Start, the child animators are looked up on every call; after it, the cached array is
    // reused.
    if (!isStarted || animators == null) {
      animators = GetComponentsInChildren<Animator>();
    }
    return animators;
  }

  // Use this for initialization
  void Start()
  {
    if (animator == null) {
      animator = GetComponent<Animator>();
    }
    isStarted = true;
    GetAnimators();
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  public void RecalculateTimeTillActivation()
  {
  }

  public void Activate()
  {
    Animator[] tmpAnimators = GetAnimators();
    foreach (Animator animator in tmpAnimators) {
      animator.enabled = true;
    }
    // Here animator refers to the field again, not to the loop variable that shadows it.
    animator.SetBool("Show", false);
  }

  protected void IncreaseCombo()
  {
    if (ComboEventMonitor.instance)
    {
      ComboEventMonitor.instance.OnHappyEnding();
    }
  }

  virtual public void Reset()
  {
    this.StopAllCoroutines();

    this.started = false;

    Animator[] tmpAnimators = GetAnimators();
    foreach (Animator animator in tmpAnimators) {
      animator.enabled = false;
    }
  }

  public void StartCutscene()
  {
    if (started) return;
    SoundManager.PlayRandomSFX(showClips, SFX.InGame);

    if (SoundManager.instance != null)
      SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.QuestionMarkActivated, false);
    animator.SetBool("Show", true);
    started = true;
    target = TiplerController.instance;
    target.StartHappyEnding(targetPosition.position, DoCutscene);
  }

  virtual public void DoCutscene()
  {
  }

  virtual public void OnCutsceneComplete()
  {
    // Uses the target stored by StartCutscene, so this must not run before StartCutscene.
    target.EndHappyEnding();
    SoundManager.PlayRandomSFX(voiceOverClips, SFX.InGame);
  }
}
