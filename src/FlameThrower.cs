/*
 * A flame hazard that burns the player's head and knocks them back instead of killing them.
 * Activate switches on every listed animator and starts PlayWhenVisible. That coroutine waits a
 * second, then waits until the obstacle's x is inside the camera's right edge, then plays its
 * sound unless the Game pool is muted. Reset undoes both, and Apply hands this obstacle to
 * KickBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlameThrower : MonoBehaviour, ILevelProp, IObstacle
{
	public List<Animator> animators;
	public AudioSource sound;
    public float _kickBack;

    /// <summary>
    /// Read-only view of the inspector value _kickBack, reachable through the obstacle interface.
    /// </summary>
    public float kickBack
    {
        get { return _kickBack; }
    }

    public void Activate()
    {
        foreach(Animator anim in animators)
        {
            anim.enabled = true;
        }
        StartCoroutine("PlayWhenVisible");
    }

    /// <summary>
    /// Reset stops the sound and a pending PlayWhenVisible; the next Activate starts them again.
    /// </summary>
    public void Reset()
    {
        foreach(Animator anim in animators)
        {
            anim.enabled = false;
        }
        StopCoroutine("PlayWhenVisible");
        sound.Stop();
    }

    public void RecalculateTimeTillActivation()
    {
    }

    public void Apply()
    {
        TiplerUI.instance.BurnHead();
        TiplerController.instance.KickBack(this);
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.FlameHead);
        }
    }

    private IEnumerator PlayWhenVisible()
    {
        yield return new WaitForSeconds(1.0f);
        while (CameraFollow.instance.camera.ScreenToWorldPoint(new Vector3(CameraFollow.instance.camera.pixelWidth, 0, CameraFollow.instance.camera.nearClipPlane)).x < transform.position.x)
        {
            yield return new WaitForEndOfFrame();
        }
        if (SoundManager.instance != null && !SoundManager.instance.IsMuted(SoundManager.PoolType.Game))
        {
            sound.Play();
        }
    }
}
