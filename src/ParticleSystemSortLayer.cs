using UnityEngine;

//REQUIRES Renderer component
public class ParticleSystemSortLayer : MonoBehaviour
{
	/// <summary>
	/// Applied once at start; later changes to these fields have no effect.
	/// </summary>
	public string sortLayer;
	public int sortOrder;

	// Use this for initialization
	void Start()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		ps.GetComponent<Renderer>().sortingLayerName = sortLayer;
		ps.GetComponent<Renderer>().sortingOrder = sortOrder;
	}
}
