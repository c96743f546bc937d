using UnityEngine;

/// <summary>
/// Has no behaviour; it does nothing while attached.
/// </summary>
public class CameraResolution : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
