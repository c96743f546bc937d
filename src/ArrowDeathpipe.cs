/*
 * Level prop that fires a single volley of pooled arrows once it scrolls into view. Reset arms and
 * disables it, Activate enables it, and Update shoots when its viewport x drops below 0.8.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class ArrowDeathPipe : MonoBehaviour, ILevelProp
{
  public GameObject m_bulletFirePosition;
  public AudioClip[] arrowSounds;

  /// <summary>
  /// Starts true, so nothing fires until Reset arms the pipe.
  /// </summary>
  private bool m_hasFired = true;

  void Update()
  {
    if (!m_hasFired) {
      if (CameraFollow.instance.camera.WorldToViewportPoint(transform.position).x < 0.8f) {
        m_hasFired = true;
        Shoot();
      }
    }
  }

  /// <summary>
  /// Fires one arrow 0.2 above the fire point, then one 0.8 below and one 0.8 above it, each with a
  /// 50% chance from Range(0, 2); with the fire point at y 5 the arrows go to 5.2, 4.4 and 6.0.
  /// </summary>
  private void Shoot()
  {
    Vector3 pos = m_bulletFirePosition.transform.position;
    pos.y += 0.2f;
    CreateBullet(pos);
    int random = UnityEngine.Random.Range(0, 2);
    if (random == 1) {
      Vector3 posOffsetDown = pos;
      posOffsetDown.y -= 0.8f;
      CreateBullet(posOffsetDown);
    }
    random = UnityEngine.Random.Range(0, 2);
    if (random == 1) {
      Vector3 posOffsetUp = pos;
      posOffsetUp.y += 0.8f;
      CreateBullet(posOffsetUp);
    }
    
    SoundManager.PlayRandomSFX(arrowSounds, SFX.InGame);
  }

  private void CreateBullet(Vector3 pos)
  {
    Arrow bullet = PoolManager.instance.GetObject<Arrow>();
    bullet.Reset();
    bullet.transform.position = pos;
    bullet.gameObject.SetActive(true);
  }

  public void Reset()
  {
    m_hasFired = false;
    this.enabled = false;
  }

  public void Activate()
  {
    this.enabled = true;
  }

  public void RecalculateTimeTillActivation()
  {
  }
}
