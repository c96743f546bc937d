/*
 * Shows tutorial hints: floating labels drawn from a fixed pool, plus jump and duck panels on the
 * screen sides. Start fills the pool with maxLabels inactive labels; spawning moves one into
 * activeLabels and destroying moves it back. Active labels count down only in game. The enabled
 * flag is kept in PlayerPrefs and broadcast through OnTutorialEnabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager instance;

	public delegate void OnEnabledHandler(bool enabled);
	public static event OnEnabledHandler OnTutorialEnabled = null;

	public Transform tutorialRoot;
	public GameObject labelPrefab;

	public GameObject tutorialLeftPanel;
	public GameObject tutorialRightPanel;
	public UILabel tutorialLeftLabel;
	public UILabel tutorialRightLabel;

	public Camera hudCamera;
	public Camera gameCamera;

	public List<TutorialLabel> labelPool;
	public List<TutorialLabel> activeLabels;

	public int maxLabels = 10;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < maxLabels; i++)
		{
			GameObject labelObject = NGUITools.AddChild(tutorialRoot.gameObject, labelPrefab);
			TutorialLabel tutorialLabel = labelObject.GetComponent<TutorialLabel>();
			tutorialLabel.gameObject.SetActive(false);
			labelPool.Add(tutorialLabel);
		}

		HideDuckPanel();
		HideJumpPanel();

		RefreshTutorialEnabled();

		//update stats
		if (!IsTutorialEnabled() && StatsManager.ValueForStat("Lifetime.CompletedTutorial") == 0f)
		{
			StatsManager.UpdateStat("CompletedTutorial", 1f);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (GameManager.instance != null && GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}

		// Walks backwards because destroying removes the label from activeLabels.
		for (int i = activeLabels.Count - 1; i >= 0; i--)
		{
			TutorialLabel tutorialLabel = activeLabels[i];
			tutorialLabel.timer -= Time.deltaTime;
			if (tutorialLabel.timer <= 0f)
			{
				DestroyTutorialLabel(tutorialLabel);
			}
		}
	}

	public void Reset()
	{
		// Copies the list since DestroyTutorialLabel changes activeLabels while looping.
		List<TutorialLabel> activeLabelsCopy = new List<TutorialLabel>(activeLabels);
		foreach (TutorialLabel tutorialLabel in activeLabelsCopy)
		{
			DestroyTutorialLabel(tutorialLabel);
		}

		HideDuckPanel();
		HideJumpPanel();
	}

	public bool IsTutorialEnabled()
	{
		// Defaults to enabled when never set.
		return (PlayerPrefs.GetInt("tutorial", 1) == 1);
	}

	public void EnableTutorial(bool enable)
	{
		PlayerPrefs.SetInt("tutorial", (enable ? 1 : 0));

		RefreshTutorialEnabled();
	}

	public static void RefreshTutorialEnabled()
	{
		// Does nothing without an instance or subscribers.
		if (instance != null && OnTutorialEnabled != null)
		{
			OnTutorialEnabled(instance.IsTutorialEnabled());
		}
	}

	TutorialLabel SpawnTutorialLabel()
	{
		// Returns null when all maxLabels labels are in use, so AddTutorialLabel shows nothing.
		if (labelPool.Count == 0)
		{
			return null;
		}

		TutorialLabel tutorialLabel = labelPool[0];
		labelPool.RemoveAt(0);
		tutorialLabel.gameObject.SetActive(true);
		activeLabels.Add(tutorialLabel);

		return tutorialLabel;
	}

	void DestroyTutorialLabel(TutorialLabel tutorialLabel)
	{
		activeLabels.Remove(tutorialLabel);
		tutorialLabel.gameObject.SetActive(false);
		labelPool.Add(tutorialLabel);
	}

	public UILabel AddTutorialLabel(string text, Transform anchor, Vector3 offset, float duration, bool showArrow)
	{
		TutorialLabel tutorialLabel = SpawnTutorialLabel();
		if (tutorialLabel == null)
		{
			return null;
		}

		tutorialLabel.anchor = anchor;
		tutorialLabel.offset = offset;
		tutorialLabel.gameCamera = gameCamera;
		tutorialLabel.hudCamera = hudCamera;
		tutorialLabel.timer = duration;

		UILabel label = tutorialLabel.gameObject.GetComponent<UILabel>();
		label.text = text;
		label.SetDirty();

		tutorialLabel.arrow.SetActive(showArrow);

		return label;
	}

	//--------------

	bool IsInverted()
	{
		return GesturesManager.instance.isInverted;
	}

	GameObject GetJumpPanel()
	{
		// Follows the touch layout: jump is right and duck is left, swapped when controls are
		// inverted.
		return (IsInverted() ? tutorialLeftPanel : tutorialRightPanel);
	}

	UILabel GetJumpLabel()
	{
		return (IsInverted() ? tutorialLeftLabel : tutorialRightLabel);
	}

	GameObject GetDuckPanel()
	{
		return (!IsInverted() ? tutorialLeftPanel : tutorialRightPanel);
	}

	UILabel GetDuckLabel()
	{
		return (!IsInverted() ? tutorialLeftLabel : tutorialRightLabel);
	}

	public void ShowJumpPanel()
	{
		GameObject panel = GetJumpPanel();
		panel.SetActive(true);

		UILabel jumpLabel = GetJumpLabel();

		jumpLabel.text = "JUMP";
		jumpLabel.gameObject.SetActive(true);
	}

	public void HideJumpPanel()
	{
		GameObject panel = GetJumpPanel();
		panel.SetActive(false);

		UILabel jumpLabel = GetJumpLabel();
		jumpLabel.gameObject.SetActive(false);
	}

	public void ShowDuckPanel()
	{
		GameObject panel = GetDuckPanel();
		panel.SetActive(true);

		UILabel duckLabel = GetDuckLabel();

		duckLabel.text = "DUCK";
		duckLabel.gameObject.SetActive(true);
	}

	public void HideDuckPanel()
	{
		GameObject panel = GetDuckPanel();
		panel.SetActive(false);

		UILabel duckLabel = GetDuckLabel();
		duckLabel.gameObject.SetActive(false);
	}
}
