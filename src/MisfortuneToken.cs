/*
 * A collectable token that drifts horizontally relative to game speed and bobs on a sine wave
 * around its spawn height. SpawnAt moves and resets it, hides the label and restarts the trail.
 * Collect acts once per spawn: it stops the trail, shows the session token count on the label and
 * plays a sound. Movement runs only while the animator is enabled and the game is in play.
 */
using System.Collections;
using UnityEngine;

public class MisfortuneToken : Collectable
{
	public float speed;

	private float actualSpeed;

	private float timeActive;

	public TrailRenderer trailRenderer;

	public UILabel label;

	public AudioClip collectionSound;

	public float heightAmplitude = 5f;

	public float heightFrequency = 5f;

	public float trailTime = 1f;

	public override void Start()
	{
		base.Start();
	}

	public void SpawnAt(Vector3 pos)
	{
		this.Reset();
		base.transform.position = pos;
		this.resetPosition = pos;
		this.trailRenderer.enabled = true;
		base.StartCoroutine(this.ResetTrail());
		this.isCollected = false;
		this.label.enabled = false;
	}

	public void Update()
	{
		if (!this.animator.enabled || GameManager.instance == null || GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		this.timeActive += Time.deltaTime;
		Vector3 position = base.transform.position;
		if (GameManager.instance != null)
		{
			// The token moves at game speed minus its own speed, so when the two are equal it
			// holds still horizontally.
			this.actualSpeed = GameManager.instance.currentSpeed - this.speed;
		}
		position.x += this.actualSpeed * Time.deltaTime;
		// Once collected, the token stops bobbing but keeps drifting horizontally.
		if (!this.isCollected)
		{
			float wave = Mathf.Sin(this.timeActive * this.heightFrequency);
			position.y = this.resetPosition.y + wave * this.heightAmplitude;
		}
		base.transform.position = position;
	}

	public override void Collect(TiplerController tipler)
	{
		if (this.isCollected)
		{
			return;
		}
		base.Collect(tipler);
		this.trailRenderer.enabled = false;
		this.label.enabled = true;
		int tokenCount = (int)StatsManager.ValueForStat("Session.WheelOfMisfortuneTokens");
		// A count of 1 shows "1\nSPIN", and a count of 3 shows "3\nSPINS".
		this.label.text = tokenCount + "\nSPIN" + ((tokenCount <= 1) ? string.Empty : "S");
		SoundManager.PlaySFX(this.collectionSound, SFX.InGame, 1f);
	}

	private IEnumerator ResetTrail()
	{
		// A trail time of zero for one frame clears the old trail, so no streak is drawn from the
		// previous position to the spawn point.
		this.trailRenderer.time = 0f;
		yield return new WaitForEndOfFrame();
		this.trailRenderer.time = this.trailTime;
		yield break;
	}
}
