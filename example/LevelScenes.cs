// The level-section scenes LevelPool loads (a LevelSectionContainer root per scene, its sections built
// from short specs) and the pooled shots PoolManager loads ("CannonBall", "Arrow").
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LevelScenes
{
	/// <summary>
	/// Index i pairs with specs[i] and sets scene i's position, so the two arrays must keep the
	/// same length and order.
	/// </summary>
	public static readonly string[] Names = { "Sections_Start", "Sections_Easy", "Sections_Traps", "Sections_Cutscenes", "Sections_HyperBoost" };

	// Per scene: "Name copies attribute,attribute: kind@x ..." ("$x"/"^x": coins low/high), each section a flat
	// pipe 50 long (top at local y 0, JoinPoint at x 50), named Name + "Section".
	// The first pieces of a run (easy; medium/hard in ultra mode) are laid while the generator is inactive and, in
	// a session's first run, before the player exists. So Saw, Decapitation and FlameThrower (a coroutine in
	// Activate) stay out of easy and tutorial sections (its duck lesson is the cannon, balls at head height), and
	// ButtInserter (reads the player in Activate) and the AcidShower and Pineapple cutscenes (find their animators
	// only while active) are "easy,medium": laid from mediumThreshold to hardThreshold, never in ultra mode.
	static readonly string[][] specs =
	{
		new[] { "Intro 2 game_intro: $12 $24 he@36 $40", "Tutorial 1 tutorial: jump@4 gap@16 duck@27 cannon@46 done@49" },
		new[] { "Coins 2 easy: $8 $18 he@26 $30 $40", "Gap 2 easy: $6 gap@20 $38 he@44", "Waterfall 2 easy: $6 water@20 he@30 $36",
			"Glass 2 easy,obstacle: $4 glass@30 $36 he@44", "WoodenPipe 2 easy: $4 wood@22 ^18 $38 he@44" },
		new[] { "Saw 2 medium,killer: $6 saw@20 $38 he@44", "Sword 2 medium,killer: $6 sword@22 he@34 $40", "FlameThrower 2 medium,obstacle: $6 flame@22 he@34 $40",
			"Axe 2 medium,killer: $6 axe@22 he@34 $40", "ArrowPipe 2 medium,killer: $6 arrow@30 he@44", "ButtInserter 2 easy,medium,obstacle: $4 butt@16 $38 he@46",
			"ButtBank 2 medium: $4 bank@22 ^18 $38 he@44", "CannonPipe 2 hard,killer: $6 cannon@30 he@44", "SawAxe 2 hard,killer: saw@10 axe@24 saw@34 he@47" },
		new[] { "FlameThrowerCut 1 easy: flamecut@24 he@40", "LaserCut 1 easy: laser@24 he@40", "AcidShowerCut 1 easy,medium: acid@24 he@40",
			"PineappleCut 1 easy,medium: pineapple@24 he@40", "SyringeCut 1 hard: syringe@24 he@40", "NutSmackCut 1 hard: nut@24 he@40" },
		new[] { "SMHB_Intro 1 hyperBoost_Intro: in@0 $10 $20 $30 $40", "SMHB_Main 3 hyperBoost: $5 $15 $25 $35 $45",
			"SMHB_Jump 1 hyperBoost_Jump: $5 ^15 $25 ^35 $45", "SMHB_Outro 1 hyperBoost_Outro: out@0 $10 $20 fin@40" },
	};

	/// <summary>
	/// Length is each section's pipe length, Shelf is the height of the top of wooden and lever
	/// shelves, and Gap is the width of the hole after a gap mark.
	/// </summary>
	const float Length = 50, Shelf = 2.5f, Gap = 8;
	/// <summary>
	/// Set by Register, and every ButtInserter gets this prefab.
	/// </summary>
	static GameObject pineapplePrefab;
	// The materials all pipe and all coin sprites share (UltraxModeManager tints them through one sprite of each).
	public static Material PipeMaterial, CoinMaterial;

	/// <summary>
	/// Maps each spec kind to the builder that lays it at x, and a kind missing from the map throws
	/// at lookup. The gap box spans x to x + 50 and y -40 to 12; the happy-ending marker spans y 0
	/// to 0.9, just above the pipe top.
	/// </summary>
	static readonly Dictionary<string, Action<GameObject, float>> props = new Dictionary<string, Action<GameObject, float>>
	{
		["$"] = (s, x) => Coins(s, x, 0.5f), ["^"] = (s, x) => Coins(s, x, 4),
		// Over the gap and on under the pipe after it, so a fall stays inside until it kills.
		["gap"] = (s, x) => Box(s, "NearDeath", x + 25, -14, 50, 52, true, "NearDeath_Jumped"),
		// Markers the player's feet cross (below a head collider): a happy ending where it runs past a trap alive.
		["he"] = (s, x) => Box(s, "HappyEnding", x, 0.45f, 1, 0.9f, true, "HappyEnding"),
		["saw"] = Saw, ["sword"] = (s, x) => Blade(s, x, Decapitation.Type.Sword), ["axe"] = (s, x) => Blade(s, x, Decapitation.Type.Axe),
		["flame"] = Flame, ["water"] = Water, ["arrow"] = ArrowPipe, ["cannon"] = CannonPipe, ["glass"] = Glass,
		["wood"] = Wood, ["butt"] = Butt, ["bank"] = Bank,
		["jump"] = (s, x) => Tutorial(s, x, TutorialPanelType.Jump, "Jump!"), ["duck"] = (s, x) => Tutorial(s, x, TutorialPanelType.Duck, "Duck!"),
		["done"] = (s, x) => Box(s, "TutorialFinished", x, 6, 1, 12, true).gameObject.AddComponent<TutorialFinishedTrigger>(),
		["in"] = (s, x) => Effect(s, x, true), ["out"] = (s, x) => Effect(s, x, false),
		["fin"] = (s, x) => Box(s, "SuperMegaHyperFinish", x, 6, 12, 30, true).gameObject.AddComponent<SuperMegaHyperFinish>(),
		["acid"] = (s, x) => { var c = Cut<AcidShowerCutscene>(s, x, "StartShower StartReaction OnCutsceneComplete"); c.acidParticleSystem = Ps(c.gameObject, "acid"); },
		["flamecut"] = (s, x) => Cut<FlameThrowerCutscene>(s, x, "StartReaction OnCutsceneCompleteEVENT"),
		["laser"] = (s, x) => { var c = Cut<LaserCutscene>(s, x, "FireLaser StartReaction OnCutsceneCompleteEVENT"); c.laserParticles = Ps(c.gameObject, "laser"); },
		["pineapple"] = Pineapple, ["syringe"] = Syringe,
		["nut"] = (s, x) => Cut<NutSmack>(s, x, "OnStartSwing OnBootConnected OnCutsceneComplete").bumpForce = 6,
	};

	/// <summary>
	/// Must run before any level scene loads and before Game reads PipeMaterial or CoinMaterial.
	/// </summary>
	public static void Register(GameObject pineapple)
	{
		pineapplePrefab = pineapple;
		PipeMaterial = new Material("Pipe");
		CoinMaterial = new Material("Coin");
		for (int i = 0; i < Names.Length; i++)
		{
			// A copy per iteration: the for variable is shared, so capturing i itself would leave
			// every lambda with its final value.
			int n = i;
			SceneManager.Register(Names[n], () => Scene(n));
		}
		Resources.Register("CannonBall", Shot<Bullet>("CannonBall", new Vector2(0.6f, 0.6f)));
		Resources.Register("Arrow", Shot<Arrow>("Arrow", new Vector2(1, 0.2f)));
	}

	static GameObject Shot<T>(string name, Vector2 size) where T : Bullet
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
		BoxCollider2D c = go.AddComponent<BoxCollider2D>();
		c.size = size;
		c.isTrigger = true;
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		T b = go.AddComponent<T>();
		// Every shot bumps with 8 and knocks back with -8.
		b.bumpForce = 8;
		b.knockbackForce = -8;
		return go;
	}

	/// <summary>
	/// Builds scene n. For example, n = 2 is Sections_Traps, placed at y -1200 with nine sections.
	/// </summary>
	static void Scene(int n)
	{
		GameObject root = Build.Root(Names[n]);
		root.AddComponent<LevelSectionContainer>();
		// Each scene root sits 100 further down, starting from y -1000.
		root.transform.position = new Vector3(0, -1000 - 100 * n);
		for (int i = 0; i < specs[n].Length; i++) Section(root, specs[n][i], i);
		// Activated only after every section has been built.
		root.SetActive(true);
	}

	/// <summary>
	/// Parses one spec. For "Gap 2 easy: $6 gap@20 $38 he@44", the section is GapSection. "$6" has
	/// no '@', so its kind is "$" and x is 6. "gap@20" lays pipe from 0 to 20, moves from to 28 and
	/// adds the gap box. The closing pipe runs from 28 to 50, amountToPool is 2 and attributes hold
	/// easy.
	/// </summary>
	static void Section(GameObject root, string spec, int index)
	{
		string[] parts = spec.Split(':'), head = parts[0].Split(' ');
		// Sections in one scene sit 200 apart (index times four lengths), so their 50-long pipes
		// never overlap.
		GameObject s = N(head[0] + "Section", root, index * 4 * Length, 0);
		float from = 0;
		foreach (string p in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			// With no '@', IndexOf returns -1, so at becomes 0.
			int at = p.IndexOf('@') + 1; // "$x" / "^x": a coin row at x
			// The no-'@' branch takes one character as the kind and sets at to 1, so the rest
			// parses as x.
			string kind = at == 0 ? p.Substring(0, at = 1) : p.Substring(0, at - 1);
			int x = int.Parse(p.Substring(at));
			// Only gap splits the pipe: the pipe up to x is laid now, and the next one starts Gap
			// later.
			if (kind == "gap")
			{
				Pipe(s, from, x);
				from = x + Gap;
			}
			props[kind](s, x);
		}
		// The last pipe always runs to Length; without a gap it covers 0 to 50.
		Pipe(s, from, Length);
		Ps(N("PipeEnd", s, Length, 0), null);
		LevelSection section = s.AddComponent<LevelSection>();
		section.joinPoint = N("JoinPoint", s, Length, 0).transform;
		// An attribute name not found in SectionAttribute makes Enum.Parse throw.
		section.amountToPool = int.Parse(head[1]);
		foreach (string a in head[2].Split(',')) section.attributes.Add(Enum.Parse<SectionAttribute>(a));
	}

	/// <summary>
	/// Lays a pipe centred between from and to, whose 1-high collider and sprite span y -1 to 0, so
	/// its top is at local y 0. For example, 28 to 50 is 22 wide and centred at 39.
	/// </summary>
	static void Pipe(GameObject s, float from, float to)
	{
		GameObject pipe = N("Pipe", s, (from + to) / 2, -0.5f);
		// The player's fall guard masks for this same Pipe layer.
		pipe.layer = LayerMask.NameToLayer("Pipe");
		pipe.AddComponent<BoxCollider2D>().size = new Vector2(to - from, 1);
		NormalPipe np = pipe.AddComponent<NormalPipe>();
		np.spriteRenderer = Sprite(pipe, "pipe", to - from, 1);
		np.spriteRenderer.sharedMaterial = PipeMaterial;
		np.normalSprite = np.spriteRenderer.sprite;
		np.goldSprite = new Sprite("pipe_gold", to - from, 1);
	}

	static GameObject N(string name, GameObject parent, float x, float y) => Build.Node(name, parent, x, y);

	static BoxCollider2D Box(GameObject parent, string name, float x, float y, float w, float h, bool trigger, string tag = null)
	{
		BoxCollider2D c = N(name, parent, x, y).AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.isTrigger = trigger;
		if (tag != null) c.gameObject.tag = tag;
		return c;
	}

	static SpriteRenderer Sprite(GameObject go, string name, float w = 1, float h = 1)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = new Sprite(name, w, h);
		return r;
	}

	/// <summary>
	/// With a null name, the system goes on the parent itself, as it does for PipeEnd.
	/// </summary>
	static ParticleSystem Ps(GameObject parent, string name) => (name == null ? parent : N(name, parent, 0, 0)).AddComponent<ParticleSystem>();

	/// <summary>
	/// Looping by default; Syringe turns looping off for its two sources.
	/// </summary>
	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(clip, 1f);
		a.loop = true;
		return a;
	}

	static AudioClip[] Clips(string name) => new[] { new AudioClip(name, 1f) };

	static void Coins(GameObject s, float x, float y)
	{
		// Three coins 1.5 apart: "$12" gives x 12, 13.5 and 15 at y 0.5, and "^12" gives the same
		// x values at y 4.
		for (int i = 0; i < 3; i++) Coin(s, x + i * 1.5f, y, CollectableType.normal);
	}

	/// <summary>
	/// Normal coins and cutscene question marks share this layout. The node name doubles as the
	/// sprite name, and all of them share CoinMaterial.
	/// </summary>
	static Collectable Coin(GameObject s, float x, float y, CollectableType type)
	{
		GameObject go = N(type == CollectableType.normal ? "Coin" : "QuestionMark", s, x, y);
		GameObject visual = N("visual", go, 0, 0);
		Sprite(visual, go.name, 0.8f, 0.8f).sharedMaterial = CoinMaterial;
		GameObject dolla = N("DollaCollider", go, 0, 0);
		dolla.AddComponent<DollaCollider>();
		CircleCollider2D c = dolla.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		Collectable coin = go.AddComponent<Collectable>();
		coin.type = type;
		coin.visual = visual;
		coin.animator = go.AddComponent<Animator>();
		return coin;
	}

	static void Saw(GameObject s, float x)
	{
		GameObject go = N("Saw", s, x, 0.2f);
		GameObject blade = N("blade", go, 0, 0);
		Sprite(blade, "saw", 1.4f, 1.4f);
		blade.AddComponent<RotateObject>();
		CircleCollider2D c = blade.AddComponent<CircleCollider2D>();
		// Radius 0.7 matches the 1.4 sprite; with the saw at y 0.2, the blade reaches up to 0.9.
		c.radius = 0.7f;
		c.isTrigger = true;
		// The jumped near-miss box is centred 6.3 up and 11 high, so it spans 0.8 to 11.8, just
		// above the blade.
		Box(go, "NearDeath", 0, 6.3f, 1.4f, 11, true, "NearDeath_Jumped");
		Saw saw = go.AddComponent<Saw>();
		saw.sawCollider = c;
		saw.sound = Sound(go, "saw");
		saw.bumpForce = 10;
	}

	static void Blade(GameObject s, float x, Decapitation.Type type)
	{
		GameObject go = N(type.ToString(), s, x, 0);
		// The blade box spans y 1.2 to 3.2, and the ducked near-miss box under it spans 0 to 0.9.
		BoxCollider2D blade = Box(go, "blade", 0, 2.2f, 1, 2, true);
		Sprite(blade.gameObject, type.ToString());
		blade.gameObject.AddComponent<Animator>();
		Box(go, "NearDeath", 0, 0.45f, 1, 0.9f, true, "NearDeath_Ducked");
		Decapitation d = go.AddComponent<Decapitation>();
		d.deathCollider = blade;
		d.sound = Sound(go, type.ToString());
		d.PropType = type;
		d.bumpForce = 8;
	}

	static void Flame(GameObject s, float x)
	{
		GameObject go = N("FlameThrower", s, x, 0);
		BoxCollider2D fire = Box(go, "flame", 0, 2.2f, 1, 2, true);
		Sprite(fire.gameObject, "flame");
		Box(go, "NearDeath", 0, 0.45f, 1, 0.9f, true, "NearDeath_Ducked");
		FlameThrower f = go.AddComponent<FlameThrower>();
		f.animators.Add(fire.gameObject.AddComponent<Animator>());
		f.sound = Sound(go, "flame");
		f._kickBack = 4;
	}

	static void Water(GameObject s, float x)
	{
		GameObject go = N("Waterfall", s, x, 6);
		// Two particle systems: one on an OutletWater child and one on the waterfall node itself,
		// which sits 6 above the pipe.
		Ps(go, "OutletWater");
		go.AddComponent<ParticleSystem>();
		go.AddComponent<WatterFalling>();
		N("Fan", go, 0, 2).AddComponent<RotateObject>().speed = 90;
	}

	static void ArrowPipe(GameObject s, float x)
	{
		GameObject go = N("ArrowDeathPipe", s, x, 0);
		Sprite(go, "arrow_pipe");
		ArrowDeathPipe p = go.AddComponent<ArrowDeathPipe>();
		p.m_bulletFirePosition = N("FirePosition", go, 0, 0.3f);
		p.arrowSounds = Clips("arrow");
	}

	static void CannonPipe(GameObject s, float x)
	{
		GameObject go = N("CannonDeathPipe", s, x, 0);
		Sprite(go, "cannon_pipe");
		CannonDeathPipe p = go.AddComponent<CannonDeathPipe>();
		// Cannon shots leave 1.6 up, while arrow-pipe shots leave 0.3 up.
		p.m_bulletFirePosition = N("FirePosition", go, 0, 1.6f);
		p.m_animator = go.AddComponent<Animator>();
		p.m_particleSystem = Ps(go, "smoke");
		p.cannonSounds = Clips("cannon");
		p.enabled = false; // armed when laid (Activate), not while the scene waits for the pool
	}

	// A glass pane across the pipe that breaks while the player runs through the zone before it.
	static void Glass(GameObject s, float x)
	{
		GameObject go = N("GlassPipe", s, x, 0);
		BoxCollider2D zone = go.AddComponent<BoxCollider2D>();
		zone.isTrigger = true;
		zone.size = new Vector2(6, 12);
		// The zone spans x - 7 to x - 1 and y 0 to 12, just before the pane; the pane's solid
		// collider is 0.4 thick and 12 tall.
		zone.offset = new Vector2(-4, 6);
		GlassPipe g = go.AddComponent<GlassPipe>();
		g.animator = go.AddComponent<Animator>();
		g.mainCollider = Box(go, "glass", 0, 6, 0.4f, 12, false);
		g.cracksSpriteRenderer = Sprite(N("cracks", go, 0, 1), "cracks");
		g.brokenSounds = Clips("glass");
	}

	// A wooden shelf above the pipe: landing on it while pushing down smashes it.
	static void Wood(GameObject s, float x)
	{
		GameObject go = N("WoodenPipe", s, x, Shelf);
		WoodenPipe w = go.AddComponent<WoodenPipe>();
		w.spriteRenderer = Sprite(go, "wood", 16, 0.5f);
		w.unsmashedSprite = w.spriteRenderer.sprite;
		w.smashedSprite = new Sprite("wood_smashed", 16, 0.5f);
		// The collider's top is at the node's origin, so the shelf top is at Shelf, 2.5 above the
		// pipe.
		BoxCollider2D c = Box(go, "wood", 0, -0.25f, 16, 0.5f, false);
		c.gameObject.layer = LayerMask.NameToLayer("Pipe");
		c.gameObject.AddComponent<CollisionBroadcaster>();
		w.smashedPlanks = N("planks", go, 0, 0);
		w.smashedPlanks.AddComponent<ParticleSystem>();
		w.smashedSounds = Clips("wood");
	}

	// A lever shelf above the pipe: a soft landing falls through, a hard one banks.
	static void Bank(GameObject s, float x)
	{
		// Centred at Shelf - 0.25 with a height of 0.5, so its top is at Shelf like the wooden
		// shelf's; it is 16 wide and centred on x.
		BoxCollider2D c = Box(s, "ButtBankLever", x, Shelf - 0.25f, 16, 0.5f, false);
		c.gameObject.layer = LayerMask.NameToLayer("Pipe");
		Sprite(c.gameObject, "lever", 16, 0.5f);
		c.gameObject.AddComponent<Animator>();
		Ps(c.gameObject, "coins");
		c.gameObject.AddComponent<ButtBankLever>();
	}

	static void Butt(GameObject s, float x)
	{
		GameObject go = N("ButtInserter", s, x, 0);
		ButtInserter b = go.AddComponent<ButtInserter>();
		// Two inserters 10 apart. pineapplePrefab is null until Register has run.
		b.inserter1 = Inserter(go, "Inserter1", 0);
		b.inserter2 = Inserter(go, "Inserter2", 10);
		b.pineapple = pineapplePrefab;
		b.bumpForce = 8;
		b._kickBack = 3;
	}

	static Animator Inserter(GameObject parent, string name, float x)
	{
		GameObject go = N(name, parent, x, 0);
		Sprite(go, "inserter");
		Box(go, "spike", 0, 0, 1, 0.6f, true);
		// The spike sits at pipe level, and the jumped near-miss box spans y 2 to 12.
		Box(go, "NearDeath", 0, 7, 1, 10, true, "NearDeath_Jumped");
		return go.AddComponent<Animator>();
	}

	static void Tutorial(GameObject s, float x, TutorialPanelType panel, string text)
	{
		TutorialTrigger t = Box(s, "TutorialTrigger", x, 6, 1, 12, true).gameObject.AddComponent<TutorialTrigger>();
		t.text = text;
		t.offset = new Vector3(0, 2);
		t.duration = 3;
		// The panel trigger spans x + 1 to x + 21, right after the text trigger at x.
		Box(s, "TutorialPanel" + panel, x + 11, 6, 20, 12, true).gameObject.AddComponent<TutorialPanelTrigger>().panelType = panel;
	}

	static void Effect(GameObject s, float x, bool intro)
	{
		// The area spans x to x + 30 and y -10 to 20.
		SuperMegaHyperEffectArea a = Box(s, "SuperMegaHyperEffectArea", x + 15, 5, 30, 30, true).gameObject.AddComponent<SuperMegaHyperEffectArea>();
		a.isIntro = intro;
	}

	// A question mark 6 before the scene; its steps are the Animator's events after Show.
	static T Cut<T>(GameObject s, float x, string steps) where T : MiniCutscene
	{
		Coin(s, x - 6, 0.5f, CollectableType.questionMark);
		GameObject go = N(typeof(T).Name, s, x, 0);
		Sprite(go, typeof(T).Name);
		Animator anim = go.AddComponent<Animator>();
		float delay = 0.7f;
		// delay += 0.3 adds before use, so the steps fall at 1.0, 1.3, 1.6 and so on; a two-step
		// cutscene ends at 1.3.
		foreach (string step in steps.Split(' ')) anim.AddEvent("Show", delay += 0.3f, step);
		T m = go.AddComponent<T>();
		m.animator = anim;
		m.targetPosition = N("Target", go, 0, 0.5f).transform;
		m.showClips = Clips("show");
		m.voiceOverClips = Clips("voice");
		return m;
	}

	static void Pineapple(GameObject s, float x)
	{
		PineappleCutscene p = Cut<PineappleCutscene>(s, x, "StartReaction Bump1 Bump2 OnCutsceneCompleteEVENT");
		// Both bumps use a force of 5.
		p.bump1Force = p.bump2Force = 5;
		p.upButtSound = new AudioClip("upbutt", 1f);
	}

	static void Syringe(GameObject s, float x)
	{
		SyringeCutscene c = Cut<SyringeCutscene>(s, x, "PlayStabAudio StartReaction PlayInjectAudio PlayBlood OnCutsceneCompleteEVENT");
		c.blood = Ps(c.gameObject, "blood");
		c.m_stabAudio = Sound(N("stab", c.gameObject, 0, 0), "stab");
		c.m_injectAudio = Sound(N("inject", c.gameObject, 0, 0), "inject");
		// These two play once, unlike the looping default from Sound.
		c.m_stabAudio.loop = c.m_injectAudio.loop = false;
	}
}
