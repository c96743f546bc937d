/*
 * Editor tool that fills nodesRoot with prefab copies spaced gap apart along an iTween path, after
 * clearing out the old copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DistributeOnPath : MonoBehaviour
{
  public GameObject prefab;

  public float gap = 1f;
  public Transform pathRoot;
  public Transform nodesRoot;

  [HideInInspector]
  public List<Transform> path;

  public bool  clean;
  public bool  redraw;
  private float pathLength;


  public IEnumerator Distribute() {
    CleanPath();

    // VERY IMPORTANT to wait for the deletion process to end.
    while (nodesRoot.childCount != 0) {
      yield return new WaitForEndOfFrame();
    }

    pathLength = iTween.PathLength(path.ToArray());
    // With a path 10 long and a gap of 3, count is round(3.33) = 3, giving copies at 0, 3 and 6;
    // each is passed through Remap with ranges 0..10 and 0..1 before PointOnPath.
    int count = Mathf.RoundToInt(pathLength / gap);

    for (int i=0; i < count; ++i) {
      GameObject copy = Instantiate(prefab);
      copy.transform.parent = nodesRoot.transform;
      copy.name = i.ToString();

      float position = i * gap;

      Vector3 positionOnPath = iTween.PointOnPath(path.ToArray() , position.Remap(0 , pathLength , 0 , 1));
      copy.transform.position = positionOnPath;

    }
  }

  public void CleanPath() {
    foreach (Transform child in nodesRoot) {
      DestroyImmediate(child.gameObject);
    }

    // Calls itself again while any child remains, until nodesRoot is empty.
    if (nodesRoot.childCount > 0) {
      CleanPath();
    }
  }
}
