/*
 * Reports how far a tracked object has crossed this collider along x, and passes it to the boost
 * manager as the effect amount. The amount rises from 0 to 1 in intro areas and falls from 1 to 0
 * in others. Tracking starts when anything enters the trigger during play.
 */
using UnityEngine;

public class SuperMegaHyperEffectArea : MonoBehaviour
{
	public float startBackgroundAlpha;

	public float endBackgroundAlpha = 0.6f;

	public float progress;

	public bool isIntro;

	private Transform target;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.target != null)
		{
			// With bounds from 10 to 20 and the target at 15, progress is 0.5.
			this.progress = (this.target.position.x - base.GetComponent<Collider2D>().bounds.min.x) / (base.GetComponent<Collider2D>().bounds.max.x - base.GetComponent<Collider2D>().bounds.min.x);
			this.progress = Mathf.Clamp01(this.progress);
			if (!this.isIntro)
			{
				this.progress = 1f - this.progress;
			}
			SuperMegaHyperBoostManager.instance.SetEffectAmount(this.progress);
			// Tracking stops once the target has crossed the area, leaving the final value in place.
			if (this.progress == (this.isIntro ? 1f : 0f))
			{
				this.target = null;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		this.target = col.transform;
	}
}
