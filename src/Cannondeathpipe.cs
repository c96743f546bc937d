/*
 * Cannon level prop that fires a burst of three pooled bullets 0.5 s apart once it scrolls past
 * 0.8 of the viewport width; each shot comes with a fire animation, camera shake, particles and a
 * random cannon sound. Reset rearms the prop and disables both the component and its animator, and
 * Activate re-enables both, so Update only watches the camera between those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CannonDeathPipe : MonoBehaviour, ILevelProp
{
  private bool m_hasFired;
  public GameObject m_bulletFirePosition;
  public Animator m_animator;
  public ParticleSystem m_particleSystem;
  public AudioClip[] cannonSounds;
  private float m_delayBetweenBurstBullets = 0.5f;

  void Update()
  {
    if(m_hasFired == false) {
      if(CameraFollow.instance.camera.WorldToViewportPoint(transform.position).x < 0.8f) {
        m_hasFired = true;
        StartCoroutine(BurstShoot());
      }
    }
  }

  /// <summary>
  /// Fires one bullet at the fire point, plus one 1.5 units below and one 1.5 above, each with a
  /// 50% chance, giving one to three bullets.
  /// </summary>
  private void Shoot()
  {
    CreateBullet(m_bulletFirePosition.transform.position);
    int random = UnityEngine.Random.Range(0, 2);
    if(random == 1) {
      Vector3 posOffsetDown = m_bulletFirePosition.transform.position;
      posOffsetDown.y -= 1.5f;
      CreateBullet(posOffsetDown);
    }
    random = UnityEngine.Random.Range(0, 2);
    if(random == 1) {
      Vector3 posOffsetUp = m_bulletFirePosition.transform.position;
      posOffsetUp.y += 1.5f;
      CreateBullet(posOffsetUp);
    }
  }

  private void ShootVisuals()
  {
    PlayFireAnimation();
    PlayFireAnimation();
    ScreenShake();
    m_particleSystem.Play();
    SoundManager.PlayRandomSFX(cannonSounds, SFX.InGame);
  }

  private void PlayFireAnimation()
  {
    // Jumps to the CannonFire state with no blend time.
    m_animator.CrossFade("CannonFire", 0f);
  }

  private void ScreenShake()
  {
    GameManager.instance.cameraShake.DoShake(1.2f, 0.4f);
  }

  /// <summary>
  /// Fires three shots with two 0.5 s waits between them, so the burst spans about one second.
  /// </summary>
  private IEnumerator BurstShoot()
  {
    CreateBullet(m_bulletFirePosition.transform.position);
    ShootVisuals();
    yield return new WaitForSeconds(m_delayBetweenBurstBullets);
    CreateBullet(m_bulletFirePosition.transform.position);
    ShootVisuals();
    yield return new WaitForSeconds(m_delayBetweenBurstBullets);
    CreateBullet(m_bulletFirePosition.transform.position);
    ShootVisuals();
  }

  private void CreateBullet(Vector3 pos)
  {
    Bullet bullet = PoolManager.instance.GetObject<Bullet>();
    bullet.Reset();
    bullet.transform.position = pos;
    bullet.gameObject.SetActive(true);
  }

  public void Reset()
  {
    m_hasFired = false;
    m_animator.enabled = false;
    this.enabled = false;
  }

  public void Activate()
  {
    this.enabled = true;
    m_animator.enabled = true;
  }

  public void RecalculateTimeTillActivation()
  {
  }
}
