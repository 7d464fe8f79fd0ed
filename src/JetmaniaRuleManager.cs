/*
 * Runs a single round of a two-sided jetpack match and ends it. Awake randomly picks gravity, game
 * speed and asteroid conditions and writes their labels. Start reads the player count and team
 * size from a tagged options object, finds or creates the score manager and fills in the HUD and
 * the opening title. During play, FixedUpdate counts down matchTime and calls GameDraw when it
 * runs out, while PlayerDeath turns a fully dead team into a PlayerScored call for the other side.
 * currentState controls the countdown, the scoring and the fireworks, and reloading the scene
 * begins the next round.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class JetmaniaRuleManager : MonoBehaviour {

	public enum GameState { Intro, Playing, Scored, Draw, GameOver, Paused };
	public enum Gravity { Normal, Low, VeryLow, Reverse, Zero };
	public enum GameSpeed { Normal, Slow };


	// The Setup methods write the labels that Start reads.
	private void Awake () {
		SetupGravity();
		SetupGameSpeed();
		SetupAsteroids();
	}

	// Use this for initialization
	private void Start () {
		Everyplay.StartRecording();
		Application.targetFrameRate = 60;
		
		// If no tagged options object exists, numberOfPlayers and teamSize keep their inspector
		// values and gameOptionsManager is not set here.
		GameObject playerManager = GameObject.FindGameObjectWithTag("Jetmania Player Manager");
		
		if(playerManager){
			gameOptionsManager = playerManager.GetComponent<JetmaniaPlayerManager>();
			numberOfPlayers = gameOptionsManager.numberofPlayers;
			teamSize = gameOptionsManager.teamSize;
		}
		// This runs after teamSize has been read, so the chosen size decides which character slots
		// are active.
		SetupTeamSize();
		
		interfaceController.NumberOfPlayers = numberOfPlayers;
		interfaceController.ProMode = proMode;
		interfaceController.SetupHUD();
		
		currentState = GameState.Playing;

		GameObject scoreManagerObj = GameObject.FindGameObjectWithTag("Score Manager");
		
		// An existing tagged score manager is reused, so any scores it already holds show on the
		// scoreboard and in the title below.
		if(scoreManagerObj == null){
			scoreManagerObj = GameObject.Instantiate(scoreManagerPrefab);
		}

		scoreManager = scoreManagerObj.GetComponent<ScoreManager>();
		RefreshScoreboard();

		player1Buttons = GameObject.FindGameObjectsWithTag("Player 1 Buttons");
		player2Buttons = GameObject.FindGameObjectsWithTag("Player 2 Buttons");

		// In one-player mode the second side becomes the CPU: its buttons are hidden and all of
		// its characters get the isCPU flag.
		if(numberOfPlayers == 1){
			player2Name = "CPU";

			foreach(GameObject button in player2Buttons){
				button.SetActive(false);
			}

			foreach(GameObject player in player2Players){
				player.GetComponent<JetpackMainCharacter2D>().isCPU = true;
			}
		}else{
			player2Name = "Player 2";
		}

		player1Name = "Player 1";

		// The labels were written in Awake, so this gives text such as "Low Gravity - Normal Speed
		// - No Asteroids".
		conditionString = scoreBoard.lblGravity.text + " - " + scoreBoard.lblSpeed.text + " - " + asteroidSBString;
		interfaceController.lblConditions.text = conditionString;
		
		scoreBoard.lblWeather.text = asteroidSBString;


		int p1Score = scoreManager.player1Score;
		int p2Score = scoreManager.player2Score;

		// The order of these checks matters. A 0-0 score matches the first branch before the
		// equality check. A 0-3 score reaches the thrashing branch, while 1-3 falls through to
		// "Player 2 is in the lead!".
		if(p1Score == 0 && p2Score == 0){
			interfaceController.lblStartTitle.text = "First to 3 wins!";
		}else if(p1Score == p2Score){
			interfaceController.lblStartTitle.text = "Both teams are even!";
		}else if(p1Score == 0 && p2Score > 2){
			interfaceController.lblStartTitle.text = player2Name + " is thrashing " +player1Name + "!";
		}else if(p2Score == 0 && p1Score > 2){
			interfaceController.lblStartTitle.text = player1Name + " is thrashing " +player2Name + "!";
		}else if(p1Score > p2Score){
			interfaceController.lblStartTitle.text = player1Name + " is in the lead!";
		}else if(p2Score > p1Score){
			interfaceController.lblStartTitle.text = player2Name + " is in the lead!";
		}

		scoreBoard.lblPlayer1.text = player1Name;
		scoreBoard.lblPlayer2.text = player2Name;
	}
	
	
	/// <summary>
	/// Team size 1 shows only slot 0 on each side and size 2 shows slots 0 and 1. Any other value
	/// leaves every slot as it was. Each side's array must hold at least three characters, because
	/// indexes 0 to 2 are accessed.
	/// </summary>
	public void SetupTeamSize(){
		
		if(teamSize == 1){ // Hide Team 2 and 3
			player1Players[0].SetActive(true);
			player1Players[0].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player1Players[1].SetActive(false);
			player1Players[1].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
			player1Players[2].SetActive(false);
			player1Players[2].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
			
			player2Players[0].SetActive(true);
			player2Players[0].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player2Players[1].SetActive(false);
			player2Players[1].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
			player2Players[2].SetActive(false);
			player2Players[2].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
		}else if(teamSize == 2){
			player1Players[0].SetActive(true);
			player1Players[0].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player1Players[1].SetActive(true);
			player1Players[1].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player1Players[2].SetActive(false);
			player1Players[2].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
			
			player2Players[0].SetActive(true);
			player2Players[0].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player2Players[1].SetActive(true);
			player2Players[1].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(true);
			player2Players[2].SetActive(false);
			player2Players[2].GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
		}
	}
	
	public void SetupAsteroids(){
		// Range(0, 100) with int arguments returns 0 to 99, so a storm happens 30 times in 100.
		if( Random.Range(0, 100) < 30 ){
			
			// The int result 0 to 99 is split three ways: 0 to 32 gives heavy with 1 iteration, 33
			// to 65 gives light with 5, and 66 to 99 gives the plain storm with 3.
			float rand = Random.Range(0, 100);
			
			asteroidManager.isStormActive = true;
			
			if( rand < 33f){
				asteroidSBString = "Heavy Asteroid Storm";
				asteroidManager.spawnIterations = 1f;
			}else if( rand < 66){
				asteroidManager.spawnIterations = 5f;
				asteroidSBString = "Light Asteroid Storm";
			}else{
				asteroidManager.spawnIterations = 3f;
				asteroidSBString = "Asteroid Storm";
			}
			
		}else{
			asteroidSBString = "No Asteroids";
			asteroidManager.isStormActive = false;
		}
	}
	
	
	public void SetupGameSpeed(){
		// Range(0, 2) returns only 0 or 1, so Slow comes up in half of the 30% of rolls, which is
		// 15% overall.
		if(Random.Range(0, 100) < 30){
			currentGameSpeed = (GameSpeed) Random.Range(0, 2);
		}else{
			currentGameSpeed = GameSpeed.Normal;
		}
		
		// Time.timeScale is set here on every load, which also undoes the 0.5 slow-down left over
		// from a scored round.
		if(currentGameSpeed == GameSpeed.Normal){
			Time.timeScale = 1f;
			scoreBoard.lblSpeed.text = "Normal Speed";
		}else if (currentGameSpeed == GameSpeed.Slow){
			Time.timeScale = 0.65f;
			scoreBoard.lblSpeed.text = "Low Speed";
		}
	}
	
	public void SetupGravity(){
		// Range(0, 5) returns 0 to 4, mapping evenly onto the five Gravity values in their
		// declared order, so each has a 20% chance.
		currentGravity = (Gravity) Random.Range(0, 5);
		
		if(currentGravity == Gravity.Normal){
			Physics2D.gravity = new Vector3(0, -9.81f, 0f);
			scoreBoard.lblGravity.text = "Normal Gravity";
		}else if(currentGravity == Gravity.Low){
			Physics2D.gravity = new Vector3(0, -3.81f ,0f);
			
			scoreBoard.lblGravity.text = "Low Gravity";
		}else if(currentGravity == Gravity.VeryLow){
			Physics2D.gravity = new Vector3(0, -1f, 0f);
			
			scoreBoard.lblGravity.text = "Very Low Gravity";
		}else if(currentGravity == Gravity.Reverse){
			Physics2D.gravity = new Vector3(0, 5.81f, 0f);
			
			scoreBoard.lblGravity.text = "Reverse Gravity";
		}else{
			Physics2D.gravity = new Vector3(0, 0, 0);
			
			scoreBoard.lblGravity.text = "Zero Gravity";
		}
		
			

	}
	
	void FixedUpdate () {
		
		
		if(currentState == GameState.Playing){
			
			// The countdown measures from the last level load, so it restarts with every reload.
			// For example, a matchTime of 90 after 30.4 seconds gives 90 - 30 = 60, which shows as
			// "60 secs".
			int timeLeft = matchTime - (int)Time.timeSinceLevelLoad;

			
							
			if(timeLeft > 0){
				scoreBoard.lblTimeLeft.text = timeLeft.ToString() + " secs";
			}else{
				// GameDraw moves the state to Draw, so the countdown stops and the draw is raised
				// only once.
				GameDraw();
			}
		}
	}

	private void Update() {
		// A roll under 5 happens on about 5% of frames.
		float rand = Random.Range(0, 100);

		if(rand < 5){
			int fireCount = GameObject.FindGameObjectsWithTag("Firework").Length;

			// Fireworks appear only after the match is won, and no new one is added while five or
			// more tagged fireworks exist. The int Range calls place them at x from -18 to 17 and
			// y from 0 to 8.
			if(currentState == GameState.GameOver && fireCount < 5){
				GameObject fireworkObj = Instantiate(fireworkPrefab);
				fireworkObj.transform.position = new Vector3(Random.Range(-18, 18), Random.Range(0, 9), -10);
			}
		}

		// While the round's result is on screen, this sets timeScale to 0.5 on every frame,
		// overriding the speed chosen in Awake.
		if(currentState == GameState.Scored){
			Time.timeScale = 0.5f;
		}
	}
	
	
	public void Reset(){
		interfaceController.loadingPanel.SetActive(true);
		Application.LoadLevel("Jetmania Main");
	}
	
	public void Rematch(){
		interfaceController.loadingPanel.SetActive(true);

		// The scores are cleared before the reload so that, if the same score manager is found
		// again, Start shows the 0-0 title.
		scoreManager.player1Score = 0;
		scoreManager.player2Score = 0;

		GameObject musicManager = GameObject.FindGameObjectWithTag("Music Manager");

		if(musicManager){
		}

		Application.LoadLevel("Jetmania Main");
	}

	public void ViewReplay(){
		Everyplay.PlayLastRecording ();
	}

	public void LoadTitleMenu(){
		gameOptionsManager.adManager.GetComponent<JetmaniaAdManager>().CreateBanner();
		interfaceController.loadingPanel.SetActive(true);
		// The title scene is loaded with timeScale reset, since it could still be 0.5 after a
		// round or 0.65 from a slow roll.
		Time.timeScale = 1f;
		scoreManager.player1Score = 0;
		scoreManager.player2Score = 0;

		Destroy(gameOptionsManager.gameObject);

		GameObject musicManager = GameObject.FindGameObjectWithTag("Music Manager");

		if(musicManager){
			musicManager.GetComponent<MusicManager>().PlayMainMusic();
		}

		Application.LoadLevel("Jetmania Title");
	}

	public void GameDraw(){
		// Invoke finds the method by its name, so this string must match StopRecording exactly.
		Invoke("StopRecording", 1.5f);

		gameOptionsManager.adManager.GetComponent<JetmaniaAdManager>().CreateBanner();
		currentState = GameState.Draw;
		interfaceController.goalBanner.GetComponent<UISprite>().color = Color.white;
		interfaceController.lblGoal.text = "Draw";
		interfaceController.goalPanel.SetActive(true);
	}
	
	public void StopRecording(){
		Everyplay.StopRecording ();
	}
	
	public void PlayerScored(GameObject ball, int scorer){
		
		// These two calls sit outside the state check, so they run on every call, even after the
		// round is already decided.
		Invoke("StopRecording", 1.5f);
		gameOptionsManager.adManager.GetComponent<JetmaniaAdManager>().CreateBanner();
			


		// Only the first score in a round counts. Once the state leaves Playing, later deaths and
		// draws are ignored.
		if(currentState == GameState.Playing){
			
			currentState = GameState.Scored;
			
			if(scorer == 1){
				interfaceController.lblGoal.text = player1Name + " wins the round";
				interfaceController.goalBanner.GetComponent<UISprite>().color = teamManager.Player1KitColor;
				interfaceController.gameOverBanner.GetComponent<UISprite>().color = teamManager.Player1KitColor;
				scoreManager.player1Score++;
			}else{
				interfaceController.lblGoal.text = player2Name + " wins the round";
				interfaceController.goalBanner.GetComponent<UISprite>().color = teamManager.Player2KitColor;
				interfaceController.gameOverBanner.GetComponent<UISprite>().color = teamManager.Player2KitColor;
				scoreManager.player2Score++;
			}
			
			// When CheckWinConditions reports a win, the game-over panel replaces the round panel
			// and the ad is shown after half a second.
			if(scoreManager.CheckWinConditions()){
				Invoke("StopRecording", 0.5f);
				Invoke("ShowFullscreenAd", 0.5f);
				currentState = GameState.GameOver;
				interfaceController.gameOverPanel.SetActive(true);

				GameObject musicManager = GameObject.FindGameObjectWithTag("Music Manager");

				if(musicManager){
					musicManager.GetComponent<MusicManager>().PlayWinMusic();
				}

				// If the scores are equal, this branch names the second side as the winner.
				if(scoreManager.player1Score > scoreManager.player2Score){
					interfaceController.lblGameOver.text = player1Name + " wins!!!";
				}else{
					interfaceController.lblGameOver.text = player2Name + " wins!!!";
				}
			}else{
				interfaceController.goalPanel.SetActive(true);
			}
			RefreshScoreboard();
		}
	}

	public void ShowFullscreenAd(){
		Advertisement.Show();
	}
	
	public void PlayerDeath(int playerNumber, GameObject player){
		// Team 1 is checked first, so if both teams are fully dead at once, the second side
		// scores.
		if(CountTeam1Dead() == teamSize){
			HideHealthbars();
			PlayerScored(player, 2);
		}else if (CountTeam2Dead() == teamSize){
			HideHealthbars();
			PlayerScored(player, 1);
		}
	}
	
	/// <summary>
	/// Every slot in the array is counted, including slots that SetupTeamSize deactivated, and the
	/// result is compared with teamSize.
	/// </summary>
	public int CountTeam1Dead(){
		int deadCount = 0;
		
		foreach(GameObject player in player1Players){
			if(player.GetComponent<JetpackMainCharacter2D>().isDead){
				deadCount++;
			}
		}
		return deadCount;
	}
	
	public int CountTeam2Dead(){
		int deadCount = 0;
		
		foreach(GameObject player in player2Players){
			if(player.GetComponent<JetpackMainCharacter2D>().isDead){
				deadCount++;
			}
		}
		return deadCount;
	}
	
	/// <summary>
	/// This only copies the score manager's values into the labels, so it must be called after any
	/// score change.
	/// </summary>
	public void RefreshScoreboard(){
		scoreBoard.lblPlayer1Score.text = scoreManager.player1Score.ToString();
		scoreBoard.lblPlayer2Score.text = scoreManager.player2Score.ToString();
	}
	
	/// <summary>
	/// Health bars are hidden for all slots on both sides once a round is decided.
	/// </summary>
	public void HideHealthbars(){
		foreach(GameObject player in player1Players){
			player.GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
		}
	
		foreach(GameObject player in player2Players){
			player.GetComponent<TFHealthController>().healthBar.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Pausing changes only the state. It stops the countdown label and the draw check but leaves
	/// timeScale unchanged.
	/// </summary>
	public void Pause(){
		print("PAUSE");
		currentState = GameState.Paused;
	}
	
	public void UnPause(){
		currentState = GameState.Playing;
	}
	
	/// <summary>
	/// Only the values 1 and 2 change which characters are active. It is also the number of deaths
	/// that ends a round.
	/// </summary>
	public int teamSize;
	
	public int numberOfPlayers;
	
	public GameState currentState;
	
	public bool proMode;
	
	public bool endlessMode;
	
	public Gravity currentGravity;
	
	public GameSpeed currentGameSpeed;
	
	/// <summary>
	/// The round length in seconds, measured from the level load, before a draw is called.
	/// </summary>
	public int matchTime;
	
	public GameObject[] player1Players;
	
	public GameObject[] player2Players;
	
	public GameObject[] player1Buttons;
	
	public GameObject[] player2Buttons;
	
	public string player1Name;
	
	public string player2Name;
	
	public Scoreboard scoreBoard;
	
	public WeatherManager weatherManager;
	
	public ScoreManager scoreManager;

	public GameObject scoreManagerPrefab;
	
	public GameObject fireworkPrefab;
	
	public UserInterfaceController interfaceController;
	
	public string conditionString;
	
	public TeamManagerScript teamManager;
	
	public JetmaniaPlayerManager gameOptionsManager;
	
	public int player1Deaths;
	
	public int player2Deaths;
	
	public bool asteroidStorm;
	
	public AsteroidManager asteroidManager;
	
	/// <summary>
	/// Written by SetupAsteroids in Awake and read by Start for the conditions text and the weather
	/// label.
	/// </summary>
	public string asteroidSBString;
		
		

}
