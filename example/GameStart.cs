/*
 * Builds the whole game in code, wired as a scene would wire it. Build resets the game's static
 * fields, makes the pineapple prefab and hands it to LevelScenes, then builds the inactive
 * MainScene and Game roots and activates them. The builders pass objects along through return
 * values and a few static fields: Tipler stores its sprites for Costumes, MainScene and Pinball
 * store the menu node and machine Animator for GameManager, and EditorTools stores the polygon
 * tool so Build can fill its nodes after Awake. Because of these fields the order inside Build
 * matters. The one-letter helpers make child nodes and components, and every sound and sprite is a
 * named blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

// What the engine would load: the prefabs, the level scenes, the "MainScene" root (menu, views, pinball
// toy, prize wheel) and the "Game" root (managers, cameras, HUD), wired as the scene would wire them,
// built inactive and then activated. Art and sound are blank placeholders.
public static class GameStart
{
	/// <summary>
	/// Set by Pinball and handed to GameManager as pinballMachine, so it is null until MainScene
	/// has run.
	/// </summary>
	static Animator pinballAnimator;
	/// <summary>
	/// The MenuScene node made in MainScene, handed to GameManager as mainMenuScene; the pinball
	/// machine and its player sit under it.
	/// </summary>
	static GameObject menuScene;
	/// <summary>
	/// The player's body sprite then head sprite, set in Tipler. Costumes reuses this same array as
	/// every costume's base sprites and as the plain costume's own sprites.
	/// </summary>
	static Sprite[] tiplerSprites;
	/// <summary>
	/// Set in EditorTools, so that Build can add the polygon once the tool is active.
	/// </summary>
	static DistributeOnPolygon polygonTool;

	/// <summary>
	/// Each call builds a fresh set of objects after the statics have been restored.
	/// </summary>
	public static void Build()
	{
		// Runs before any builder, so values left in statics by an earlier session are reset
		// before the new objects are wired.
		FreshStatics();
		// A standalone pineapple prefab, which LevelScenes keeps for ButtInserter sections; the
		// player gets its own child copy in Tipler.
		GameObject pineapple = Pineapple(EngineHost.CreatePrefab("Pineapple"));
		// Must come before Game, which reads LevelScenes.Names and the shared pipe and coin
		// materials that Register creates.
		LevelScenes.Register(pineapple);
		// MainScene fills menuScene and pinballAnimator, and Game passes both to GameManager.
		GameObject main = MainScene();
		// Tipler is built as the argument, so tiplerSprites is already set when Game's Costumes
		// step reads it.
		GameObject game = Game(Tipler());
		// MainScene first: the wheel sets its instance in Start, which GameManager.Start reads.
		main.SetActive(true);
		game.SetActive(true);
		// Awake clears the polygon's nodes; in the editor the designer's handles fill them.
		polygonTool.polygonNodes.AddRange(new[] { new Vector3(0, 0), new Vector3(8, 0), new Vector3(0, 8) });
	}

	// A new play session starts with the game's statics as loaded (Unity reloads the domain).
	static Dictionary<FieldInfo, object> statics;

	/// <summary>
	/// On the first call, records the value of every static field in GameManager's assembly that is
	/// neither const nor readonly, recording null where the field holds a UnityEngine.Object. Every
	/// call writes those recorded values back, then empties any list or dictionary a static field
	/// holds, readonly fields included. The recorded value of a collection field is the same
	/// instance, so such a field gets that instance back, emptied.
	/// </summary>
	static void FreshStatics()
	{
		// A null dictionary marks the first call of the process, and the values seen then are the
		// ones every later session restores.
		bool first = statics == null;
		if (first) statics = new Dictionary<FieldInfo, object>();
		foreach (Type t in typeof(GameManager).Assembly.GetTypes())
		{
			// Static fields of an open generic type have no storage that can be read, so such
			// types are skipped.
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Constants can't be set, so they are skipped entirely.
				if (f.IsLiteral) continue;
				// Readonly fields are never reassigned here; they only get the collection emptying
				// below.
				if (!f.IsInitOnly)
				{
					// A field holding an engine object is recorded as null, so each session starts
					// with it null rather than pointing at an object from an earlier build.
					if (first) statics[f] = f.GetValue(null) is UnityEngine.Object ? null : f.GetValue(null);
					f.SetValue(null, statics[f]);
				}
				// Read after the restore, so the collection that gets emptied is the one the field
				// now holds.
				object v = f.GetValue(null);
				(v as IList)?.Clear();
				(v as IDictionary)?.Clear();
			}
		}
	}

	// ---- small builders ----

	static GameObject N(string name, GameObject parent, float x = 0, float y = 0) => global::Build.Node(name, parent, x, y);

	/// <summary>
	/// Adds a component to an existing node; C makes the node first and then calls this.
	/// </summary>
	static T A<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static T C<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component => A<T>(N(name, parent, x, y));

	/// <summary>
	/// Each sprite renderer gets a blank sprite carrying the node's name, for example TiplerHead.
	/// </summary>
	static SpriteRenderer S(string name, GameObject parent, float x = 0, float y = 0)
	{
		SpriteRenderer r = C<SpriteRenderer>(name, parent, x, y);
		r.sprite = new Sprite(name);
		return r;
	}

	static UILabel L(string name, GameObject parent, string text = "")
	{
		UILabel l = C<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	/// <summary>
	/// Deactivates the object and returns it, so a node can be built, switched off and assigned in
	/// one expression.
	/// </summary>
	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);

	static Collider Col(GameObject go) => A<Collider>(go);

	/// <summary>
	/// A progress bar with a UI2DSprite child named Foreground as its foreground widget.
	/// </summary>
	static UIProgressBar Bar(string name, GameObject parent)
	{
		UIProgressBar bar = C<UIProgressBar>(name, parent);
		bar.foregroundWidget = C<UI2DSprite>("Foreground", bar.gameObject);
		return bar;
	}

	// ---- prefabs ----

	static GameObject Tipler()
	{
		// The player prefab. The root is tagged and layered Player and gets a body collider child,
		// a head trigger, effects and a rubber duck, plus the controller, combo, pain, costume and
		// fall-guard components wired to them.
		GameObject t = EngineHost.CreatePrefab("Tipler");
		t.tag = "Player";
		t.layer = LayerMask.NameToLayer("Player");
		// The body collider sits on its own child, carrying the root's tag and layer so it passes
		// the same Player checks.
		GameObject colObj = N("collider", t);
		colObj.tag = "Player";
		colObj.layer = t.layer;
		CircleCollider2D circle = A<CircleCollider2D>(colObj);
		circle.radius = 0.5f;
		SpriteRenderer body = S("TiplerBody", t), head = S("TiplerHead", t, 0, 0.8f);
		// The head's trigger, off while ducked; untagged, and apart from "collider" that the combo monitor sits on.
		BoxCollider2D headCol = C<BoxCollider2D>("head", t, 0, 0.9f);
		headCol.size = new Vector2(0.8f, 0.8f);
		headCol.isTrigger = true;
		// Body then head, the same order as the renderer lists given to CostumeWearer and
		// SpriteKeys below.
		tiplerSprites = new[] { body.sprite, head.sprite };
		ParticleSystem spray = C<ParticleSystem>("WaterSpray", t, -0.5f, -0.5f);
		ParticleSystem splash = C<ParticleSystem>("Splash", t);
		A<Renderer>(splash.gameObject);
		A<ParticleSystemSortLayer>(splash.gameObject).sortLayer = "Foreground";
		// The splash particle sprite is a 64-square region taken from a 512-square texture.
		A<ParticleSprites>(splash.gameObject).sprite = new Sprite("SplashParticle", new Texture2D(512, 512), new Rect(128, 64, 64, 64));
		ParticleSystem blood = C<ParticleSystem>("Blood", t);
		// The player's own pineapple is built inactive and given to TiplerUI.
		GameObject pineapple = Off(Pineapple(N("Pineapple", t)));

		GameObject duckObj = N("RubberDuck", t, 0, -0.4f);
		Transform duckBody = S("DuckBody", duckObj).transform;
		// The duck head starts inactive with its own Rigidbody2D, and RubberDuck reaches it
		// through duck.head.
		GameObject duckHead = Off(S("DuckHead", duckObj).gameObject);
		A<Rigidbody2D>(duckHead);
		RubberDuck duck = A<RubberDuck>(duckObj);
		duck.body = duckBody;
		duck.head = duckHead.transform;
		duck.explosionParticles = C<ParticleSystem>("DuckExplosion", duckObj);
		duck.popSound = Clip("DuckPop");

		// gravityScale 4 multiplies the project's gravity fourfold for the player.
		Rigidbody2D rb = A<Rigidbody2D>(t);
		rb.gravityScale = 4f;
		Animator animator = A<Animator>(t);
		TiplerController tc = A<TiplerController>(t);
		tc.col = circle;
		tc.headCollider = headCol;
		tc.pushDownSpeed = 45f; // a drop hard enough to bank on a ButtBankLever (40)
		tc.waterSpray = spray.gameObject;
		tc.rubberDuck = duck;
		TiplerUI ui = A<TiplerUI>(t);
		ui.animator = animator;
		ui.body = body.gameObject;
		ui.head = head.gameObject;
		ui.pineapple = pineapple;
		ui.splash = splash;
		ui.blood = blood;
		ComboEventMonitor monitor = A<ComboEventMonitor>(colObj); // hears only the body collider's trigger exits
		ComboTracker tracker = A<ComboTracker>(t);
		tracker.comboEventMonitor = monitor;
		PainTracker pain = A<PainTracker>(t);
		pain.comboTracker = tracker;
		pain.painMonitor = monitor;
		pain.painIncreasedSound = Clip("PainIncreased");
		PainUI painUI = A<PainUI>(t);
		painUI.painTracker = pain;
		painUI.maxPainAudioClip = Clip("MaxPain");
		A<CostumeWearer>(t).sprites = new List<SpriteRenderer> { body, head };
		SpriteKeys keys = A<SpriteKeys>(t);
		keys.renderers = new[] { body, head };
		keys.sprites = tiplerSprites;
		StopTiplerFallingThroughThingsLikeAJerk stop = A<StopTiplerFallingThroughThingsLikeAJerk>(t);
		stop.collider = circle;
		stop.rigidbody = rb;
		// A bitmask with only the Pipe layer's bit set; if that layer were 8, the mask would be
		// 256. LevelScenes puts pipes, wooden shelves and bank levers on that layer.
		stop.mask = 1 << LayerMask.NameToLayer("Pipe");
		return t;
	}

	// The pineapple the player wears in its cutscene, and the prefab ButtInserter throws.
	static GameObject Pineapple(GameObject p)
	{
		A<SpriteRenderer>(p).sprite = new Sprite("Pineapple");
		A<Rigidbody2D>(p);
		return p;
	}

	/// <summary>
	/// The misfortune token prefab: a sprite, a trigger child with DollaCollider, a trail, a label
	/// and an Animator, all handed to MisfortuneToken. GameManager gets its transform as
	/// misfortuneTokenPrefab.
	/// </summary>
	static GameObject Token()
	{
		GameObject t = EngineHost.CreatePrefab("MisfortuneToken");
		GameObject visual = S("TokenSprite", t).gameObject;
		GameObject trigger = N("DollaCollider", t);
		A<CircleCollider2D>(trigger).isTrigger = true;
		A<DollaCollider>(trigger);
		TrailRenderer trail = C<TrailRenderer>("Trail", t);
		UILabel label = L("TokenLabel", t);
		Animator animator = A<Animator>(t);
		MisfortuneToken token = A<MisfortuneToken>(t);
		token.type = CollectableType.misfortuneToken;
		token.animator = animator;
		token.visual = visual;
		token.trailRenderer = trail;
		token.label = label;
		token.collectionSound = Clip("TokenCollected");
		token.speed = 8f;
		return t;
	}

	/// <summary>
	/// The prefab TutorialManager gets as labelPrefab: a UILabel with an arrow sprite 40 units
	/// below it.
	/// </summary>
	static GameObject TutorialLabelAsset()
	{
		GameObject l = EngineHost.CreatePrefab("TutorialLabel");
		GameObject arrow = C<UISprite>("Arrow", l, 0, -40).gameObject;
		A<UILabel>(l);
		A<TutorialLabel>(l).arrow = arrow;
		return l;
	}

	/// <summary>
	/// The piece BackgroundGenerator is given: hills sorted into the Background layer and clouds
	/// above them, both 20 along x.
	/// </summary>
	static GameObject BackgroundPiece()
	{
		GameObject p = EngineHost.CreatePrefab("BackgroundPiece");
		A<RendererSortLayer>(S("Hills", p, 20, 0).gameObject).sortLayer = "Background";
		S("Clouds", p, 20, 8);
		return p;
	}

	// ---- MainScene: the menu, the views, the pinball toy and the prize wheel ----

	static GameObject MainScene()
	{
		// global:: is required because Build inside this class names the method GameStart.Build,
		// not the Build class.
		GameObject root = global::Build.Root("MainScene");
		ViewController vc = A<ViewController>(root);
		GameObject gui = N("GuiRoot", root);
		Camera guiCamera = C<Camera>("GuiCamera", gui);
		guiCamera.orthographicSize = 5f;
		// The GUI camera serves both as the ViewController's camera and as its camera root
		// transform.
		vc.guiCameraRoot = guiCamera.transform;
		vc.guiCamera = guiCamera;

		ViewLoading loading = C<ViewLoading>("ViewLoading", gui, 0, -30);
		L("LoadingLabel", loading.gameObject, "LOADING");
		vc.viewLoading = loading;
		// Menu also builds the shop view under the menu node and hands its UIShop to the menu.
		vc.viewMenu = Menu(gui, vc);
		vc.viewGameScreen = GameScreen(gui);
		Wheel(gui, guiCamera);

		UISuperTiplerTap tap = C<UISuperTiplerTap>("UISuperTiplerTap", gui);
		// The tap prompt's root starts inactive, and its background and hand are children of it,
		// so all three show or hide together.
		tap.root = Off(N("Root", tap.gameObject));
		tap.background = C<UISprite>("Background", tap.root);
		tap.hand = C<UISprite>("Hand", tap.root);
		UIReward reward = C<UIReward>("UIReward", gui);
		reward.rewardLabel = L("RewardLabel", reward.gameObject);

		menuScene = N("MenuScene", root);
		Pinball(menuScene, guiCamera);
		return root;
	}

	/// <summary>
	/// The menu view, with the shop view under it. Each animated part is placed where its motion
	/// starts: the expanded menu at its closed position (-400, 0), the tooltips and MibeNex at
	/// their start positions, and the credits at their closed position.
	/// </summary>
	static ViewMenu Menu(GameObject gui, ViewController vc)
	{
		GameObject m = N("ViewMenu", gui);
		ViewMenu menu = A<ViewMenu>(m);
		menu.viewController = vc;
		menu.menuAudioListener = C<AudioListener>("MenuAudioListener", m);
		GameObject tapToStart = L("TapToStart", m, "PULL THE PLUNGER").gameObject;
		A<HideLabelOnBlur>(tapToStart);
		menu.tapToStart = tapToStart;
		menu.openMenuTab = C<UISprite>("OpenMenuTab", m, -600, 300);
		Col(menu.openMenuTab.gameObject);
		menu.expandMenuButton = N("ExpandMenuButton", m, -600, 300);
		Col(menu.expandMenuButton);
		menu.closeMenuCollider = Col(N("CloseMenuCollider", m));
		menu.expandedMenuRoot = N("ExpandedMenu", m, -400, 0).transform;
		menu.menuClosedPosition = new Vector3(-400, 0, 0);
		menu.menuOpenedPosition = new Vector3(0, 0, 0);
		UISprite stretched = C<UISprite>("MenuBackground", menu.expandedMenuRoot.gameObject);
		// The menu background stretches to fit the open-menu tab's widget.
		A<UICustomStretch>(stretched.gameObject).container = menu.openMenuTab;
		menu.menuToolTip = N("MenuToolTip", m, 300, -100);
		C<UISprite>("ToolTipSprite", menu.menuToolTip);
		menu.menuToolTipStart = new Vector3(300, -100, 0);
		menu.menuToolTipEnd = new Vector3(140, -100, 0);
		menu.socialToolTip = N("SocialToolTip", m, 500, -200);
		menu.socialToolTipStart = new Vector3(500, -200, 0);
		menu.socialToolTipEnd = new Vector3(500, -120, 0);
		menu.socialAnimationRoot = N("Social", m);
		menu.mibeNexRoot = N("MibeNex", m, 0, -400);
		menu.mibeNexStart = new Vector3(0, -400, 0);
		menu.mibeNexEnd = new Vector3(0, -300, 0);
		menu.creditsRoot = N("Credits", m, 0, 800);
		menu.creditsClosedPosition = new Vector3(0, 800, 0);
		// Rows of name and role. GetLength(0) is the row count, 2 here, which gives the nodes
		// Credit0 and Credit1.
		string[,] credits = { { "Tipler", "Star" }, { "The studio", "Everything else" } };
		for (int i = 0; i < credits.GetLength(0); i++)
		{
			Credits c = C<Credits>("Credit" + i, menu.creditsRoot);
			c.fullName = credits[i, 0];
			c.involvement = credits[i, 1];
		}
		menu.m_wheelOfMisfortuneButton = C<Animator>("WheelOfMisfortuneButton", m, 500, 200);
		// The badge carries a TestReceiptValidator; the other validator, ReceiptValidator, sits on
		// InAppPurchaseManager in Game.
		A<TestReceiptValidator>(N("FreeUpgradeBadge", m));
		menu.toggleOnAudio = Clip("ToggleOn");
		menu.toggleOffAudio = Clip("ToggleOff");

		GameObject s = N("ViewShop", m);
		ViewShop viewShop = A<ViewShop>(s);
		viewShop.viewController = vc;
		viewShop.dollaLabel = L("ShopDollaLabel", s);
		viewShop.dollaShop = N("DollaShop", s);
		// The four info panels, the overlay and the confirm popup all start hidden, and the price
		// label lives inside the popup.
		viewShop.infoOneRoot = Off(N("InfoOne", s));
		viewShop.infoTwoRoot = Off(N("InfoTwo", s));
		viewShop.infoThreeRoot = Off(N("InfoThree", s));
		viewShop.infoFourRoot = Off(N("InfoFour", s));
		viewShop.overlay = Off(N("Overlay", s));
		viewShop.confirmPopup = Off(N("ConfirmPopup", s));
		viewShop.priceLabel = L("PriceLabel", viewShop.confirmPopup);
		UIShop shop = C<UIShop>("UIShop", s);
		// The same Shop.csv also feeds CostumeManager in Costumes.
		shop.shopItemsCSV = global::Build.Data("Shop.csv");
		shop.dollasLabel = L("DollasLabel", shop.gameObject);
		menu.shop = shop;
		return menu;
	}

	static ViewGameScreen GameScreen(GameObject gui)
	{
		// The game screen view sits 30 along x. Its HUD elements are the pause button and the two
		// labels, and the pause and revive panels start hidden, with the revive labels inside the
		// revive panel.
		GameObject g = N("ViewGameScreen", gui, 30, 0);
		ViewGameScreen view = A<ViewGameScreen>(g);
		GameObject pause = N("PauseButton", g);
		view.distanceLabel = L("DistanceLabel", g);
		view.dollasLabel = L("DollasLabel", g);
		view.hudElements = new[] { pause, view.distanceLabel.gameObject, view.dollasLabel.gameObject };
		view.pausePanel = Off(N("PausePanel", g));
		view.revivePanel = Off(N("RevivePanel", g));
		view.reviveCostLabel = L("ReviveCostLabel", view.revivePanel);
		view.revivesLeftLabel = L("RevivesLeftLabel", view.revivePanel);
		return view;
	}

	static void Wheel(GameObject gui, Camera guiCamera)
	{
		GameObject w = N("ViewWheelOfMisfortune", gui, 0, 30);
		Animator animator = A<Animator>(w);
		// Unscaled time keeps the wheel's Animator running even while Time.timeScale is 0.
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		// The hide clip's events: report back, then really hide.
		animator.AddEvent("Show", 0.5f, "InvokeCompletedCallback", null, false);
		animator.AddEvent("Show", 0.5f, "OnHideComplete", null, false);
		ViewWheelOfMisfortune view = A<ViewWheelOfMisfortune>(w);
		view.uiCamera = guiCamera;
		view.skipButton = N("SkipButton", w);
		view.introSound = new[] { Clip("WheelIntro") };
		view.wonItemSound = Clip("WheelWon");

		SpinnyWheel wheel = C<SpinnyWheel>("Wheel", w);
		// Eight sections, each turned a further 360/8 = 45 degrees, so Section3 sits at 135
		// degrees with its icon 2 units out from the centre.
		int n = 8;
		wheel.sections = new SpinnyWheelSection[n];
		for (int i = 0; i < n; i++)
		{
			SpinnyWheelSection section = C<SpinnyWheelSection>("Section" + i, wheel.gameObject);
			section.transform.localRotation = Quaternion.Euler(0, 0, i * 360f / n);
			section.iconRenderer = C<SpriteRenderer>("Icon", section.gameObject, 0, 2);
			wheel.sections[i] = section;
		}
		view.spinnyWheel = wheel;
		// The pointer sits 3 units up, beyond the icons, and checks the same wheel.
		view.sectionCheck = C<SpinnyWheelSectionCheck>("Pointer", w, 0, 3);
		view.sectionCheck.wheel = wheel;

		GameObject items = N("Items", w);
		// Each prize has a type, an inventory item (None for revives and dollas), its text and an
		// amount range; single items use 1 to 1.
		view.items = new List<MisfortuneItem>
		{
			Prize(items, "Revive", MisfortuneItem.Type.Revive, InventoryItem.Item.None, "REVIVE", 1, 1),
			Prize(items, "SmallDollas", MisfortuneItem.Type.Dollas, InventoryItem.Item.None, "{0} DOLLAS", 50, 200),
			Prize(items, "BigDollas", MisfortuneItem.Type.Dollas, InventoryItem.Item.None, "{0} DOLLAS", 500, 1000),
			Prize(items, "DoubleMoney", MisfortuneItem.Type.Item, InventoryItem.Item.TransientDoubleMoney, "DOUBLE MONEY", 1, 1),
			Prize(items, "BoostStart", MisfortuneItem.Type.Item, InventoryItem.Item.SMHBStartWOF, "BOOST START", 1, 1),
			Prize(items, "RubberDuck", MisfortuneItem.Type.Item, InventoryItem.Item.RubberDuckWOF, "RUBBER DUCK", 1, 1),
		};
	}

	static MisfortuneItem Prize(GameObject parent, string name, MisfortuneItem.Type type, InventoryItem.Item item, string text, int min, int max)
	{
		// Each prize gets an icon named after it plus Icon, for example SmallDollasIcon.
		MisfortuneItem p = C<MisfortuneItem>(name, parent);
		p.type = type;
		p.inventoryItem = item;
		p.icon = new Sprite(name + "Icon");
		p.displayText = text;
		p.minAmount = min;
		p.maxAmount = max;
		return p;
	}

	static void Pinball(GameObject parent, Camera guiCamera)
	{
		// The menu's pinball toy: a machine with a pole, a boxing-glove trigger tagged Glove,
		// audio and appear events, then a kinematic PinballTipler with a trigger box.
		GameObject m = N("PinballMachine", parent, -3, -2);
		Transform pole = N("Pole", m).transform;
		A<SpriteRenderer>(pole.gameObject).sprite = new Sprite("Pole", 0.2f, 0.2f);
		// The pole sprite is 0.2 square and scaled 15 times along x, so it is 3 long.
		pole.localScale = new Vector3(15, 1, 1);
		GameObject glove = N("BoxingGlove", m, 1.5f, 0);
		glove.tag = "Glove";
		BoxCollider2D gloveBox = A<BoxCollider2D>(glove);
		gloveBox.isTrigger = true;
		gloveBox.size = new Vector2(0.5f, 0.5f);
		A<AudioSource>(m);
		// Kept in a static so Game can hand this Animator to GameManager as pinballMachine.
		pinballAnimator = A<Animator>(m);
		// The appear clip's events: the machine's sound, then the intro sting.
		pinballAnimator.AddEvent("Show", 0.2f, "PlayMachineAppearSound");
		pinballAnimator.AddEvent("Show", 0.5f, "PlayIntroSting");
		PinballMachine machine = A<PinballMachine>(m);
		machine.guiCamera = guiCamera;
		machine.pole = pole;
		machine.boxingGlove = glove.transform;
		machine.pullbackSound = Clip("Pullback");
		machine.pulledFullBackSound = Clip("PulledFullBack");
		PinballMachineSounds sounds = A<PinballMachineSounds>(m);
		sounds.teaAndCheeseSound = Clip("TeaAndCheese");
		sounds.machineAppear = Clip("MachineAppear");

		GameObject t = N("PinballTipler", parent, -0.6f, -1.5f);
		GameObject head = S("PinballTiplerHead", t, 0, 1).gameObject;
		GameObject duck = S("PinballRubberDuck", t, 0, -0.8f).gameObject;
		Rigidbody2D rb = A<Rigidbody2D>(t);
		// Kinematic with zero gravity, so physics never moves the menu player.
		rb.isKinematic = true;
		rb.gravityScale = 0;
		BoxCollider2D box = A<BoxCollider2D>(t);
		box.isTrigger = true;
		box.size = new Vector2(1, 2);
		Animator tiplerAnimator = A<Animator>(t);
		// SmallHit's event calls EndSmallHit 0.3 into the clip.
		tiplerAnimator.AddEvent("SmallHit", 0.3f, "EndSmallHit");
		PinballTipler pt = A<PinballTipler>(t);
		pt.head = head;
		pt.rubberDuck = duck;
		pt.animator = tiplerAnimator;
		pt.hitSounds = new[] { Clip("Hit") };
		pt.hitFullForce = new[] { Clip("HitFullForce") };
	}

	// ---- Game: the managers, cameras, HUD and overlays ----

	static GameObject Game(GameObject tipler)
	{
		// The play root: starting point, camera rig, HUD, GameManager, level pool and generator,
		// the other managers, overlays and editor tools. Each piece is built before the component
		// that receives it.
		GameObject root = global::Build.Root("Game");
		Transform start = N("StartingPoint", root).transform;

		GameObject rig = N("CameraRig", root, 0, 2);
		// Replaces the position N gave the rig and adds z -10, placing the camera in front of the
		// sprites at z 0.
		rig.transform.localPosition = new Vector3(0, 2, -10);
		GameObject camObj = N("Main Camera", rig);
		camObj.tag = "MainCamera";
		Camera mainCamera = A<Camera>(camObj);
		mainCamera.orthographicSize = 10f;
		CameraShake shake = A<CameraShake>(camObj);
		Blur blur = A<Blur>(camObj);
		// Blur starts disabled, and BlurManager gets it further down.
		blur.enabled = false;
		A<AudioListener>(camObj);
		A<CameraResolution>(camObj);
		// A second camera under the main one, which copies it through CameraClone.
		A<CameraClone>(C<Camera>("Foreground Camera", camObj).gameObject).cameraToClone = mainCamera;
		CameraFollow follow = A<CameraFollow>(rig);
		follow.camera = mainCamera;
		SkyColors sky = C<SkyColors>("Sky", camObj, 0, 0);
		sky.sky = S("SkySprite", sky.gameObject);
		sky.overlay = S("SkyOverlay", sky.gameObject);
		sky.stars = new[] { S("Stars", sky.gameObject) };
		sky.clouds = new[] { S("Clouds", sky.gameObject) };
		SpriteRenderer sea = S("Sea", camObj, 0, -8);
		A<ScreenFadePanel>(S("ScreenFadePanel", camObj).gameObject);
		ScrollableOverlay overlay = C<ScrollableOverlay>("Overlay", camObj);
		overlay.sourceSprite = S("OverlaySprite", overlay.gameObject);
		// Replaces the blank sprite from S with a 40 by 20 sprite for the scrolling overlay.
		overlay.sourceSprite.sprite = new Sprite("OverlaySprite", 40, 20);
		overlay.scrollSpeed = -0.2f;

		GameObject hud = N("HUD", root);
		Camera hudCamera = A<Camera>(hud);
		ComboUI comboUI = Hud(hud);

		GameObject gm = N("GameManager", root);
		GameManager manager = A<GameManager>(gm);
		manager.normalTipler = tipler;
		manager.startingPoint = start;
		manager.mainMenuScene = menuScene;
		manager.mainCamera = mainCamera;
		manager.hudCamera = hudCamera;
		manager.reviveCosts = new[] { 250, 500, 1000 };
		manager.pinballMachine = pinballAnimator;
		manager.comboUI = comboUI;
		manager.coinSound = Clip("Coin", 0.2f);
		manager.introCutsceneSound = Clip("IntroCutscene");
		manager.cameraShake = shake;
		// Token builds the prefab here, and only its transform is kept.
		manager.misfortuneTokenPrefab = Token().transform;
		GameObject intro = N("SuperMegaHyperBoostIntro", hud);
		manager.superMegaHyperBoostIntroAnimator = A<Animator>(intro);
		// The boost intro clip's events: the sting, then the boost music and the main phase.
		manager.superMegaHyperBoostIntroAnimator.AddEvent("Show", 0f, "PlaySting");
		manager.superMegaHyperBoostIntroAnimator.AddEvent("Show", 1f, "PlayMusic");
		// ToSMHBMain is added after PlayMusic at the same time, 1 second in.
		manager.superMegaHyperBoostIntroAnimator.AddEvent("Show", 1f, "ToSMHBMain");
		A<SMHBSounds>(intro).sting = Clip("SMHBSting");

		LevelPool pool = C<LevelPool>("LevelPool", root);
		// The pool uses exactly the scene names LevelScenes registered.
		pool.levelSectionScenes = LevelScenes.Names;
		LevelGenerator generator = C<LevelGenerator>("LevelGenerator", root);
		generator.pool = pool;
		generator.startingPosition = start;
		// The generator is given a vertical range of -6 to 6.
		generator.minY = -6f;
		generator.maxY = 6f;

		Sounds(root);
		C<UserManager>("UserManager", root);
		C<StatsManager>("StatsManager", root).statsCSVFile = global::Build.Data("stats.csv");
		SocialManager social = C<SocialManager>("SocialManager", root);
		social.achievementsCSVFile = global::Build.Data("Achievements.csv");
		social.leaderboardsCSVFile = global::Build.Data("Leaderboards.csv");
		Costumes(root);
		InAppPurchaseManager iap = C<InAppPurchaseManager>("InAppPurchaseManager", root);
		iap.assetsCSVFile = global::Build.Data("InAppPurchases.csv");
		A<ReceiptValidator>(iap.gameObject);
		C<AdManager>("AdManager", root);
		C<PoolManager>("PoolManager", root);

		TutorialManager tutorial = C<TutorialManager>("TutorialManager", root);
		tutorial.tutorialRoot = N("TutorialRoot", hud).transform;
		tutorial.labelPrefab = TutorialLabelAsset();
		tutorial.tutorialLeftPanel = N("TutorialLeftPanel", hud);
		tutorial.tutorialLeftLabel = L("TutorialLeftLabel", tutorial.tutorialLeftPanel);
		tutorial.tutorialRightPanel = N("TutorialRightPanel", hud);
		tutorial.tutorialRightLabel = L("TutorialRightLabel", tutorial.tutorialRightPanel);
		tutorial.hudCamera = hudCamera;
		tutorial.gameCamera = mainCamera;

		BackgroundColorManager colors = C<BackgroundColorManager>("BackgroundColorManager", root);
		colors.skyMaterial = new Material("Sky");
		colors.seaMaterial = new Material("Sea");
		C<BlurManager>("BlurManager", root).blurEffect = blur;
		C<ScreenFade>("ScreenFade", root);
		UltraxModeManager ultra = C<UltraxModeManager>("UltraxModeManager", root);
		ultra.backgroundSprites = new List<SpriteRenderer> { sky.sky, sea };
		ultra.gameSprites = new List<SpriteRenderer> { S("PipeSprite", ultra.gameObject) };
		// These sprites share the pipe and coin materials from LevelScenes.Register, which is why
		// Register must run before Game.
		ultra.gameSprites[0].sharedMaterial = LevelScenes.PipeMaterial;
		ultra.pickupSprites = new[] { S("CoinSprite", ultra.gameObject) };
		ultra.pickupSprites[0].sharedMaterial = LevelScenes.CoinMaterial;
		ultra.particleSprites = new[] { S("ParticleSprite", ultra.gameObject) };
		// Reaches the player's body renderer through the TiplerUI wired in Tipler.
		ultra.tiplerSprite = tipler.GetComponent<TiplerUI>().body.GetComponent<SpriteRenderer>();
		ultra.backgroundOverlayColor = new Color(1, 1, 1, 1);
		ultra.particleColor = Color.white;
		ultra.pickupColor = Color.white;
		C<GesturesManager>("GesturesManager", root);

		SuperMegaHyperBoostManager smhb = C<SuperMegaHyperBoostManager>("SuperMegaHyperBoostManager", root);
		SuperMegaHyperBackground background = C<SuperMegaHyperBackground>("SuperMegaHyperBackground", camObj);
		background.sprites = new[] { S("SMHBBackdrop", background.gameObject) };
		background.flashPalette = new[] { Color.red, new Color(1, 1, 0, 1), Color.green, Color.blue };
		// The boost backdrop starts disabled and is handed to the boost manager.
		background.enabled = false;
		smhb.background = background;

		BackgroundGenerator bg = C<BackgroundGenerator>("BackgroundGenerator", root);
		// A single piece prefab, laid at y -4.
		bg.piecePrefabs = new[] { BackgroundPiece() };
		bg.y = -4f;

		Overlays(root);
		// EditorTools sets polygonTool, which Build fills after activation.
		EditorTools(root);
		return root;
	}

	// The level-design tools as a designer's scene holds them; the editor's Distribute is a message here.
	static void EditorTools(GameObject root)
	{
		// One coin prefab shared by both tools. The path tool runs from (0, 0) to (6, 0) to (6, 4)
		// with a gap of 2.5, and its nodes root already holds one child named Old.
		GameObject coin = EngineHost.CreatePrefab("Coin");
		DistributeOnPath path = C<DistributeOnPath>("DistributeOnPath", root);
		path.prefab = coin;
		path.gap = 2.5f;
		path.pathRoot = N("PathRoot", path.gameObject).transform;
		path.path = new List<Transform>
		{
			N("Node0", path.pathRoot.gameObject).transform, N("Node1", path.pathRoot.gameObject, 6, 0).transform,
			N("Node2", path.pathRoot.gameObject, 6, 4).transform,
		};
		path.nodesRoot = N("Nodes", path.gameObject).transform;
		N("Old", path.nodesRoot.gameObject);

		// Placed 10 along x; Build adds its polygon nodes once it is active.
		polygonTool = C<DistributeOnPolygon>("DistributeOnPolygon", root, 10, 0);
		polygonTool.prefab = coin;
		polygonTool.gap = new Vector2(2, 2);
		polygonTool.nodesRoot = N("Nodes", polygonTool.gameObject).transform;
	}

	static ComboUI Hud(GameObject hud)
	{
		// The combo widgets go under one node driven by combo.animator. The score, timer and COMBO
		// labels and the timer bar are children only, not assigned to fields.
		ComboUI combo = C<ComboUI>("ComboUI", hud);
		GameObject widgets = N("Combo", combo.gameObject);
		combo.animator = A<Animator>(widgets);
		L("ComboScoreLabel", widgets);
		L("ComboTimerLabel", widgets);
		L("ComboLabel", widgets, "COMBO");
		combo.multiplierLabel = L("ComboMultiplierLabel", widgets);
		Bar("ComboTimerBar", widgets);
		GameObject complete = N("ComboComplete", combo.gameObject);
		combo.comboCompleteAnimator = A<Animator>(complete);
		GameObject completeWidgets = N("ComboCompleteWidgets", complete);
		L("ComboCompleteScoreLabel", completeWidgets);
		L("ComboMessageLabel", completeWidgets);
		// Timer colours run from green through yellow (1, 1, 0) to red.
		combo.timerStartColor = Color.green;
		combo.timerMidColor = new Color(1, 1, 0, 1);
		combo.timerEndColor = Color.red;
		combo.comboIncreaseSounds = new[] { Clip("ComboIncrease") };
		combo.comboCompleteSounds = new[] { Clip("ComboComplete") };

		// The boost bar starts empty.
		Bar("SuperMegaHyperBoostBar", hud).value = 0;
		// ActivateSMHB is a clickable sprite: UISprite, Collider and Button on one node.
		GameObject button = N("ActivateSMHB", hud);
		A<UISprite>(button);
		Col(button);
		A<Button>(button);
		return combo;
	}

	static void Sounds(GameObject root)
	{
		GameObject s = N("SoundManager", root);
		SoundManager manager = A<SoundManager>(s);
		// Two pools, UI and game, each holding a source for every SoundType.
		manager.pools = new List<SoundPool> { Pool("UIPool", s), Pool("GamePool", s) };
		manager.musicAudioSource = C<AudioSource>("Music", s);
		manager.sfxInGameAudioSource = C<AudioSource>("SfxInGame", s);
		manager.sfxUserInterfaceAudioSource = C<AudioSource>("SfxUserInterface", s);
		foreach (MusicType type in Enum.GetValues(typeof(MusicType)))
		{
			// One music item per MusicType: IntroSting gets a 1.5 second clip, and every other
			// type a 60 second one.
			manager.musicItems.Add(new SoundManager.MusicItem { musicType = type, audioClip = Clip(type.ToString(), type == MusicType.IntroSting ? 1.5f : 60f) });
		}
	}

	/// <summary>
	/// Each SoundType gets an AudioSource child named after it and a Sound asking for two pooled
	/// copies, so every type has one entry in each of the two pools.
	/// </summary>
	static SoundPool Pool(string name, GameObject parent)
	{
		GameObject p = N(name, parent);
		SoundPool pool = A<SoundPool>(p);
		foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
		{
			AudioSource source = C<AudioSource>(type.ToString(), p);
			source.clip = Clip(type.ToString());
			Sound sound = A<Sound>(source.gameObject);
			sound.soundType = type;
			sound.sound = source;
			sound.numberToPool = 2;
			pool.soundLibrary.Add(sound);
		}
		return pool;
	}

	static void Costumes(GameObject root)
	{
		CostumeManager manager = C<CostumeManager>("CostumeManager", root);
		manager.shopItemsCSV = global::Build.Data("Shop.csv");
		Sprite[] baseSprites = tiplerSprites;
		var costumes = new List<Costume>();
		// Walks every Item value from Costume_Tipler to Costume_TopKnotTipler inclusive, so a
		// costume is built only if its value lies in that range of the enum.
		for (InventoryItem.Item item = InventoryItem.Item.Costume_Tipler; item <= InventoryItem.Item.Costume_TopKnotTipler; item++)
		{
			Costume c = C<Costume>(item.ToString(), manager.gameObject);
			c.inventoryItem = item;
			// Strips the prefix, so Costume_TopKnotTipler becomes TopKnotTipler.
			c.displayName = item.ToString().Substring("Costume_".Length);
			c.baseSprites = baseSprites;
			// The plain costume reuses the base sprites. Each other costume gets body and head
			// sprites such as TopKnotTiplerBody and TopKnotTiplerHead, in the same body-then-head
			// order.
			c.costumeSprites = item == InventoryItem.Item.Costume_Tipler ? baseSprites
				: new[] { new Sprite(c.displayName + "Body"), new Sprite(c.displayName + "Head") };
			costumes.Add(c);
		}
		manager.costumes = costumes.ToArray();
	}

	static void Overlays(GameObject root)
	{
		// The game over, dialog, achievement, costume and coin-shop overlays, all under one node.
		GameObject o = N("Overlays", root);
		UIGameOver gameOver = C<UIGameOver>("UIGameOver", o);
		gameOver.panel = N("Panel", gameOver.gameObject);
		gameOver.scoreLabel = L("ScoreLabel", gameOver.panel);
		gameOver.highscoreLabel = L("HighscoreLabel", gameOver.panel);
		gameOver.dollasLabel = L("DollasLabel", gameOver.panel);

		DialogManager dialog = C<DialogManager>("DialogManager", o);
		dialog.panel = N("Panel", dialog.gameObject);
		dialog.titleLabel = L("TitleLabel", dialog.panel);
		dialog.messageLabel = L("MessageLabel", dialog.panel);
		dialog.iconRenderer = C<SpriteRenderer>("Icon", dialog.panel);

		C<AchievementPopup>("AchievementPopup", o);

		CostumesScreen costumes = C<CostumesScreen>("CostumesScreen", o);
		costumes.panel = N("Panel", costumes.gameObject);
		costumes.nameLabel = L("NameLabel", costumes.panel);
		costumes.costLabel = L("CostLabel", costumes.panel);

		BuyCoinsScreen coins = C<BuyCoinsScreen>("BuyCoinsScreen", o);
		coins.panel = N("Panel", coins.gameObject);
		var ids = new List<string>();
		var labels = new List<UILabel>();
		var descriptions = new List<UILabel>();
		// One pack per row of InAppPurchases.csv, the file InAppPurchaseManager also reads. itemId
		// names the node, and purchaseId, description and price fill the Dollars component, each
		// cast to string.
		foreach (Dictionary<string, object> row in ParseCSV.parse(global::Build.Data("InAppPurchases.csv").text))
		{
			string id = (string)row["itemId"];
			GameObject pack = N(id, coins.panel);
			Dollars d = A<Dollars>(pack);
			d.productID = (string)row["purchaseId"];
			d.productName = (string)row["description"];
			d.price = (string)row["price"];
			ids.Add(id);
			labels.Add(L("PriceLabel", pack));
			descriptions.Add(L("DescriptionLabel", pack));
		}
		// The three arrays share an index, so entry i of each belongs to row i.
		coins.itemIds = ids.ToArray();
		coins.priceLabels = labels.ToArray();
		coins.descriptionLabels = descriptions.ToArray();
	}
}
