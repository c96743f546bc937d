/*
 * Sizes its own widget to the container widget's size minus a fixed offset, every frame in edit
 * mode and play mode, or a single time when runOnce is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICustomStretch : MonoBehaviour 
{
	public UIWidget container;
	public Vector2 offset;
	public bool runOnce;
	bool hasRun;

	UIWidget thisWidget;
	// Use this for initialization
	void Start ()
	{
		if (GetComponent<UIWidget>() != null) {
			thisWidget = GetComponent<UIWidget>();
		}
		else {
			DebugOnly.LogError("UICustomStretch must be on the same object as a widget - " + this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (thisWidget == null || container == null) {
			return;
		}

		// hasRun is set only after a resize, so frames skipped for a missing widget or container
		// don't use up the single run.
		if (runOnce == true && hasRun == true) {
			return;
		}

		// The offset is truncated to int, so a 200-wide container with offset.x 20.7 gives width
		// 200 - 20 = 180.
		thisWidget.width = container.width - (int)offset.x;
		thisWidget.height = container.height - (int)offset.y;
		hasRun = true;
	}
}
