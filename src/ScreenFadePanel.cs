using UnityEngine;

/// <summary>
/// Registers its sprite with ScreenFade at start; panels starting before ScreenFade exists are
/// never added.
/// </summary>
public class ScreenFadePanel : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		if (ScreenFade.instance)
		{
			ScreenFade.instance.AddPanel(gameObject);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
}
