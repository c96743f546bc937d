/*
 * When a Player-tagged object enters this trigger, turns the tutorial off if a manager exists and
 * updates the CompletedTutorial stat.
 */
using UnityEngine;

public class TutorialFinishedTrigger : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag != "Player")
		{
			return;
		}
		if (TutorialManager.instance != null)
		{
			TutorialManager.instance.EnableTutorial(false);
		}
		StatsManager.UpdateStat("CompletedTutorial", 1f);
	}
}
