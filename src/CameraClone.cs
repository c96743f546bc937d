using UnityEngine;

/// <summary>
/// Copies projection settings each frame so this camera frames the same view as the cloned one.
/// </summary>
public class CameraClone : MonoBehaviour
{
	public Camera cameraToClone;

	Camera localCamera;

	// Use this for initialization
	void Start()
	{
		localCamera = GetComponent<Camera>();
	}

	// Update is called once per frame, before Draw the camera
	void LateUpdate()
	{
		if (cameraToClone == null)
		{
			return;
		}

		localCamera.orthographic = cameraToClone.orthographic;
		localCamera.orthographicSize = cameraToClone.orthographicSize;
		localCamera.nearClipPlane = cameraToClone.nearClipPlane;
		localCamera.farClipPlane = cameraToClone.farClipPlane;
	}
}
