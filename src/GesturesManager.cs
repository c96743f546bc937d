/*
 * Turns the "Jump" and "Duck" buttons and touches into two virtual buttons, edge-detects them
 * against the previous frame, and drives the player's jump and push-down flags through the Down
 * and Up handlers. isButtonDown holds last frame's state for that edge check. Inversion comes from
 * ViewGameScreen.OnControlsChange and swaps the touch sides.
 */
using UnityEngine;

public class GesturesManager : MonoBehaviour
{
	public static GesturesManager instance;

	public TiplerController tipler;

	public bool isDebug;

	public bool isInverted;

	/// <summary>
	/// Index 1 is button A (jump), index 0 is button B (duck).
	/// </summary>
	public bool[] isButtonDown = new bool[2];

	public void SetEnabled(bool enable)
	{
		if (enabled != enable)
		{
			// When disabled, the Update below reads both buttons as up, so any held button fires
			// its Up handler and releases the player.
			enabled = enable;

			//HACK: Update() won't be called before the OnDisable()
			Update();
		}
	}

	void Awake()
	{
		instance = this;

		for (int i = 0; i < isButtonDown.Length; i++)
		{
			isButtonDown[i] = false;
		}
	}

	void OnEnable()
	{
		ViewGameScreen.OnControlsChange += OnControlsChange;

		if (ViewGameScreen.instance != null)
		{
			ViewGameScreen.instance.RefreshControlsInverted();
		}
	}

	void OnDisable()
	{
		ViewGameScreen.OnControlsChange -= OnControlsChange;
	}

	void Update()
	{
		if (tipler == null)
		{
			tipler = TiplerController.instance;
		}

		if (tipler == null)
		{
			return;
		}

		int BUTTON_A = 1;
		int BUTTON_B = 0;

		bool isButtonADown = false;
		bool isButtonBDown = false;

		if (enabled)
		{
			isButtonADown = Input.GetButton("Jump");
			isButtonBDown = Input.GetButton("Duck");

			//touch input
			for (int i = 0; i < InputHelper.touchCount; i++)
			{
				TouchPhase phase = InputHelper.GetTouchPhase(i);
				if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended)
				{
					continue;
				}

				Vector2 touchPos = InputHelper.GetTouchPosition(i);

				int buttonIndex = -1;
				// Touches are read in viewport space: below 0.6 height, left of 0.4 is duck and
				// right of 0.6 is jump; the middle band and the upper area are ignored.
				touchPos = Camera.main.ScreenToViewportPoint(touchPos);

				if (touchPos.y < 0.6f)
				{
					if (touchPos.x < 0.4f)
					{
						buttonIndex = 0;
					}
					else if (touchPos.x > 0.6f)
					{
						buttonIndex = 1;
					}
				}

				if (buttonIndex < 0)
				{
					//not in any button areas
					continue;
				}

				//invert
				if (isInverted)
				{
					// Swaps 0 and 1, so inverted controls put jump on the left.
					buttonIndex = 1 - buttonIndex;
				}

				if (buttonIndex == 0)
				{
					isButtonBDown = true;
				}
				else if (buttonIndex == 1)
				{
					isButtonADown = true;
				}
			}
		}

		//button A
		if (isButtonADown)
		{
			// Down fires only on the first frame held; Up fires once on the first frame released.
			if (!isButtonDown[BUTTON_A])
			{
				ButtonADown();
			}

			ButtonA();
		}
		else if (isButtonDown[BUTTON_A])
		{
			ButtonAUp();
		}

		isButtonDown[BUTTON_A] = isButtonADown;

		//button B
		if (isButtonBDown)
		{
			if (!isButtonDown[BUTTON_B])
			{
				ButtonBDown();
			}

			ButtonB();
		}
		else if (isButtonDown[BUTTON_B])
		{
			ButtonBUp();
		}

		isButtonDown[BUTTON_B] = isButtonBDown;
	}

	public void FinishActiveGestures()
	{
	}

	void OnControlsChange(bool inverted)
	{
		isInverted = inverted;
	}

	public bool GesturesValid()
	{
		// With no GameManager, gestures still pass; otherwise they pass only in game.
		if (GameManager.instance != null && GameManager.instance.gameState != GameState.inGame)
		{
			return false;
		}

		if (tipler == null)
		{
			return false;
		}

		return true;
	}

	public void ButtonADown()
	{
		if (!GesturesValid())
		{
			return;
		}

		tipler.Jump();

		// Holding A keeps the jump extended until ButtonAUp clears it.
		tipler.doesExtendJump = true;
	}

	public void ButtonA()
	{

	}

	public void ButtonAUp()
	{
		if (!GesturesValid())
		{
			return;
		}

		tipler.doesExtendJump = false;
	}

	public void ButtonBDown()
	{
		if (!GesturesValid())
		{
			return;
		}

		tipler.isPushingDown = true;
	}

	public void ButtonB()
	{

	}

	public void ButtonBUp()
	{
		if (!GesturesValid())
		{
			return;
		}

		tipler.isPushingDown = false;
	}
}
