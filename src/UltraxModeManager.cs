/*
 * Switches the high-contrast Ultrax mode on and off, keeps it in PlayerPrefs, and applies it to
 * the scene. It sets overlay colours on shared materials, the UltraMode background level,
 * registered menu items and the music, and notifies subscribers. Update writes the background
 * level once BackgroundColorManager exists, since writes before that are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class UltraxModeManager : MonoBehaviour
{
	public static UltraxModeManager instance;

	public delegate void OnEnabledHandler(bool enabled);
	private static event OnEnabledHandler OnUltraxModeEnabled = null;

	public static List<GameObject> ultraMenuItems = new List<GameObject>();

	public static void AddUltraxModeEnabledHandler(OnEnabledHandler handler)
	{
		OnUltraxModeEnabled += handler;

		// A new handler is called at once with the current state, so it never waits for a change.
		handler(IsUltraxModeEnabled());
	}

	public static void RemoveUltraxModeEnabledHandler(OnEnabledHandler handler)
	{
		OnUltraxModeEnabled -= handler;
	}

	public List<SpriteRenderer> backgroundSprites;
	public List<SpriteRenderer> gameSprites;
	public SpriteRenderer[] pickupSprites;
	public SpriteRenderer[] particleSprites;
	public SpriteRenderer tiplerSprite;

	public Color backgroundOverlayColor;
	public Color particleColor;
	public Color pickupColor;

	bool ultraxModeEnabled;
	bool updatedInitialBackgroundColor;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Defaults to off when never saved.
		bool ultraxModeEnabledOnStart = PlayerPrefs.GetInt("ultrax", 0) == 1;

		//HACK: Because EnableUltraxMode doesn't update anything if ultraxModeEnabled is already set to the parameter passed to it.
		ultraxModeEnabled = !ultraxModeEnabledOnStart;

		EnableUltraxMode(ultraxModeEnabledOnStart);
	}

	public static bool IsUltraxModeEnabled()
	{
		bool isUltraxModeEnabled = false;
		// Reports off when there is no instance.
		if (instance != null)
		{
			isUltraxModeEnabled = instance.ultraxModeEnabled;
		}

		return isUltraxModeEnabled;
	}

	public void EnableUltraxMode(bool enable)
	{
		if (ultraxModeEnabled == enable)
		{
			return;
		}

		PlayerPrefs.SetInt("ultrax", (enable ? 1 : 0));
		ultraxModeEnabled = enable;

		if (OnUltraxModeEnabled != null)
		{
			OnUltraxModeEnabled(enable);
		}

		//background
		Color clearColor = new Color(0f, 0f, 0f, 0f);

		// White with alpha 1 makes the background overlay fully opaque; the clear colour removes
		// it.
		BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.UltraMode, (enable ? Color.white : clearColor));

		foreach (SpriteRenderer backgroundSprite in backgroundSprites)
		{
			// Writes to sharedMaterial, so every renderer sharing that material changes too.
			SetSpriteMaterialOverlay(backgroundSprite.GetComponent<Renderer>().sharedMaterial, (enable ? Color.white : clearColor));
		}

		foreach (SpriteRenderer gameSprite in gameSprites)
		{
			SetSpriteMaterialOverlay(gameSprite.GetComponent<Renderer>().sharedMaterial, (enable ? Color.black : clearColor));
		}

		foreach (SpriteRenderer particleSprite in particleSprites)
		{
			SetSpriteMaterialOverlay(particleSprite.GetComponent<Renderer>().sharedMaterial, (enable ? particleColor : clearColor));
		}

		foreach (SpriteRenderer pickupSprite in pickupSprites)
		{
			SetSpriteMaterialOverlay(pickupSprite.GetComponent<Renderer>().sharedMaterial, (enable ? pickupColor : clearColor));
		}

		if (tiplerSprite)
		{
			SetSpriteMaterialOverlay(tiplerSprite.GetComponent<Renderer>().sharedMaterial, (enable ? Color.black : clearColor));
		}

		//menus
		foreach (GameObject menuItem in ultraMenuItems)
		{
			menuItem.SetActive(enable);
		}

		//music
		if (SoundManager.instance && SoundManager.instance.musicAudioSource.isPlaying)
		{
			// Restarts the current music type from its current point so the mode's change takes
			// effect.
			SoundManager.PlayMusic(SoundManager.instance.GetCurrentMusicType(), SoundManager.PlaybackPoint.FromCurrent);
		}
	}

	public void ToggleUltraxMode()
	{
		EnableUltraxMode(!ultraxModeEnabled);
	}

	void SetSpriteMaterialOverlay(Material material, Color overlay)
	{
		material.SetColor("_OverlayCol", overlay);
	}

	// Update is called once per frame
	void Update()
	{
		//Must be done in Update() as the BackgroundColorManager.instance will not be initialised/created if the game is restarted while in Ultrax Mode.
		if (!updatedInitialBackgroundColor && BackgroundColorManager.instance)
		{
			Color clearColor = new Color(0f, 0f, 0f, 0f);

			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.UltraMode, (ultraxModeEnabled ? Color.white : clearColor));

			updatedInitialBackgroundColor = true;
		}
	}
}
