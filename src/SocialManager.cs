/*
 * Tracks achievements and leaderboards locally and reports them to the active social service.
 * SocialManager loads both from CSV assets in Start and links each one to StatsManager stats.
 * Achievements subscribe to their stats' change events and check their targets, while leaderboards
 * are updated on game over. Earned and dirty flags are stored in PlayerPrefs. Any entry whose
 * report did not succeed stays dirty and is sent again after a successful authentication.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// One achievement built from a CSV row. stats and targetValues are parallel arrays matched by
/// index.
/// </summary>
[Serializable] 
public class AchievementProxy
{
	public string id;
	public string id_Platform;
	public string title;
	public string desc_PreEarned;
	public string desc_PostEarned;
	public int points;
	public Stat[] stats;
	public float[] targetValues;

	public bool isEarned;
	/// <summary>
	/// True while the earned state has not been confirmed by the online service.
	/// </summary>
	public bool isNetworkDirty;

	public delegate void OnEarnedHandler(AchievementProxy achievement);
	public event OnEarnedHandler OnEarned;

	public void Init ()
	{
		SetEarned (PlayerPrefs.GetInt ("Achievement." + id, 0) == 1);
		// A dirty flag that was never saved defaults to 1, so an achievement that was never
		// reported is treated as pending.
		SetNetworkDirty (PlayerPrefs.GetInt ("Achievement." + id +  ".NetworkDirty", 1) == 1);
	}

	/// <summary>
	/// Runs on any change to any linked stat. The arguments are ignored because Check re-reads
	/// every stat.
	/// </summary>
	public void OnStatChanged(Stat stat, float value)
	{
		if (!isEarned) 
		{
			Check();
		}
	}

	public void SetEarned(bool isEarned)
	{
		this.isEarned = isEarned;
		PlayerPrefs.SetInt ("Achievement." + id, isEarned ? 1 : 0);
	}
	
	public void SetNetworkDirty(bool isNetworkDirty)
	{
		this.isNetworkDirty = isNetworkDirty;
		PlayerPrefs.SetInt ("Achievement." + id + ".NetworkDirty", isNetworkDirty ? 1 : 0);
	}

	public bool Check ()
	{
		if (this.isEarned) 
		{
			return true;
		}

		for (int i = 0; i < this.stats.Length; i++) 
		{
			Stat stat = this.stats [i];
			float targetValue = this.targetValues [i];

			// Max and None stats pass at or above the target, and Min stats pass only strictly
			// below it. For example, a Max stat at 50 against a target of 50 passes, while a Min
			// stat at 50 against 50 fails. Every pair must pass before the achievement is earned.
			if (stat.type == Stat.Type.Max || stat.type == Stat.Type.None) 
			{
				if (stat.value < targetValue) 
				{
					return false;
				}
			} 
			else if (stat.type == Stat.Type.Min) 
			{
				if (stat.value >= targetValue) 
				{
					return false;
				}
			}
		}

		// Earned and dirty are saved before OnEarned runs. If the report then fails, the
		// achievement stays queued for UpdateAchievementsOnServer.
		SetEarned (true);
		SetNetworkDirty (true);

		if (OnEarned != null) 
		{
			OnEarned (this);
		}

		return true;
	}

	public void ReportToServer()
	{
		DebugOnly.Log ("Reporting achievement '" + id + "' to server");
		// An empty platform id skips reporting, and the dirty flag stays set.
		if (id_Platform.Length > 0)
		{
			// Progress 100 marks the achievement as fully complete. The dirty flag is cleared only
			// in the success callback.
			Social.ReportProgress (id_Platform, 100, result => {
				if (result)
				{
					DebugOnly.Log ("Successfully reported achievement progress for '" + id + "' (PlatformId=" + id_Platform + ")");
					SetNetworkDirty (false);
				} else {
					DebugOnly.Log ("Failed to report achievement or '" + id + "' (PlatformId=" + id_Platform + ")");
				}
			});
		}
	}
}

[Serializable]
public class LeaderboardProxy
{
	public string id;
	public string title;
	public string id_Platform;

	public Stat stat;

	public int value;

	public bool isNetworkDirty;

	public void Update ()
	{
		// Only a higher score replaces the stored value. The stat is truncated to an int, so 12.9
		// becomes 12.
		int statValue = (int)stat.value;
		if (this.value < statValue)
		{
			this.value = statValue;
			PlayerPrefs.SetInt ("Leaderboard." + this.id, statValue);
			SetNetworkDirty (true);

			// The report is tried right away. If it fails, the dirty flag keeps it for
			// UpdateLeaderboardsOnServer.
			ReportToServer ();
		}
	}

	public void SetNetworkDirty(bool isNetworkDirty)
	{
		this.isNetworkDirty = isNetworkDirty;
		PlayerPrefs.SetInt ("Leaderboard." + id + ".NetworkDirty", isNetworkDirty ? 1 : 0);
	}

	public void ReportToServer()
	{
		DebugOnly.Log ("Reporting " + this.value.ToString () + " to online leaderboard'" + id + "' (PlatformId=" + id_Platform + ")");
		if (id_Platform.Length > 0)
		{
			Social.ReportScore (this.value, id_Platform, result => {
				if (result)
				{
					DebugOnly.Log ("Successfully reported leaderboard value for '" + id + "' (PlatformId=" + id_Platform + ")");
					SetNetworkDirty (false);
				} else {
					DebugOnly.Log ("Failed to report leaderboard value for '" + id + "' (PlatformId=" + id_Platform + ")");
				}
			});
		}
	}
}

public class SocialManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other objects can reach it from their Start.
	/// </summary>
	public static SocialManager instance;

	public static AchievementPopup popupUI;

	public TextAsset achievementsCSVFile;
	public List<AchievementProxy> achievements;

	public TextAsset leaderboardsCSVFile;
	public List<LeaderboardProxy> leaderboards;

	void Awake ()
	{
		instance = this;

		achievements = new List<AchievementProxy> ();
	}

	/// <summary>
	/// Both loaders resolve stat ids through StatsManager.instance, so without it nothing is loaded
	/// and both lists stay empty.
	/// </summary>
	void Start () 
	{
		if (StatsManager.instance == null) 
		{
			DebugOnly.LogError ("StatsManager not initialised before SocalManager!");
			return;
		}

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activates Play Games as the Social platform before any achievement or leaderboard calls
		// Social.
		PlayGamesPlatform.Activate();

		LoadAchievements();
		LoadLeaderboards ();

		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (false);
	}
	
	void Update () 
	{
		
	}

	public void OnGameOver()
	{
		// Pushes each leaderboard's current stat value. Update itself ignores values that are not
		// higher than the stored one.
		for (int i = 0; i < leaderboards.Count; i++) 
		{
			LeaderboardProxy leaderboard = leaderboards[i];
			leaderboard.Update();
		}
	}

	private void LoadLeaderboards()
	{
		leaderboards = new List<LeaderboardProxy> ();

		// Read CSV
		List <Dictionary <string,object>> data = ParseCSV.parse(leaderboardsCSVFile.text);
		// ParseCSV gives one dictionary per row, read here by column name.
		foreach(Dictionary<string,object> leaderboardData in data)
		{
			LeaderboardProxy leaderboard = new LeaderboardProxy();
			leaderboard.id = (string)leaderboardData["id"];
			leaderboard.id_Platform = (string)leaderboardData["id_iOSGameCenter"];
			leaderboard.id_Platform = (string)leaderboardData["id_GooglePlayServices"];
			leaderboard.title = (string)leaderboardData["title"];

			string statId = (string)leaderboardData["statId"];
			// A missing stat id drops the leaderboard, as LoadAchievements drops an achievement.
			Stat stat = StatsManager.instance.GetStatById(statId);
			if (stat == null)
			{
				DebugOnly.LogError("Leaderboard '" + leaderboard.id + "' unable to find required statistic '" + statId + "'");
				continue;
			}
			leaderboard.stat = stat;

			leaderboards.Add (leaderboard);

			string debugString = ("Leaderboard: " + leaderboard.id + "\n");
			debugString += ("\t title:" + leaderboard.title + "\n");
			debugString += ("\t statId:" + stat.id + "\n");
			DebugOnly.Log (debugString);
		}
	}

	private void LoadAchievements()
	{
		// Read CSV
		List <Dictionary <string,object>> data = ParseCSV.parse(achievementsCSVFile.text);
		foreach(Dictionary<string,object> achievementData in data)
		{
			AchievementProxy achievement = new AchievementProxy();
			achievement.id = (string)achievementData["id"];
			achievement.id_Platform = (string)achievementData["id_iOSGameCenter"];
			achievement.id_Platform = (string)achievementData["id_GooglePlayServices"];
			achievement.title = (string)achievementData["title"];
			achievement.desc_PreEarned = (string)achievementData["before_earned_description"];
			achievement.desc_PostEarned = (string)achievementData["after_earned_description"];
			achievement.points = int.Parse((string)achievementData["points"]);

			// statIds and targetValues are comma-separated lists paired by position. For example,
			// "a,b" with "10,0.5" pairs stat a with 10 and stat b with 0.5.
			string[] statIdStrings = ((string)achievementData["statIds"]).Split (new char[] { ',' });
			achievement.stats = new Stat[statIdStrings.Length];
			bool allStatsFound = true;
			for (int i = 0; i < statIdStrings.Length; i++) 
			{
				Stat stat = StatsManager.instance.GetStatById(statIdStrings[i]);
				if (stat == null) 
				{
					DebugOnly.LogError("Achievement '" + achievement.id + "' unable to find required statistic '" + statIdStrings[i] + "'");
					allStatsFound = false;
					// Stops at the first missing stat; handlers already attached for earlier stats
					// are removed, as the achievement is dropped.
					for (int j = 0; j < i; j++)
					{
						achievement.stats[j].OnChanged -= new Stat.OnChangedHandler(achievement.OnStatChanged);
					}
					break;
				} 
				else 
				{
					// Each stat that is found gets the handler at once, so a later rejection must
					// unsubscribe it again.
					stat.OnChanged += new Stat.OnChangedHandler(achievement.OnStatChanged);
					achievement.stats[i] = stat;
				}
			}

			if (!allStatsFound) {
				continue;
			}

			string[] targetValueStrings = ((string)achievementData["targetValues"]).Split (new char[] { ',' });
			float[] targetValues = new float[targetValueStrings.Length];
			for (int i = 0; i < targetValueStrings.Length; i++) 
			{
				// Parsed with the invariant culture, so a dot is the decimal separator on every device.
				targetValues[i] = float.Parse(targetValueStrings[i], System.Globalization.CultureInfo.InvariantCulture);
			}

			achievement.targetValues = targetValues;

			// A count mismatch drops the achievement and detaches its handlers, so a dropped entry
			// never reacts to stat changes.
			if (achievement.stats.Length != achievement.targetValues.Length) 
			{
				DebugOnly.LogError("Achievement '" + achievement.id + "' number of target values(" + achievement.targetValues.Length + ") != number of target statistic ids (" + achievement.stats.Length + ")");
				foreach (Stat stat in achievement.stats)
				{
					stat.OnChanged -= new Stat.OnChangedHandler(achievement.OnStatChanged);
				}
			} 
			else 
			{
				// Init restores the saved flags without raising OnEarned. Only a later Check can
				// raise it.
				achievement.Init ();
				achievement.OnEarned += OnAchievementEarned;
				achievements.Add (achievement);

				string debugString = ("Achievement: " + achievement.id + "\n");
				debugString += ("\t isEarned:" + achievement.isEarned + "\n");
				debugString += ("\t isNetworkDirty:" + achievement.isNetworkDirty + "\n");
				debugString += ("\t title:" + achievement.title + "\n");
				foreach (Stat stat in achievement.stats)
				{
					debugString += ("\t statId:" + stat.id + "\n");
				}
				foreach (float value in achievement.targetValues)
				{
					debugString += ("\t targetValue:" + value + "\n");
				}
				DebugOnly.Log (debugString);
			}
		}
	}

	private void OnAchievementEarned(AchievementProxy achievement)
	{
		// The popup is optional. The report to the server happens whether or not a popup UI is
		// registered.
		if (popupUI != null) 
		{
			popupUI.ShowAchievement(achievement);
		}

		achievement.ReportToServer ();
	}

	public void UpdateAchievementsOnServer()
	{
		for (int i = 0; i < achievements.Count; i++) 
		{
			AchievementProxy achievement = achievements[i];
			if (achievement.isEarned && achievement.isNetworkDirty)
			{
				// Make sure it is reported to online service
				achievement.ReportToServer();
			}
		}
	}

	private void UpdateLeaderboardsOnServer()
	{
		for (int i = 0; i < leaderboards.Count; i++) 
		{
			LeaderboardProxy leaderboard = leaderboards[i];
			// A value of zero is never reported, even when it is dirty.
			if (leaderboard.value > 0 && leaderboard.isNetworkDirty)
			{
				// Make sure it is reported to online service
				leaderboard.ReportToServer();
			}
		}
	}

	public void Authenticate()
	{
		// Completion arrives asynchronously in ProcessAuthentication.
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	// This function gets called when Authenticate completes
	// Note that if the operation is successful, Social.localUser will contain data from the server. 
	void ProcessAuthentication(bool success) 
	{
		if (success) 
		{
			DebugOnly.Log ("Authenticated, updating achievements");

			UpdateLeaderboardsOnServer();
			UpdateAchievementsOnServer();
		} 
		else 
		{
			DebugOnly.Log ("Failed to authenticate " + Social.localUser.state.ToString());
		}
	}

	public void ResetAllAchievements()
	{
		DebugOnly.Log ("RESETTING ACHIEVEMENTS");
		GameCenterPlatform.ResetAllAchievements(resetResult => {
			if(resetResult)
			{
				DebugOnly.Log ("Reset done.");
			} else 
			{
				DebugOnly.Log ("Reset failed.");
			}
		});

		// Only the local earned flag is cleared. The network dirty flags stay as they were.
		for (int i = 0; i < achievements.Count; i++) 
		{
			AchievementProxy achievement = achievements[i];
			achievement.SetEarned(false);
		}
	}

	public void ShowLeaderboardUI () 
	{
		//Ensure Authentication
		if (!Social.localUser.authenticated)
		{
			// When the user is not signed in, this only starts authentication. The UI appears only
			// on a later call.
			Authenticate();
			return;
		}

		Debug.Log ("Showing leaderboard UI");
		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievementsUI () 
	{
		//Ensure Authentication
		if (!Social.localUser.authenticated)
		{
			Authenticate();
			return;
		}

		Debug.Log ("Showing achievements UI");
		Social.ShowAchievementsUI();
	}
}
