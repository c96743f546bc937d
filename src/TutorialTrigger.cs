/*
 * When the player enters, shows a timed tutorial label at the anchor.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public TutorialAnchorType anchorType;
	public Transform anchor;
	public string text;
	public Vector3 offset;
	public float duration;
	public bool showArrow;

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
			if (anchorType == TutorialAnchorType.Tipler)
			{
				// The anchor field is overwritten with the player's transform and keeps it.
				anchor = TiplerController.instance.transform;
			}

			// The returned label is not used; with the pool empty no label appears.
			TutorialManager.instance.AddTutorialLabel(text, anchor, offset, duration, showArrow);
		}
	}
}
