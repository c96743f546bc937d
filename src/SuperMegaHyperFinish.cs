/*
 * Moves the boost manager into Outro when anything enters this trigger during play.
 */
using UnityEngine;

public class SuperMegaHyperFinish : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		SuperMegaHyperBoostManager.instance.SetState(SuperMegaHyperBoostManager.State.Outro);
	}
}
