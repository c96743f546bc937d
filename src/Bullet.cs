/*
 * Pooled projectile that moves left at 30 units per second along its local x. It returns itself to
 * the pool once it is past the left screen edge or while SMHB is active, and hurts the player at
 * most once per Reset.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
  public float bumpForce;
  public float knockbackForce;
  private Vector3 speed = new Vector3(-30.0f, 0, 0);

  private bool m_hasHit;

  void Update()
  {
    if (GameManager.instance.gameState == GameState.paused) {
      return;
    }

    if (SuperMegaHyperBoostManager.IsSMHBActive()) {
      PoolManager.instance.ReturnObject(this.gameObject);
      return;
    }

    transform.Translate(speed * Time.deltaTime);
    if (CameraFollow.instance.camera.WorldToViewportPoint(transform.position).x < 0) {
      PoolManager.instance.ReturnObject(this.gameObject);
    }
  }

  public void Apply()
  {
    if(m_hasHit == false) {
      m_hasHit = true;

      // The knockback impulse and the explosion happen only when Kill reports success.
      if(TiplerController.instance.Kill(KillType.bullet)) {
        TiplerController.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(knockbackForce, bumpForce), ForceMode2D.Impulse);
        StartCoroutine(TiplerUI.instance.Explode());
      }
    }
  }

  public void Reset()
  {
    m_hasHit = false;
  }

}
