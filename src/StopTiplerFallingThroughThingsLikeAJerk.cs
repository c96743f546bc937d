/*
 * Keeps a moving character from passing through colliders on the masked layers during play. Each
 * physics step it casts a ray from the body's previous position along its velocity. On a hit, it
 * looks straight down from above and places the body just on top of the ground it finds there.
 */
using UnityEngine;

public class StopTiplerFallingThroughThingsLikeAJerk : MonoBehaviour
{
	public CircleCollider2D collider;
	public Rigidbody2D rigidbody;
	public LayerMask mask;

	// Use this for initialization
	void Start () 
	{
		if (collider == null) 
		{
			collider = this.GetComponent<CircleCollider2D>();
		}
	}

	void FixedUpdate()
	{
		// A missing or destroyed Unity object converts to false, so these checks also catch
		// destroyed references.
		if (collider == false) 
		{
			return;
		}
		
		if (GameManager.instance == false || GameManager.instance.gameState != GameState.inGame) 
		{
			return;
		}
		
		if (TiplerController.instance.IsAlive () == false) 
		{
			return;
		}
		
		float speed = rigidbody.velocity.magnitude;
		if (speed < 1) 
		{
			return;
		}

		if (rigidbody.velocity.x != GameManager.instance.currentSpeed) 
		{
			// In FixedUpdate, Time.deltaTime is the fixed step, so the lift is 0.02 units at 50
			// steps per second.
			rigidbody.position += Vector2.up * Time.deltaTime;
		}
		
		//Move a little bit back along velocity vector
		Vector2 velocity = rigidbody.velocity;
		if(velocity.y > 0)
		{
			return;
		}
		
		Vector2 lastPosition = rigidbody.position - (velocity * Time.deltaTime);
		
		// The ray covers one step of travel plus the radius. For example, speed 10, a step of 0.02
		// and radius 0.5 give a length of 0.7.
		float rayLength = collider.radius + (speed * Time.deltaTime);
		bool didHit = false;
		
		RaycastHit2D hit = Physics2D.Raycast(lastPosition, velocity.normalized, rayLength, mask);
		if (hit.collider) {
			
			didHit = true;
		}

		if (didHit) 
		{
			//Raytrace downwards from 5 metres above position
			lastPosition = rigidbody.position;
			lastPosition.y += 5;

			// A 10-unit ray cast down from 5 above finds ground up to 5 below the body. The centre
			// is then set radius times 1.001 above the hit point, which gives 2.5005 for a hit at
			// y 2 with radius 0.5.
			hit = Physics2D.Raycast (lastPosition, -Vector2.up, 10, mask);
			// With no ground below, the body is left where it is.
			if (hit.collider)
			{
				Vector2 newPosition = hit.point;
				newPosition.y += collider.radius * 1.001f;

				rigidbody.position = newPosition;

				DebugOnly.Log ("SAVED TIPLER " + rigidbody.position + " -> " + newPosition);
			}
		}
	}
}
