/*
 * Level obstacle with two animated inserters that fire as the character reaches them, bump it
 * upward and show a pineapple. Activate and RecalculateTimeTillActivation schedule each inserter's
 * trigger from its horizontal distance to the character and the current game speed. ApplyFirst and
 * ApplySecond apply a hit when called. Reset cancels pending triggers and returns both animators
 * to their starting pose. The single pineapple instance is created in Start and reused by every
 * hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtInserter : MonoBehaviour, ILevelProp, IObstacle {

	public Animator inserter1;
	public Animator inserter2;
	public float bumpForce = 0;
	public float _kickBack = 0;

	/// <summary>
	/// Cached by Activate. RecalculateTimeTillActivation and the Apply methods read it, so Activate
	/// must run before them.
	/// </summary>
	TiplerController tipler;
	public GameObject pineapple;
	private GameObject pineappleInstance;
	/// <summary>
	/// These two flags decide whether a hit plays sounds. Both are cleared whenever the triggers
	/// are rescheduled.
	/// </summary>
	private bool firstInserted = false;
	private bool secondInserted = false;

	//IObstacle
	public float kickBack
	{
		get
		{
			return _kickBack;
		}
	}

	void Start()
	{
		pineappleInstance = Instantiate(pineapple);
		pineappleInstance.SetActive (false);
	}

	public void Reset()
	{
		CancelInvoke();

		inserter1.Play("InserterBefore");
		inserter2.Play("InserterBefore");

		inserter1.enabled = false;
		inserter2.enabled = false;

		firstInserted = false;
		secondInserted = false;
	}

	public void Activate()
	{
		CancelInvoke();

		firstInserted = false;
		secondInserted = false;

		inserter1.Play("InserterBefore");
		inserter2.Play("InserterBefore");

		tipler = TiplerController.instance;

		// The point shares the character's y and z, so this is the horizontal gap without its
		// sign.
		float inserter1DistanceToTipler = Vector3.Distance(new Vector3(inserter1.transform.position.x, tipler.transform.position.y, tipler.transform.position.z), tipler.transform.position);
		float inserter2DistanceToTipler = Vector3.Distance(new Vector3(inserter2.transform.position.x, tipler.transform.position.y, tipler.transform.position.z), tipler.transform.position);

		// Seconds until the character arrives. For example, a 10-unit gap at speed 5 with time
		// factor 1 gives 2 s, and the trigger is invoked 0.25 s before that, at 1.75 s.
		float timer1 = inserter1DistanceToTipler / (GameManager.instance.currentSpeed * GameManager.instance.timeFactor);
		float timer2 = inserter2DistanceToTipler / (GameManager.instance.currentSpeed * GameManager.instance.timeFactor);

		Invoke("TriggerInserter1", timer1-0.25f);
		Invoke("TriggerInserter2", timer2-0.25f);

		inserter1.enabled = true;
		inserter2.enabled = true;
	}

	//This method is used to adjust its time of activation according to the speed of the tipler, the method is called when there is a change in teh tiplers velocity.
	public void RecalculateTimeTillActivation()
	{
		CancelInvoke();
		
		firstInserted = false;
		secondInserted = false;
		
		inserter1.Play("InserterBefore");
		inserter2.Play("InserterBefore");
		
		// Signed, so an inserter the character has already passed is not scheduled again.
		float inserter1DistanceToTipler = inserter1.transform.position.x - tipler.transform.position.x;
		float inserter2DistanceToTipler = inserter2.transform.position.x - tipler.transform.position.x;
		
		float timer1 = inserter1DistanceToTipler / (GameManager.instance.currentSpeed * GameManager.instance.timeFactor);
		float timer2 = inserter2DistanceToTipler / (GameManager.instance.currentSpeed * GameManager.instance.timeFactor);

		// A zero or negative time means the inserter is level with or behind the character, so it
		// is not scheduled.
		if (timer1 > 0)
		{
			Invoke("TriggerInserter1", timer1-0.25f);
		}
		if (timer2 > 0)
		{
			Invoke("TriggerInserter2", timer2-0.25f);
		}
	}

	public void Apply()
	{

	}

	public void ApplyFirst() 
	{
		tipler.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bumpForce), ForceMode2D.Impulse);
		TiplerController.instance.KickBack(this);

		firstInserted = true;
		PlaySound();
		StartCoroutine (EmitPinapple ());
	}

	public void ApplySecond() 
	{
		tipler.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, bumpForce), ForceMode2D.Impulse);
		TiplerController.instance.KickBack(this);

		secondInserted = true;
		PlaySound();
		// Restarting the coroutine shows the pineapple again at the second hit and restarts its 3
		// s hide timer.
		StopAllCoroutines ();
		StartCoroutine (EmitPinapple ());
	}

	IEnumerator EmitPinapple()
	{
		yield return new WaitForSeconds (0.8f);

		pineappleInstance.SetActive (true);
		TiplerController tipler = GameManager.instance.tiplerController;
		pineappleInstance.transform.position = tipler.transform.position;
		// Velocity is zeroed so the reused instance does not keep the motion it had last time.
		pineappleInstance.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;	

		yield return new WaitForSeconds (3);

		pineappleInstance.SetActive (false);

		yield return null;
	}

	void PlaySound()
	{
		// Sounds play only when exactly one flag is set. The first hit since scheduling is voiced,
		// and a hit that leaves both flags set is silent.
		if (firstInserted == true && secondInserted == false) {
			if (SoundManager.instance != null) {
				SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.PineappleVoice);
				SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.UpButt);
			}
		}
		if (firstInserted == false && secondInserted == true) {
			if (SoundManager.instance != null) {
				SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.PineappleVoice);
				SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.UpButt);
			}
		}
	}

	void TriggerInserter1()
	{
		// Only starts the animation. The force comes from ApplyFirst or ApplySecond.
		inserter1.SetTrigger("Insert");

		if (SoundManager.instance != null) 
		{
			SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.ButtPipe);
		}
	}

	void TriggerInserter2()
	{
		inserter2.SetTrigger("Insert");

		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play (SoundManager.PoolType.Game, SoundType.ButtPipe);
		}
	}
}
