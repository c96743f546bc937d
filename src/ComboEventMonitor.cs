/*
 * Relays physics triggers and game events to combo listeners such as ComboTracker. Start
 * subscribes to the player controller's kill event and the game manager's money-collected event,
 * and re-raises each as its own event; OnDestroy detaches both. When the player leaves a tagged
 * zone while alive, the monitor raises a near-death or happy-ending event. The butt-bank and
 * pipe-destroyed events fire only when other code calls the matching public methods.
 */
using UnityEngine;

public class ComboEventMonitor : MonoBehaviour
{
	public delegate void OnScoreIncreasedHandler(int scoreDelta);
	public event OnScoreIncreasedHandler onScoreIncreased;

	public delegate void OnNearDeathHandler();
	public event OnNearDeathHandler onNearDeath;

	public delegate void OnHappyEndingHandler();
	/// <summary>
	/// Unlike the other events this one is static, so handlers attach to the class and hear it from
	/// whichever monitor raises it.
	/// </summary>
	public static event OnHappyEndingHandler onHappyEnding;

	public delegate void OnButtBankHandler();
	public event OnButtBankHandler onButtBank;

	public delegate void OnPipeDestroyedHandler();
	public event OnPipeDestroyedHandler onPipeDestroyed;

	public delegate void OnKilledHandler();
	public event OnKilledHandler onKilled;

	private TiplerController tipler;

	public static ComboEventMonitor instance;

	private void Start()
	{
		// Whichever monitor runs Start last becomes the shared instance.
		instance = this;
		this.tipler = GameManager.instance.tiplerController;
		if (this.tipler != null)
		{
			this.tipler.onKilled += new TiplerController.OnKilledHandler(this.OnKilled);
		}
		if (GameManager.instance != null)
		{
			GameManager.instance.onDollaCollected += new GameManager.OnDollaCollectedHandler(this.OnDollaCollected);
		}
	}

	private void OnDestroy()
	{
		if (this.tipler != null)
		{
			this.tipler.onKilled -= new TiplerController.OnKilledHandler(this.OnKilled);
		}
		if (GameManager.instance != null)
		{
			GameManager.instance.onDollaCollected -= new GameManager.OnDollaCollectedHandler(this.OnDollaCollected);
		}
	}

	private void Update()
	{
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Nothing is raised when no player was found or the player is already dead.
		if (this.tipler == null || !this.tipler.IsAlive())
		{
			return;
		}
		if (other.CompareTag("NearDeath_Ducked") || other.CompareTag("NearDeath_Jumped"))
		{
			if (this.onNearDeath != null)
			{
				this.onNearDeath();
			}
			// Both near-death tags raise the same event, but only the ducked variant also adds 1
			// to the DuckDeathPipe stat.
			if (other.CompareTag("NearDeath_Ducked"))
			{
				StatsManager.UpdateStat("DuckDeathPipe", 1f);
			}
		}
		else if (other.CompareTag("HappyEnding"))
		{
			this.OnHappyEnding();
		}
	}

	private void OnKilled()
	{
		if (this.onKilled != null)
		{
			this.onKilled();
		}
	}

	private void OnDollaCollected(int amount)
	{
		if (this.onScoreIncreased != null)
		{
			this.onScoreIncreased(amount);
		}
	}

	public void OnHappyEnding()
	{
		if (ComboEventMonitor.onHappyEnding != null)
		{
			ComboEventMonitor.onHappyEnding();
		}
	}

	public void OnButtBank()
	{
		if (this.onButtBank != null)
		{
			this.onButtBank();
		}
	}

	public void OnPipeDestroyed()
	{
		if (this.onPipeDestroyed != null)
		{
			this.onPipeDestroyed();
		}
	}
}
