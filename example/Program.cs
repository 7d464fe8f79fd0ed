using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The start: does Unity's part for the scripts. Builds each scene's objects in code, as the scene
/// files would, runs frames and passes typed commands on, then prints the screen as text.
/// Usage: dotnet run --project example -- PLAYERS TEAMSIZE SEED
/// </summary>
public static class Program {
	public static JetmaniaRuleManager rules;
	public static Transform ball;
	public static Camera frameCamera, followCamera;
	/// <summary>
	/// Created once in Start and kept across loads by MusicManager, so Screen can read it on every
	/// level.
	/// </summary>
	public static AudioSource music;

	public static void Main (string[] args) {
		// Fewer than three arguments, or one that is not an integer, throws before anything
		// starts.
		Start(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]));
		// Each line runs one command and then prints the whole screen; the run ends at end of
		// input.
		for (string line; (line = Console.ReadLine()) != null; ) {
			Command(line);
			Console.WriteLine(Screen());
		}
	}

	public static void Start (int players, int teamSize, int seed) {
		Engine.Start(level => {
			if (level == "Jetmania Title")
				Title(players, teamSize);
			else
				Match();
		});
		// Seeding after Engine.Start and before any level loads makes a given SEED repeat the same
		// random draws.
		UnityEngine.Random.InitState(seed);
		music = Add<AudioSource>("Music Manager", "Music Manager");
		// This is added outside a load, so AddComponent runs MusicManager's Awake at once and
		// marks the object kept, and LoadLevel does not drop it.
		var manager = music.gameObject.AddComponent<MusicManager>();
		manager.mainMusic = new AudioClip { name = "Main Music" };
		manager.winMusic = new AudioClip { name = "Win Music" };
		Application.LoadLevel("Jetmania Title");
	}

	/// <summary>
	/// Runs inside LoadLevel while Application.loading is set, so AddComponent calls no Awake here;
	/// LoadLevel wakes these objects after the loader returns.
	/// </summary>
	static void Title (int players, int teamSize) {
		var options = Add<JetmaniaPlayerManager>("Jetmania Player Manager", "Jetmania Player Manager");
		options.numberofPlayers = players;
		options.teamSize = teamSize;
		// As a prefab this object is not in the scene list, so tag lookups don't find it and its
		// behaviour gets no Awake unless Instantiate copies it.
		options.adManagerPrefab = new GameObject("Ad Manager", true) { tag = "Ad Manager" };
		options.adManagerPrefab.AddComponent<JetmaniaAdManager>();
	}

	static void Match () {
		ball = new GameObject("Football") { tag = "Football" }.transform;
		frameCamera = Add<Camera>("Main Camera");
		frameCamera.gameObject.AddComponent<CameraFrame>();
		followCamera = Add<Camera>("Zoom Camera");
		followCamera.gameObject.AddComponent<SmoothFollow2D>();
		// Both cameras start at the same size; the zoom test expects the follow camera to ease
		// back to near 10.88.
		frameCamera.orthographicSize = followCamera.orthographicSize = 10.88f;
		rules = Add<JetmaniaRuleManager>("Rule Manager");
		// Seconds. The tests expect "89 secs" after one second at normal speed.
		rules.matchTime = 90;
		rules.scoreBoard = Fill(Add<Scoreboard>("Scoreboard"));
		rules.interfaceController = Fill(Add<UserInterfaceController>("HUD"));
		rules.teamManager = Add<TeamManagerScript>("Team Manager");
		rules.teamManager.Player1KitColor = new Color(1, 0, 0);
		rules.teamManager.Player2KitColor = new Color(0, 0, 1);
		rules.asteroidManager = Add<AsteroidManager>("Asteroid Manager");
		rules.weatherManager = Add<WeatherManager>("Weather Manager");
		// Each side always gets three characters, whatever TEAMSIZE is.
		rules.player1Players = Team();
		rules.player2Players = Team();
		// FindGameObjectsWithTag counts only active scene objects, so Screen reports false once
		// the Player 2 set is hidden or destroyed.
		Add<UISprite>("Fly", "Player 1 Buttons");
		Add<UISprite>("Fly", "Player 2 Buttons");
		rules.scoreManagerPrefab = new GameObject("Score Manager", true) { tag = "Score Manager" };
		rules.scoreManagerPrefab.AddComponent<ScoreManager>();
		rules.fireworkPrefab = new GameObject("Firework", true) { tag = "Firework" };
	}

	static T Add<T> (string name, string tag = "Untagged") where T : Component, new() =>
		new GameObject(name) { tag = tag }.AddComponent<T>();

	// Joins each label of the widget holder to a label, and each of its objects to a sprite.
	static T Fill<T> (T holder) {
		// GetFields sees public fields only. Fields of any type other than UILabel or GameObject,
		// such as NumberOfPlayers, keep their values. Each GameObject field gets a sprite's
		// object, so code can tint it through GetComponent<UISprite>.
		foreach (var field in typeof(T).GetFields())
			if (field.FieldType == typeof(UILabel))
				field.SetValue(holder, Add<UILabel>(field.Name));
			else if (field.FieldType == typeof(GameObject))
				field.SetValue(holder, Add<UISprite>(field.Name).gameObject);
		return holder;
	}

	/// <summary>
	/// Each character object carries TFHealthController and JetpackMainCharacter2D, and its health
	/// bar is a separate sprite object.
	/// </summary>
	static GameObject[] Team () => Enumerable.Range(0, 3).Select(i => {
		var character = Add<TFHealthController>("Character");
		character.gameObject.AddComponent<JetpackMainCharacter2D>();
		character.healthBar = Add<UISprite>("Health Bar");
		return character.gameObject;
	}).ToArray();

	public static void Command (string line) {
		// A missing argument throws IndexOutOfRangeException, and a bad number throws
		// FormatException.
		var word = line.Split(' ');
		switch (word[0]) {
		case "play": // the title's play button, pressed once the title has started
			// One frame first, so the title's behaviours get Start before the level changes.
			Engine.Frame();
			Application.LoadLevel("Jetmania Main");
			break;
		case "wait":
			// Counts 60 frames per second, truncated: "wait 0.1" gives 6 frames and "wait 1.5"
			// gives 90. At timeScale 0.5, "wait 1" advances Time.time by only 0.5.
			for (var frames = (int)(float.Parse(word[1]) * 60); frames > 0; frames--)
				Engine.Frame();
			break;
		case "kill": // as the character's own script does when it dies
			var team = int.Parse(word[1]);
			// Team 1 picks player1Players and any other number picks side 2. The index must be 0
			// to 2.
			var character = (team == 1 ? rules.player1Players : rules.player2Players)[int.Parse(word[2])];
			// The flag is set before PlayerDeath runs, so the rule manager already sees this
			// character as dead.
			character.GetComponent<JetpackMainCharacter2D>().isDead = true;
			rules.PlayerDeath(team, character);
			break;
		case "ball":
			ball.position = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
			break;
		case "zoom":
			followCamera.GetComponent<SmoothFollow2D>().ChangeTarget(ball.gameObject);
			break;
		default: // as the HUD's buttons do
			// This is false before the first match and after a load has destroyed the rule
			// manager, so on the title only the ad manager gets the message.
			if (rules)
				rules.gameObject.SendMessage(word[0]);
			GameObject.FindGameObjectWithTag("Ad Manager")?.SendMessage(word[0]);
			break;
		}
	}

	public static string Screen () {
		var screen = $"level: {Application.loadedLevelName}\n";
		// A destroyed rule manager compares false, so after returning to the title only the lines
		// below are printed.
		if (rules) {
			var board = rules.scoreBoard;
			var ui = rules.interfaceController;
			screen += $"state: {rules.currentState}\n" +
				$"score: {board.lblPlayer1.text} {board.lblPlayer1Score.text} - {board.lblPlayer2Score.text} {board.lblPlayer2.text}\n" +
				$"time: {board.lblTimeLeft.text}\nconditions: {ui.lblConditions.text}\nstart title: {ui.lblStartTitle.text}\n" +
				$"goal: {ui.lblGoal.text} (panel {Shown(ui.goalPanel)})\ngame over: {ui.lblGameOver.text} (panel {Shown(ui.gameOverPanel)})\n" +
				$"team 1: {Characters(rules.player1Players)}\nteam 2: {Characters(rules.player2Players)}\n" +
				$"player 2 buttons: {GameObject.FindGameObjectsWithTag("Player 2 Buttons").Length > 0}\n" +
				$"cameras: {View(frameCamera)}, {View(followCamera)}\n";
		}
		// The banner reads "hidden" when it is loaded but not shown, and "none" when it is
		// neither.
		return screen + $"time scale: {Time.timeScale}; gravity: {Physics2D.gravity.y}\n" +
			$"ads: {Advertisement.gameId}, banner {(Advertisement.Banner.isShown ? "shown" : Advertisement.Banner.isLoaded ? "hidden" : "none")}, {Advertisement.adsShown} shown\n" +
			$"recording: {Everyplay.isRecording}, replays {Everyplay.replaysPlayed}; music: {(music.isPlaying ? music.clip.name : "none")}\n";
	}

	static string Shown (GameObject g) => g.activeSelf ? "shown" : "hidden";

	/// <summary>
	/// One entry per character, including inactive ones, separated by " | ".
	/// </summary>
	static string Characters (GameObject[] team) => string.Join(" | ", team.Select(g => {
		var c = g.GetComponent<JetpackMainCharacter2D>();
		return $"{(g.activeSelf ? "active" : "hidden")} {(c.isCPU ? "CPU" : "human")} {(c.isDead ? "dead" : "alive")} bar {Shown(g.GetComponent<TFHealthController>().healthBar.gameObject)}";
	}));

	/// <summary>
	/// Up to two decimals: 3.5 prints as 3.5 and 10.88 as 10.88.
	/// </summary>
	static string View (Camera c) => $"({c.transform.position.x:0.##}, {c.transform.position.y:0.##}) size {c.orthographicSize:0.##}";
}
