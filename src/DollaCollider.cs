using UnityEngine;

/*
 * The collider that sends a message to the parent to ask it to check if the tipler is colliding 
 * and is trying to move down on the collectable.
 * */
public class DollaCollider : MonoBehaviour
{
  void OnTriggerEnter2D(Collider2D other)
  {
    // Only the player object named "collider" counts. Other player colliders are ignored.
    if (other.tag == "Player" && other.name == "collider") {
      SendMessageUpwards("CheckCollect");
    }
  }
}
