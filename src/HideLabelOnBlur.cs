using UnityEngine;

/// <summary>
/// Fades a widget as blur grows; at blurSpread 0.5 or more it is fully hidden.
/// </summary>
public class HideLabelOnBlur : MonoBehaviour
{
	UIWidget widget;

	// Use this for initialization
	void Start()
	{
		widget = GetComponent<UIWidget>();
	}

	// Update is called once per frame
	void Update()
	{
		if (widget && BlurManager.instance)
		{
			widget.alpha = Mathf.Clamp01(1f - BlurManager.instance.blurEffect.blurSpread * 2f);
		}
	}
}
