/*
 * xUnit tests that drive the example through Program.Start and Program.Command, then check the
 * scoreboard, HUD, characters, cameras and the ad, replay and music stubs. Play resets the static
 * ad and replay state that Engine.Start does not clear, starts the program and enters the match.
 * Do runs commands in order, so each "wait" advances a counted number of frames. A test must call
 * Play before it reads Rules, Board or Hud, since these follow Program.rules.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using State = JetmaniaRuleManager.GameState;

// The engine stand-in is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the example's start, scenes and commands. Seed 3 gives a first round at normal speed.
public class JetmaniaTests {
	static JetmaniaRuleManager Rules => Program.rules;
	static Scoreboard Board => Program.rules.scoreBoard;
	static UserInterfaceController Hud => Program.rules.interfaceController;

	static void Play (int players = 1, int teamSize = 1, int seed = 3) {
		// Engine.Start resets only engine state, so ad and replay counts would otherwise carry
		// over from earlier tests.
		Advertisement.gameId = null;
		Advertisement.adsShown = 0;
		Advertisement.Banner.isShown = Advertisement.Banner.isLoaded = false;
		Everyplay.isRecording = Everyplay.hasRecording = false;
		Everyplay.replaysPlayed = 0;
		Program.Start(players, teamSize, seed);
		// Six frames into the match, so its behaviours have run Start before any assertion.
		Do("play", "wait 0.1");
	}

	static void Do (params string[] commands) {
		foreach (var command in commands)
			Program.Command(command);
	}

	/// <summary>
	/// For example "1-0" after side 1 wins a round.
	/// </summary>
	static string Score => Board.lblPlayer1Score.text + "-" + Board.lblPlayer2Score.text;

	// Team 2 loses three rounds of one.
	static void WinMatch () => Do("kill 2 0", "Reset", "wait 0.1", "kill 2 0", "Reset", "wait 0.1", "kill 2 0");

	[Fact]
	public void CameraFramesTheBall () {
		Play();
		Do("ball 1 3", "wait 0.1");
		var position = Program.frameCamera.transform.position;
		// Ball (1, 3) is expected to put the frame camera at exactly (3.5, 0.25, -10).
		Assert.Equal((3.5f, 0.25f, -10f), (position.x, position.y, position.z));
		Do("ball 1 -2", "wait 0.1");
		// Ball y -2 is expected to move the camera y to -0.25.
		Assert.Equal(-4 + 3.75f, Program.frameCamera.transform.position.y);
	}

	[Fact]
	public void ZoomsOnTheBallForTwoSecondsThenEasesBack () {
		Play();
		// One second of frames leaves the follow camera between its start and the ball. Three more
		// seconds take it back near the origin and near full size.
		Do("ball 5 8", "zoom", "wait 1");
		var camera = Program.followCamera;
		Assert.InRange(camera.transform.position.x, 4, 5);
		Assert.InRange(camera.transform.position.y, 7, 8);
		Assert.InRange(camera.orthographicSize, 6, 9);
		Do("wait 3");
		Assert.InRange(camera.transform.position.x, 0, 0.5f);
		Assert.InRange(camera.transform.position.y, -0.5f, 0.5f);
		Assert.InRange(camera.orthographicSize, 10.5f, 10.88f);
	}

	[Fact]
	public void OptionsAndOneAdManagerReachTheMatch () {
		Play(1, 2);
		Assert.Equal("CPU", Board.lblPlayer2.text);
		// TEAMSIZE 2 set on the title reaches the match as two active characters on side 1.
		Assert.Equal(2, Rules.player1Players.Count(p => p.activeSelf));
		var adManager = GameObject.FindGameObjectWithTag("Ad Manager");
		Do("LoadTitleMenu", "wait 0.1");
		// Returning to the title must leave exactly the same ad manager object, with no second
		// copy.
		Assert.Same(adManager, GameObject.FindGameObjectsWithTag("Ad Manager").Single());
	}

	[Fact]
	public void AdsBannerAndFullscreenAd () {
		Play();
		Assert.Equal("YOUR_UNITY_ADS_ANDROID_GAME_ID", Advertisement.gameId);
		Assert.True(Advertisement.Banner.isShown);
		Do("HideBanner");
		Assert.False(Advertisement.Banner.isShown);
		Assert.True(Advertisement.Banner.isLoaded);
		Do("DestroyBanner");
		Assert.False(Advertisement.Banner.isLoaded);
		WinMatch();
		// No fullscreen ad appears right after the deciding death; one appears after another
		// second of frames.
		Assert.Equal(0, Advertisement.adsShown);
		Do("wait 1");
		Assert.Equal(1, Advertisement.adsShown);
	}

	[Fact]
	public void OnePlayerRoundStarts () {
		Play();
		// With one player the Player 2 buttons are gone and all of side 2 is CPU.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player 2 Buttons"));
		Assert.Single(GameObject.FindGameObjectsWithTag("Player 1 Buttons"));
		Assert.All(Rules.player2Players, p => Assert.True(p.GetComponent<JetpackMainCharacter2D>().isCPU));
		Assert.Equal("CPU", Board.lblPlayer2.text);
		Assert.Equal("0-0", Score);
		Assert.Equal("First to 3 wins!", Hud.lblStartTitle.text);
		Assert.False(Hud.loadingPanel.activeSelf || Hud.goalPanel.activeSelf || Hud.gameOverPanel.activeSelf);
		Assert.Equal("Low Gravity - Normal Speed - No Asteroids", Hud.lblConditions.text);
		Assert.True(Everyplay.isRecording);
	}

	[Fact]
	public void ClockCountsDownToADraw () {
		Play();
		Do("wait 1");
		// 60 frames at normal speed (seed 3) take one second off 90.
		Assert.Equal("89 secs", Board.lblTimeLeft.text);
		Do("wait 2", "HideBanner");
		Assert.Equal("87 secs", Board.lblTimeLeft.text);
		// 3 + 87 = 90 seconds reach zero and end the round as a draw, with the banner shown again.
		// Recording stops only within the next 1.5 seconds.
		Do("wait 87");
		Assert.Equal(State.Draw, Rules.currentState);
		Assert.Equal("Draw", Hud.lblGoal.text);
		Assert.True(Hud.goalPanel.activeSelf);
		Assert.True(Advertisement.Banner.isShown);
		Assert.True(Everyplay.isRecording);
		Do("wait 1.5");
		Assert.False(Everyplay.isRecording);
	}

	[Fact]
	public void DeathsScoreRoundsAndTheThirdEndsTheMatch () {
		Play();
		Do("kill 2 0", "wait 0.1");
		Assert.All(Rules.player1Players.Concat(Rules.player2Players),
			p => Assert.False(p.GetComponent<TFHealthController>().healthBar.gameObject.activeSelf));
		// A round win halves the time scale, so later waits cover half as much game time.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("Player 1 wins the round", Hud.lblGoal.text);
		Assert.Equal(Rules.teamManager.Player1KitColor, Hud.goalBanner.GetComponent<UISprite>().color);
		Assert.Equal("1-0", Score);
		Do("Reset", "wait 0.1", "kill 2 0");
		// The second win only scores; the third ends the match.
		Assert.Equal(State.Scored, Rules.currentState);
		Do("Reset", "wait 0.1", "kill 2 0");
		Assert.Equal(State.GameOver, Rules.currentState);
		Assert.True(Hud.gameOverPanel.activeSelf);
		Assert.Equal("Player 1 wins!!!", Hud.lblGameOver.text);
		Assert.Equal("Win Music", Program.music.clip.name);
		for (var second = 0; second < 20; second++) {
			Do("wait 1");
			// Between one and five fireworks are active each second, and exactly five remain after
			// 20 seconds.
			Assert.InRange(GameObject.FindGameObjectsWithTag("Firework").Length, 1, 5);
		}
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Firework").Length);
	}

	[Fact]
	public void PauseStopsTheClock () {
		Play();
		Do("wait 1", "Pause");
		var shown = Board.lblTimeLeft.text;
		Do("wait 3");
		// While paused the clock label stays the same over 180 frames.
		Assert.Equal(shown, Board.lblTimeLeft.text);
		Do("UnPause", "wait 0.1");
		Assert.NotEqual(shown, Board.lblTimeLeft.text);
	}

	[Fact]
	public void ResetRematchAndTitle () {
		Play(2);
		Do("kill 2 0", "Reset", "wait 0.1");
		Assert.Equal("1-0", Score);
		Assert.Equal("Player 1 is in the lead!", Hud.lblStartTitle.text);
		Do("Rematch", "wait 0.1");
		Assert.Equal("0-0", Score);
		Do("kill 2 0");
		var options = Rules.gameOptionsManager;
		Do("LoadTitleMenu");
		// The player manager was not kept, so after the load it compares false. The kept score
		// manager is zeroed and speed is back to 1.
		Assert.False(options);
		var score = GameObject.FindGameObjectWithTag("Score Manager").GetComponent<ScoreManager>();
		Assert.Equal((0, 0), (score.player1Score, score.player2Score));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Main Music", Program.music.clip.name);
		Assert.True(Program.music.isPlaying);
		Assert.Equal("Jetmania Title", Application.loadedLevelName);
	}

	[Fact]
	public void ViewReplayPlaysTheStoppedRecording () {
		Play();
		Do("kill 2 0", "ViewReplay");
		// Right after a death the recording is still running, so ViewReplay plays nothing. After
		// 240 more frames it plays the stopped recording once.
		Assert.Equal(0, Everyplay.replaysPlayed);
		Do("wait 4", "ViewReplay");
		Assert.Equal(1, Everyplay.replaysPlayed);
	}

	[Fact]
	public void StartTitleForEachScore () {
		Play(2);
		foreach (var (player1, player2, title) in new[] {
			(0, 0, "First to 3 wins!"), (1, 1, "Both teams are even!"),
			(0, 3, "Player 2 is thrashing Player 1!"), (3, 0, "Player 1 is thrashing Player 2!"),
			(2, 1, "Player 1 is in the lead!"), (1, 2, "Player 2 is in the lead!") }) {
			// The kept scores are set directly, and Reset rebuilds the round so the start title is
			// chosen again.
			Rules.scoreManager.player1Score = player1;
			Rules.scoreManager.player2Score = player2;
			Do("Reset", "wait 0.1");
			Assert.Equal(title, Hud.lblStartTitle.text);
		}
	}

	[Fact]
	public void TeamSizeSetsWhoPlaysAndWhenARoundEnds () {
		foreach (var size in new[] { 1, 2, 3 }) {
			Play(2, size);
			foreach (var team in new[] { Rules.player1Players, Rules.player2Players }) {
				// For each size, both sides show that many active characters and visible health
				// bars.
				Assert.Equal(size, team.Count(p => p.activeSelf));
				Assert.Equal(size, team.Count(p => p.GetComponent<TFHealthController>().healthBar.gameObject.activeSelf));
			}
		}
		Play(2, 2);
		Do("kill 2 0");
		// With two per side, one death leaves the round in play and the second decides it.
		Assert.Equal(State.Playing, Rules.currentState);
		Do("kill 2 1");
		Assert.Equal("1-0", Score);
	}

	[Fact]
	public void ConditionLabelsMatchTheirValues () {
		var gravity = new Dictionary<string, float> {
			["Normal Gravity"] = -9.81f, ["Low Gravity"] = -3.81f, ["Very Low Gravity"] = -1, ["Reverse Gravity"] = 5.81f, ["Zero Gravity"] = 0 };
		var speed = new Dictionary<string, float> { ["Normal Speed"] = 1, ["Low Speed"] = 0.65f };
		var storm = new Dictionary<string, string> {
			["No Asteroids"] = "False 0", ["Heavy Asteroid Storm"] = "True 1", ["Light Asteroid Storm"] = "True 5", ["Asteroid Storm"] = "True 3" };
		var seen = new HashSet<string>();
		// Each label must match the values that were actually set. The 150 seeds must show all 5 +
		// 2 + 4 = 11 labels.
		for (var seed = 0; seed < 150; seed++) {
			Play(2, 3, seed);
			Assert.Equal(gravity[Board.lblGravity.text], Physics2D.gravity.y);
			Assert.Equal(speed[Board.lblSpeed.text], Time.timeScale);
			Assert.Equal(storm[Board.lblWeather.text], $"{Rules.asteroidManager.isStormActive} {Rules.asteroidManager.spawnIterations}");
			seen.UnionWith(new[] { Board.lblGravity.text, Board.lblSpeed.text, Board.lblWeather.text });
		}
		Assert.Equal(11, seen.Count);
	}

	[Fact]
	public void TeamOneIsCheckedFirstAndADecidedRoundScoresOnce () {
		Play(2);
		// Side 2's character is flagged dead without PlayerDeath. The kill of side 1's character
		// is then expected to score for side 2.
		Rules.player2Players[0].GetComponent<JetpackMainCharacter2D>().isDead = true;
		Do("kill 1 0");
		Assert.Equal("0-1", Score);
		// In the next round, the death that follows the deciding one adds nothing: 1-1.
		Do("Reset", "wait 0.1", "kill 2 0", "kill 1 0");
		Assert.Equal("1-1", Score);
	}
}
