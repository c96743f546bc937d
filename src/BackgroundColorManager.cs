/*
 * Computes a sky colour each frame from a looping day-night timer, blends it with per-level
 * colours that other scripts push in through the static SetLevelColour, and writes the result to
 * every registered SkyColors object and to the sky and sea materials. Awake creates the singleton,
 * the level arrays and the registration list, so SetLevelColour and RegisterSkyColors only take
 * effect after it. Reset clears every level except UltraMode, rewinds the day and runs Update at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundColorManager : MonoBehaviour
{
	/// <summary>
	/// Each value indexes levelColours and blendModes; MAX is the array length, not a level.
	/// </summary>
	public enum Level
	{
		TimeOfDay,
		UltraMode,
		SuperMegaHyperBoost_Intro,
		SuperMegaHyperBoost_Main,
		MAX
	};

	/// <summary>
	/// Multiply levels tint skyColor; Overlay levels stack into overlayColor, whose alpha then
	/// fades stars and clouds.
	/// </summary>
	public enum BlendMode
	{
		Multiply,
		Overlay
	};

	Color[] levelColours;
	BlendMode[] blendModes;

	public static BackgroundColorManager instance;

	public List<SkyColors> allSkyColours;

	//Color
	public Color skyColor;
	public Color overlayColor;
	public float starsAlpha;
	public float cloudsAlpha;

	//Timer
	public float timer;
	public float dayDuration = 60f;

	//Sky Colors
	public float minBrightness = 0.5f;
	public float minSaturation = 0f;
	public float maxSaturation = 0.5f;

	//Materials
	public Material skyMaterial;
	public Material seaMaterial;

	//Awake is called before Start
	void Awake()
	{
		instance = this;

		allSkyColours = new List<SkyColors>();

		//create enough space to hold all the different sky colour levels
		blendModes = new BlendMode[(int)BackgroundColorManager.Level.MAX];
		blendModes[(int)BackgroundColorManager.Level.TimeOfDay] = BlendMode.Multiply;
		blendModes[(int)BackgroundColorManager.Level.UltraMode] = BlendMode.Overlay;
		blendModes[(int)BackgroundColorManager.Level.SuperMegaHyperBoost_Intro] = BlendMode.Overlay;
		blendModes[(int)BackgroundColorManager.Level.SuperMegaHyperBoost_Main] = BlendMode.Overlay;

		levelColours = new Color[(int)BackgroundColorManager.Level.MAX];
		for (int i = 0; i < levelColours.Length; i++)
		{
			// A fully transparent colour adds nothing to either blend until a level sets its own
			// colour.
			levelColours[i] = new Color(0f, 0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Does nothing until Awake has set instance.
	/// </summary>
	public static void SetLevelColour(Level level, Color col)
	{
		if (instance)
		{
			instance.levelColours[(int)level] = col;
		}
	}

	// Use this for initialization, called before Update
	void Start()
	{

	}

	public void Reset()
	{
		for (int i = 0; i < levelColours.Length; i++)
		{
			// UltraMode keeps its colour across a reset, because UltraxModeManager writes it only
			// when the mode changes.
			if (i == (int)Level.UltraMode)
			{
				continue;
			}
			levelColours[i] = new Color(0f, 0f, 0f, 0f);
		}

		timer = 0f;

		// Runs Update straight away so the materials show the reset colours this frame.
		Update();
	}

	// Update is called once per frame
	void Update()
	{
		if (GameManager.instance == null)
		{
			return;
		}

		// The timer stops while paused and is held at zero while in the menu.
		if (GameManager.instance.gameState != GameState.paused)
		{
			timer += Time.deltaTime;
		}

		if (GameManager.instance.gameState == GameState.inMenu)
		{
			timer = 0;
		}

		//set background override colour
		if (UltraxModeManager.instance)
		{
			overlayColor = UltraxModeManager.instance.backgroundOverlayColor;
		}

		//Time of Day
		float t = timer / dayDuration;
		if (timer > dayDuration)
		{
			timer = 0;
		}

		// cosT goes 1 to 0 to 1 over one day: at timer 15 of 60, t is 0.25 and cosT is 0.5, giving
		// saturation 0.25 and lightness 0.75.
		float cosT = (1.0f + Mathf.Cos(t * Mathf.PI * 2f)) * 0.5f;

		float saturation = minSaturation + (maxSaturation - minSaturation) * cosT;
		ColorHSL skyColorHSL = new ColorHSL(t, saturation, minBrightness + cosT * (1.0f - minBrightness), 1f);
		SetLevelColour(Level.TimeOfDay, skyColorHSL);

		// Stars show as the sky darkens: lightness 0.75 gives stars 0.25 and clouds 0.75.
		starsAlpha = 1f - skyColorHSL.l;
		cloudsAlpha = 1f - starsAlpha;

		//blend the results
		overlayColor = new Color(0f, 0f, 0f, 0f);
		skyColor = Color.white;

		// Overlay alphas add up, clamped to 1, and each colour is lerped in by its own alpha, so a
		// white UltraMode colour with alpha 1 replaces the overlay fully and cuts stars and clouds
		// to zero.
		for (int i = 0; i < levelColours.Length; i++)
		{
			if (blendModes[i] == BlendMode.Multiply)
			{
				skyColor *= levelColours[i];
			}
			else if (blendModes[i] == BlendMode.Overlay)
			{
				//Overlaid colors are blended by taking the sum of their alphas
				float alpha = Mathf.Clamp01(overlayColor.a + levelColours[i].a);

				//Colors are added using Lerp
				overlayColor = Color.Lerp(overlayColor, levelColours[i], levelColours[i].a);
				overlayColor.a = alpha;
			}
		}

		//overlay on top of the time of day sky color
		cloudsAlpha *= (1f - overlayColor.a);
		starsAlpha *= (1f - overlayColor.a);

		//update scripts
		for (int i = 0; i < allSkyColours.Count; i++)
		{
			// Every registered SkyColors object gets the same four values each frame.
			var skyColors = allSkyColours[i];

			skyColors.overlayColor = overlayColor;
			skyColors.skyColor = skyColor;
			skyColors.starsAlpha = starsAlpha;
			skyColors.cloudsAlpha = cloudsAlpha;
		}

		//update sky shader
		skyMaterial.SetColor("_Tint", skyColor);
		skyMaterial.SetColor("_OverlayCol", overlayColor);
		skyMaterial.SetFloat("_StarsAlpha", starsAlpha);

		seaMaterial.SetColor("_Tint", skyColor);
		seaMaterial.SetColor("_OverlayCol", overlayColor);
	}

	public void RegisterSkyColors(SkyColors skyColours)
	{
		allSkyColours.Add(skyColours);
	}
}
