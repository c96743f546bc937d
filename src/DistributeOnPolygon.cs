/*
 * Editor tool that fills nodesRoot with prefab copies on a grid of gap spacing, keeping only the
 * grid points inside the polygon given by polygonNodes. In play mode it disables itself and
 * removes its MeshRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DistributeOnPolygon : MonoBehaviour
{
  public GameObject prefab;

  public Vector2 gap = new Vector2(4f, 4f);
  public Transform pathRoot;
  public Transform nodesRoot;

  public bool clean;
  public bool redraw;
  private float pathLength;

  private MeshFilter meshFilter;
  public List<Vector3> polygonNodes;
  public Material editorDisplayMaterial;

  private void Awake()
  {
    meshFilter = GetComponent<MeshFilter>();
    polygonNodes = new List<Vector3>();
    if (Application.isPlaying) {
      this.enabled = false;
      MeshRenderer renderer = GetComponent<MeshRenderer>();
      if (renderer != null) {
        Destroy(renderer);
      }
    }
  }

  /// <summary>
  /// Even-odd ray test: each edge that straddles p.y and crosses at or to the right of p.x flips
  /// inside. The half-open y test counts a shared vertex once and skips horizontal edges, which
  /// also keeps the division away from zero.
  /// </summary>
  private bool ContainsPoint(List<Vector3> polygon, Vector3 p)
  {
    int j = polygon.Count - 1;
    bool inside = false;
    for (int i = 0; i < polygon.Count; ++i) {
      if (polygon[i].y <= p.y && p.y < polygon[j].y || polygon[j].y <= p.y && p.y < polygon[i].y)
        if (p.x <= (polygon[j].x - polygon[i].x) * (p.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
          inside = !inside;
      j = i;
    }
    return inside;
  }

  public IEnumerator Distribute() {
    CleanPath();

    while (nodesRoot.childCount != 0) {
      yield return new WaitForEndOfFrame();
    }

    // Only the x and y of each node feed the bounding box.
    Vector2 min = new Vector2(int.MaxValue, int.MaxValue);
    Vector2 max = new Vector2(int.MinValue, int.MinValue);
    foreach (Vector2 node in polygonNodes) {
      min = Vector2.Min(min, node);
      max = Vector2.Max(max, node);
    }

    Vector2 pos = min;
    int i = 0;
    // Walks the rows upward from min. With min (0,0), max (10,8) and gap (4,4) it tests x 0, 4 and
    // 8 on rows y 0 and 4, and each loop tests at least one point.
    do {
      do {
        if (ContainsPoint(polygonNodes, pos)) {
          GameObject copy = Instantiate(prefab);
          copy.transform.parent = nodesRoot.transform;
          copy.name = i.ToString();
          i += 1;
          copy.transform.localPosition = pos;
        }
        pos.x += gap.x;
      } while (pos.x < max.x);
      pos.x = min.x;
      pos.y += gap.y;
    } while (pos.y < max.y);
  }

  public void CleanPath()
  {
    foreach (Transform child in nodesRoot) {
      DestroyImmediate(child.gameObject);
    }

    if (nodesRoot.childCount > 0) {
      CleanPath();
    }
  }

  private void Update()
  {
    
  }
}
