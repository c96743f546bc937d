/*
 * A saw obstacle that kills the player on contact. While enabled, it follows the global SFX switch
 * by volume, restoring the level saved in Awake. Reset and Activate toggle the component, so it
 * only listens while active. PlayWhenVisible starts the sound once the saw is within the camera's
 * right edge. Apply pushes the player up, then explodes the UI and plays the death sound only if
 * Kill succeeds.
 */
using UnityEngine;
using System.Collections;

public class Saw : MonoBehaviour, ILevelProp
{
    public float bumpForce;
    public Collider2D sawCollider;

    public AudioSource sound;
    [HideInInspector]
    public float soundVolume;

    void OnEnable()
    {
        // Subscribing calls the handler at once, so the volume matches the current switch straight
        // away.
        SoundManager.AddSFXEnabledHandler(OnSFXEnabled);
    }

    void OnDisable()
    {
        SoundManager.RemoveSFXEnabledHandler(OnSFXEnabled);
    }

    void OnSFXEnabled(bool enabled)
    {
        sound.volume = enabled ? soundVolume : 0f;
    }

    public void Awake()
    {
        if (sound != null)
        {
            // Awake runs before OnEnable, so the original volume is saved before a handler call
            // can zero it; with no source it stays 0.
            soundVolume = sound.volume;
        }
    }

    public void Reset()
    {
        sawCollider.enabled = true;
        sound.Stop();
        // Disabling does not stop coroutines, so a pending PlayWhenVisible is stopped by name.
        StopCoroutine("PlayWhenVisible");
        this.enabled = false;
    }

    public void Activate()
    {
        sawCollider.enabled = true;
        StartCoroutine("PlayWhenVisible");
        this.enabled = true;
    }

    private IEnumerator PlayWhenVisible()
    {
        yield return new WaitForSeconds(1.0f);
        while (CameraFollow.instance.camera.ScreenToWorldPoint(new Vector3(CameraFollow.instance.camera.pixelWidth, 0, CameraFollow.instance.camera.nearClipPlane)).x < transform.position.x)
        {
            yield return new WaitForEndOfFrame();
        }
        // There is no mute check here: a disabled SFX switch is handled by the zeroed volume.
        sound.Play();
    }

    public void RecalculateTimeTillActivation()
    {
    }

	public void Apply()
	{
        TiplerController.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bumpForce), ForceMode2D.Impulse);
        if (TiplerController.instance.Kill(KillType.saw))
        {
            StartCoroutine(TiplerUI.instance.Explode());
            if (SoundManager.instance != null)
            {
                SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.SawDeath);
            }            
        }
	}
}
