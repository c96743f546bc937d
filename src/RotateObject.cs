using UnityEngine;

public class RotateObject : MonoBehaviour
{
	/// <summary>
	/// Degrees per second; the default is two full turns a second.
	/// </summary>
	public float speed = 360f * 2f;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		transform.Rotate(Vector3.forward, speed * Time.deltaTime);
	}
}
