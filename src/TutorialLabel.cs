/*
 * Keeps a HUD label over a world anchor each frame by mapping the offset anchor through the game
 * camera's viewport into HUD-camera world space.
 */
using UnityEngine;

public class TutorialLabel : MonoBehaviour
{
    [SerializeField][HideInInspector] private UILabel label;
    public Transform anchor;
    public Vector3 offset;
    public Camera hudCamera;
    public Camera gameCamera;
	public float timer;
	public GameObject arrow;

	private void Start()
    {
        label = GetComponent<UILabel>();
    }

    private void LateUpdate()
    {
        // Does nothing until the label, both cameras and the anchor are set.
        if (label == null) return;
        if (gameCamera == null) return;
        if (hudCamera == null) return;
        if (anchor == null) return;

        Vector3 pos = gameCamera.WorldToViewportPoint(anchor.transform.position + offset);
        pos = hudCamera.ViewportToWorldPoint(pos);
        // Flattens depth onto the HUD plane.
        pos.z = 0;
        transform.position = pos;
    }
}
