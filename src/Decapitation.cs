/*
 * A blade obstacle that kills the player on contact unless an invincible or hyper-boost power-up
 * is active. Activate arms the death collider and starts PlayWhenVisible, which plays the blade's
 * own sound once the obstacle has scrolled into view. Reset stops that sound and any pending wait,
 * and disables the component. Apply picks the death sound from PropType, pushes the player upward,
 * and shows the decapitation effect only when Kill reports success.
 */
using UnityEngine;
using System.Collections;

public class Decapitation : MonoBehaviour, ILevelProp
{
    public enum Type {
        Sword,
        Axe
    };

    public float bumpForce;

    public BoxCollider2D deathCollider;

    public AudioSource sound;

    public Type PropType;
    
    public void Reset()
    {
        deathCollider.enabled = true;
        sound.Stop();
        // Disabling does not stop coroutines, so a pending PlayWhenVisible is stopped by name.
        StopCoroutine("PlayWhenVisible");
        this.enabled = false;
    }

    public void Activate()
    {
        deathCollider.enabled = true;
        StartCoroutine("PlayWhenVisible");
        this.enabled = true;
    }

    public void RecalculateTimeTillActivation()
    {
    }

	public void Apply()
	{
        // Either protective power-up turns the hit into a no-op: no sound, no push and no kill.
        if (GameManager.instance.currentPowerUp != PowerUpType.invincible &&
            GameManager.instance.currentPowerUp != PowerUpType.hyperBoost)
        {
            if (SoundManager.instance != null)
            {
                if (PropType == Type.Sword)
                {
                    SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.SwordDeath);
                }
                else
                {
                    SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.AxeDeath);
                }
            }

            // The upward push is applied before Kill is asked, so it lands even when Kill returns
            // false.
            TiplerController.instance.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bumpForce), ForceMode2D.Impulse);
            if (TiplerController.instance.Kill(KillType.decapitation))
            {
                StartCoroutine(TiplerUI.instance.Decapitate());
            }
        }
	}

    private IEnumerator PlayWhenVisible()
    {
        yield return new WaitForSeconds(1.0f);
        // The bottom-right screen corner is converted to world space and only its x is compared.
        // With the right edge at x 12 and the blade at x 20, the loop waits until the camera has
        // moved 8 units.
        while (CameraFollow.instance.camera.ScreenToWorldPoint(new Vector3(CameraFollow.instance.camera.pixelWidth, 0, CameraFollow.instance.camera.nearClipPlane)).x < transform.position.x)
        {
            yield return new WaitForEndOfFrame();
        }
        if (SoundManager.instance != null && !SoundManager.instance.IsMuted(SoundManager.PoolType.Game))
        {
            sound.Play();
        }
    }

    public void Duck()
    {
    }

    public void Jumped()
    {
    }
}
