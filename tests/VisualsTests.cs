/*
 * Checks the tutorial, sky colours, the menu blur, the run's opening fade and layering, the reward
 * and tap-hint widgets, and the path and polygon distribution tools in the scene. Find looks up a
 * scene object by name and returns one of its components. Most tests begin, wait, then act through
 * Do command strings and read widget and renderer state afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Fresh;

public class VisualsTests
{
	static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	// The tutorial.
	[Fact]
	public void TutorialRunsForAFreshPlayerAndEndsWhenPassed()
	{
		Begin();
		// With controls inverted, the jump prompt appears on the left panel and the duck prompt on
		// the right.
		Do("send ViewGameScreen SetControlsInverted true", "wait 2", "send ViewMenu StartGameImmediately");
		TutorialManager tm = TutorialManager.instance;
		Assert.True(tm.IsTutorialEnabled());
		Assert.Contains(SectionAttribute.tutorial, LevelGenerator.instance.sections[1].attributes);
		Do("wait 2");
		Assert.Equal("Jump!", tm.activeLabels.Single().GetComponent<UILabel>().text);
		Assert.True(tm.tutorialLeftPanel.activeSelf && !tm.tutorialRightPanel.activeSelf);
		Assert.Equal("JUMP", tm.tutorialLeftLabel.text);
		// A touch at x 100 on the left jumps; the prompt then moves to the right panel.
		Do("wait 0.3", "touch 100 100 0.2", "wait 0.6");
		Assert.True(tm.tutorialRightPanel.activeSelf && !tm.tutorialLeftPanel.activeSelf);
		Assert.Equal("DUCK", tm.tutorialRightLabel.text);
		// Ducking by a touch on the right at x 1200 passes the tutorial, turning it off and
		// counting it as completed.
		Do("touch 1200 100 0.8", "wait 0.3");
		Assert.True(TiplerController.instance.IsAlive());
		Assert.False(tm.IsTutorialEnabled());
		Assert.Equal(1f, StatsManager.ValueForStat("Lifetime.CompletedTutorial"));
	}

	[Fact]
	public void TutorialTurnedOffIsCountedAtTheNextStartAndSkipped()
	{
		Begin();
		// Turning the tutorial off is not counted straight away; the count appears only after the
		// next start.
		Do("wait 0.1", "send TutorialManager EnableTutorial false", "wait 0.1");
		Assert.Equal(0f, StatsManager.ValueForStat("Lifetime.CompletedTutorial"));
		Begin(again: true);
		Do("wait 1", "send ViewMenu StartGameImmediately", "wait 0.1");
		Assert.Equal(1f, StatsManager.ValueForStat("Lifetime.CompletedTutorial"));
		Assert.DoesNotContain(LevelGenerator.instance.sections, s => s.attributes.Contains(SectionAttribute.tutorial));
	}

	// Background colours.
	[Fact]
	public void SkyFollowsTheDayAndTheUltraOverlay()
	{
		Begin();
		Do("wait 1");
		BackgroundColorManager colors = BackgroundColorManager.instance;
		SkyColors sky = Find<SkyColors>("Sky");
		// With a 2 s day, 1 s in the sky is halfway through, so sky red and star and cloud alpha
		// are all about 0.5.
		colors.dayDuration = 2;
		Do("send ViewMenu StartGameImmediately", "wait 1");
		Assert.Equal(0.5f, sky.sky.color.r, 1);
		Assert.Equal(0.5f, sky.stars[0].color.a, 1);
		Assert.Equal(0.5f, sky.clouds[0].color.a, 1);
		Assert.Equal(sky.sky.color, colors.skyMaterial.GetColor("_Tint"));
		// The ultra overlay turns the sky overlay and sea white and hides stars and clouds.
		Do("send UltraxModeManager ToggleUltraxMode", "wait 0.1");
		Assert.Equal(Color.white, sky.overlay.color);
		Assert.Equal(Color.white, colors.seaMaterial.GetColor("_OverlayCol"));
		Assert.Equal(0f, sky.stars[0].color.a + sky.clouds[0].color.a);
	}

	[Fact]
	public void MenuBlurFadesAndHidesTheLabel()
	{
		Begin();
		Do("wait 2");
		Blur blur = Camera.main.GetComponent<Blur>();
		UIWidget tap = Find<UIWidget>("TapToStart"), stretched = Find<UIWidget>("MenuBackground");
		// With this offset and tab width, the stretched background must come out 380 wide.
		Find<UICustomStretch>("MenuBackground").offset = new Vector2(20.7f, 10);
		ViewMenu.instance.openMenuTab.width = 400;
		Do("send ViewMenu ExpandMenu", "wait 0.5");
		// At 0.5 s the blur is still ramping; by 1.1 s it holds 0.5 spread with 5 iterations and
		// the tap label is hidden.
		Assert.True(blur.enabled && blur.blurSpread > 0.1f && blur.blurSpread < 0.4f);
		Do("wait 0.6");
		Assert.Equal(0.5f, blur.blurSpread, 3);
		Assert.Equal(5, blur.iterations);
		Assert.Equal(0f, tap.alpha);
		Assert.Equal(380, stretched.width);
		// Collapsing the menu switches the blur off and brings the label back.
		Do("send ViewMenu ExpandMenu", "wait 1.1");
		Assert.False(blur.enabled);
		Assert.Equal(1f, tap.alpha);
	}

	[Fact]
	public void RunStartFadesScrollsAndSortsTheScene()
	{
		Begin();
		Do("wait 1", "send ViewMenu StartGameImmediately", "wait 0.25");
		SpriteRenderer panel = Find<SpriteRenderer>("ScreenFadePanel");
		// A quarter second in, the fade panel is about half faded.
		Assert.Equal(0.5f, panel.color.a, 1);
		Assert.False(ScreenFade.instance.IsFadeCompleted());
		Camera clone = Find<Camera>("Foreground Camera");
		// The foreground camera matches the main camera's size to within 0.2.
		Assert.Equal(Camera.main.orthographicSize, clone.orthographicSize, 0.2f);
		SpriteRenderer[] tiles = GameObject.Find("Overlay").GetComponentsInChildren<SpriteRenderer>();
		Assert.Equal(4, tiles.Length);
		Assert.All(tiles, t => Assert.Equal(0f, t.color.a));
		float x = tiles[1].transform.localPosition.x;
		Do("wait 0.5", "send Overlay Show");
		Assert.Equal(0f, panel.color.a);
		Assert.True(ScreenFade.instance.IsFadeCompleted());
		// The tiles have moved left by 0.2 × 30 = 6 units and are fully shown.
		Assert.Equal(x - 0.2f * 30, tiles[1].transform.localPosition.x, 1);
		Assert.All(tiles, t => Assert.Equal(1f, t.color.a));
		// Rounded, the four tiles sit 40 units apart: -21, 19, 59, 99.
		Assert.Equal(new[] { -21, 19, 59, 99 }, tiles.Select(t => (int)System.Math.Round(t.transform.localPosition.x)).OrderBy(v => v));
		GameObject splash = GameObject.Find("Splash");
		Assert.Equal("Foreground", splash.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(new Vector4(0.25f, 0.125f, 0.375f, 0.25f), splash.GetComponent<Renderer>().material.GetVector("_MinMaxUVs"));
		Assert.Equal("Background", Find<SpriteRenderer>("Hills").sortingLayerName);
	}

	[Fact]
	public void RewardAndTapHintComeAndGo()
	{
		Begin();
		Do("wait 1");
		UIReward reward = UIReward.instance;
		// The reward is on screen at 0.6 s and has moved off with its label cleared by 1.6 s.
		reward.ShowReward("BONUS", 500, 1f);
		Do("wait 0.6");
		Assert.Equal(0f, reward.transform.localPosition.y);
		Assert.Contains("500", reward.rewardLabel.text);
		Do("wait 1");
		Assert.Equal(-500f, reward.transform.localPosition.y);
		Assert.Equal("", reward.rewardLabel.text);
		UISuperTiplerTap tap = UISuperTiplerTap.instance;
		Do("send UISuperTiplerTap Show", "wait 0.32");
		Assert.True(tap.root.activeSelf);
		// The hint fades in: hand alpha 0.2 at 0.32 s, background 0.05 at 0.52 s; starting a run
		// hides it.
		Assert.Equal(0.2f, tap.hand.alpha, 3);
		Do("wait 0.2");
		Assert.Equal(0.05f, tap.background.alpha, 3);
		Do("send ViewMenu StartGameImmediately", "wait 0.1");
		Assert.False(tap.root.activeSelf);
	}

	// The editor tools in the start's scene, run by the editor's message.
	[Fact]
	public void EditorToolsDistributeCopies()
	{
		Begin();
		Transform path = GameObject.Find("DistributeOnPath/Nodes").transform, poly = GameObject.Find("DistributeOnPolygon/Nodes").transform;
		string[] onPath = { "0 0 0", "1 2.5 0", "2 5 0", "3 6 1.5" };
		Do("send DistributeOnPath Distribute", "send DistributeOnPolygon Distribute", "wait 0.1");
		// The path tool names its nodes and places them along the path.
		Assert.Equal(onPath, path.Cast<Transform>().Select(t => t.name + " " + t.position.x + " " + t.position.y));
		// The polygon tool fills nine nodes on a 2-unit grid, named in order, with node 0 at world
		// x 12.
		Assert.Equal(new[] { "2 0", "4 0", "6 0", "2 2", "4 2", "6 2", "2 4", "4 4", "2 6" },
			poly.Cast<Transform>().Select(t => t.localPosition.x + " " + t.localPosition.y));
		Assert.Equal("8", poly.GetChild(8).name);
		Assert.Equal(12f, poly.GetChild(0).position.x);

		// Distributing again gives the same nodes, and node 3 answers a message.
		Do("send DistributeOnPath Distribute", "wait 0.1", "send DistributeOnPath/Nodes/3 X");
		Assert.Equal(onPath, path.Cast<Transform>().Select(t => t.name + " " + t.position.x + " " + t.position.y));
		StringWriter output = new StringWriter();
		// A fifth node does not exist, so the command reports no active object.
		Commands.Execute("send DistributeOnPath/Nodes/4 X", output);
		Assert.StartsWith("error: no active object", output.ToString());
	}
}
