/*
 * Breakable glass prop: Apply starts a crack timer whose rate follows the player's horizontal
 * speed, a shader shows the progress, and at the end the collider is switched off, the break
 * animation plays and combo and stats are told. Reset restores the intact state. A direct hit
 * while falling and pushing down breaks it at once.
 */
using UnityEngine;

//HACK: This component is also used for TypewriterGlass.cs
public class GlassPipe : MonoBehaviour, ILevelProp
{
	public Animator animator;
	public float timeBeforeBroken = 0.1f;
	public float timer;
	public bool isBreaking;
	public bool isBroken;
	public Collider2D mainCollider;
	public SpriteRenderer cracksSpriteRenderer;
	public AudioClip[] brokenSounds;

	void Update()
	{
		//timer
		if (GameManager.instance != null && GameManager.instance.gameState == GameState.inGame)
		{
			if (isBreaking)
			{
				// The rate scales with player x velocity: at 10 units/s it runs 0.5 per second, so
				// the default 0.1 breaks in 0.2 seconds; at zero speed it never advances.
				timer += Time.deltaTime * TiplerController.instance.GetComponent<Rigidbody2D>().velocity.x * 0.05f;

				if (cracksSpriteRenderer != null)
				{
					// _Progress runs from 0 to 1 as the timer nears timeBeforeBroken.
					cracksSpriteRenderer.material.SetFloat("_Progress", timer / timeBeforeBroken);
				}

				if (timer >= timeBeforeBroken)
				{
					DestroyObj();
				}
			}
		}
	}

	public void Reset()
	{
		if (cracksSpriteRenderer != null)
		{
			cracksSpriteRenderer.enabled = true;
			cracksSpriteRenderer.material.SetFloat("_Progress", 0f);
		}

		animator.Play("Idle");
		animator.SetBool("Break", false);

		timer = 0f;
		isBreaking = false;
		isBroken = false;

		if (mainCollider != null)
		{
			mainCollider.enabled = true;
		}
	}

	public void Activate()
	{
		animator.Play("Idle");
		animator.SetBool("Break", false);

		RecalculateTimeTillActivation();
	}

	public void RecalculateTimeTillActivation()
	{
	}

	void StartBreaking()
	{
		timer = 0f;
		isBreaking = true;

		SoundManager.PlayRandomSFX(brokenSounds, SFX.InGame);
	}

	void DestroyObj()
	{
		isBreaking = false;
		isBroken = true;

		if (mainCollider != null)
		{
			mainCollider.enabled = false;
		}

		if (cracksSpriteRenderer != null)
		{
			cracksSpriteRenderer.enabled = false;
		}

		animator.SetBool("Break", true);

		ComboTracker.instance.OnPipeDestroyed();

		StatsManager.UpdateStat("SmashGlassPipe", 1f);
	}

	public void Apply()
	{
		StartBreaking();
	}

	//only used for TypewriterGlass
	void CheckForBreak(Vector2 velocity)
	{
		TiplerController tipler = TiplerController.instance;
		if (tipler.isFalling && tipler.isPushingDown)
		{
			// Skips the timer and breaks at once.
			DestroyObj();
		}
	}

	//only used for TypewriterGlass
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Player")
		{
			CheckForBreak(collision.relativeVelocity);
		}
	}
}
