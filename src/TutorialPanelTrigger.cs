/*
 * While the player is inside this trigger, shows the jump or duck panel, and hides it on exit.
 */
using UnityEngine;

public class TutorialPanelTrigger : MonoBehaviour
{
	public TutorialPanelType panelType;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag != "Player")
		{
			return;
		}

		if (TutorialManager.instance != null)
		{
			// Other panel types do nothing.
			if (panelType == TutorialPanelType.Jump)
			{
				TutorialManager.instance.ShowJumpPanel();
			}
			else if (panelType == TutorialPanelType.Duck)
			{
				TutorialManager.instance.ShowDuckPanel();
			}
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.tag != "Player")
		{
			return;
		}

		if (TutorialManager.instance != null)
		{
			if (panelType == TutorialPanelType.Jump)
			{
				TutorialManager.instance.HideJumpPanel();
			}
			else if (panelType == TutorialPanelType.Duck)
			{
				TutorialManager.instance.HideDuckPanel();
			}
		}
	}
}
