/*
 * A wooden pipe the player can smash through. Collisions reach it from child colliders through
 * OnCollisionEnter2DBroadcast. A hit from the Player-tagged object on an unsmashed pipe breaks it
 * only while the player is falling and pushing down. Breaking turns off every child collider,
 * swaps to the smashed sprite, shows the planks with their particles, plays sounds, shakes the
 * camera and records combo and stat progress. Reset puts all of it back.
 */
using UnityEngine;

public class WoodenPipe : MonoBehaviour, IBroadcastCollisionListener, ILevelProp
{
    public GameObject smashedPlanks;
    public SpriteRenderer spriteRenderer;
    public Sprite unsmashedSprite;
    public Sprite smashedSprite;
    /// <summary>
    /// Set on breaking and cleared only by Reset, so a pipe breaks at most once between resets.
    /// </summary>
    public bool isSmashed;
    public AudioClip[] smashedSounds;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Reset()
    {
        isSmashed = false;
        // Disabled child components are still returned, so this turns back on the colliders the
        // smash switched off.
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D collider in colliders)
        {
            collider.enabled = true;
        }
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = unsmashedSprite;
        }
        if (smashedPlanks != null)
        {
            Transform[] plankPieces = smashedPlanks.GetComponentsInChildren<Transform>();
            foreach (Transform plankPiece in plankPieces)
            {
                // Every transform found, the planks root included, goes back to local (5, 0, 0) at
                // rest, so the next smash starts from the same layout.
                plankPiece.localPosition = new Vector3(5, 0, 0);
                Rigidbody2D body = plankPiece.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    body.velocity = Vector2.zero;
                }
                
            }
            smashedPlanks.SetActive(false);
            ParticleSystem[] particleSystems = smashedPlanks.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Stop();
            }
        }
    }

    public void RecalculateTimeTillActivation()
    {
    }

    public void Activate()
    {
    }

    private void CheckForBreak(Vector2 velocity)
    {
        TiplerController tipler = TiplerController.instance;
        if(tipler.isFalling && tipler.isPushingDown)
        {
            Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
            foreach(Collider2D collider in colliders)
            {
                // With the colliders off, the player passes through the pipe.
                collider.enabled = false;
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = smashedSprite;
            }
            if (smashedPlanks != null)
            {
                smashedPlanks.SetActive(true);
            }
            // Collected after the planks are activated, so particle systems under them are found
            // and played.
            ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
            }
            if (SoundManager.instance != null)
            {
                // Two sounds play: the pooled smash sound, skipped if the Game pool is muted, and
                // a random one-shot from smashedSounds.
                SoundManager.instance.Play(SoundManager.PoolType.Game, SoundType.WoodenPipeSmash);
            }
            ComboTracker.instance.OnPipeDestroyed();
            isSmashed = true;
            SoundManager.PlayRandomSFX(smashedSounds, SFX.InGame);
            GameManager.instance.cameraShake.DoShake(1.8f, 0.4f);
            StatsManager.UpdateStat("SmashWoodenPipe", 1f);
        }
    }

    public void OnCollisionEnter2DBroadcast(Collision2D collision, Transform from)
    {
        if(collision.gameObject.tag == "Player" && !isSmashed)
        {
            CheckForBreak(collision.relativeVelocity);
        }
    }
}
