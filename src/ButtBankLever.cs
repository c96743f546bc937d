using UnityEngine;

/// <summary>
/// Collider stays on only for a hard enough landing; a soft one disables it so the character falls
/// through.
/// </summary>
public class ButtBankLever : MonoBehaviour, ILevelProp 
{
	Collider2D buttCollider;
	Animator animator;

	// Use this for initialization
	void Start () {
		buttCollider = GetComponent<Collider2D> ();
		animator = GetComponent<Animator> ();
	}

	
	// Update is called once per frame
	void Update () {
		
	}

	public void Activate()
	{

	}
	
	public void RecalculateTimeTillActivation()
	{

	}

	/// <summary>
	/// Restores collider, animation and particles so the prop can be reused.
	/// </summary>
	public void Reset () 
	{
		if (buttCollider != null)
		{
			buttCollider.enabled = true;
		}

		if (animator != null) 
		{
			animator.SetBool("Active", false);
		}

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem particle in particles) 
		{
			particle.Stop();
		}
	}

	void OnCollisionEnter2D(Collision2D col) 
	{
		//Note: this 40 here is an arbitrary speed set in the editor after feeling the force of the hit. This is not an ideal circumstance, but as a quick fix
		//it is definately better than a tiny speedometer. 
		if (col.relativeVelocity.y < 40) 
		{
			buttCollider.enabled = false;
		} 
		else
		{
			ActivateButtBank();
		}
	}

	void ActivateButtBank()
	{
		if (animator != null) 
		{
			animator.SetBool("Active", true);
		}

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem particle in particles) 
		{
			particle.Play();
		}

		if (SoundManager.instance != null) 
		{
			SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.ButtBankActivated);
		}

		if (ComboEventMonitor.instance != null)
		{
			ComboEventMonitor.instance.OnButtBank();
		}
	}
}
