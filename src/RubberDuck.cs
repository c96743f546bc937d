/*
 * A duck prop that pops. Reset hides the head and shows the body only when the duck is in use.
 * Explode emits particles, hides the body, plays a pop sound, marks the duck unused and launches
 * the head as a separate physics body.
 */
using UnityEngine;

public class RubberDuck : MonoBehaviour {
    public ParticleSystem explosionParticles;
    public Transform head;
    public Transform body;
    public AudioClip popSound;
    public bool inUse;

	// Use this for initialization
	void Start () {
        // The head is moved under the player's parent so it flies free of the duck once launched.
        head.parent = TiplerController.instance.transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Reset(bool inUse)
    {
        head.gameObject.SetActive(false);
        body.gameObject.SetActive(inUse);
        this.inUse = inUse;
    }

    public void Explode()
    {
        explosionParticles.Emit(50);
        head.gameObject.SetActive(true);
        Vector3 newPosition = transform.position;
        newPosition.x += 2;
        newPosition.y += 1;
        head.position = newPosition;
        // The head keeps 90% of the player's horizontal speed with a fixed upward 25: a player
        // moving at (10, -3) gives the head (9, 25).
        Vector3 newVelocity = TiplerController.instance.GetComponent<Rigidbody2D>().velocity;
        newVelocity.x *= 0.9f;
        newVelocity.y = 25;
        head.GetComponent<Rigidbody2D>().velocity = newVelocity;
        head.GetComponent<Rigidbody2D>().angularVelocity = 100;
        body.gameObject.SetActive(false);
        SoundManager.PlaySFX(popSound, SFX.InGame);
        inUse = false;
    }

    public bool isInUse()
    {
        return inUse;
    }
}
