using UnityEngine;

//REQUIRES Renderer component
public class RendererSortLayer : MonoBehaviour
{
	/// <summary>
	/// Applied once at start only.
	/// </summary>
	public string sortLayer;

	// Use this for initialization
	void Start()
	{
		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingLayerName = sortLayer;
	}
}
