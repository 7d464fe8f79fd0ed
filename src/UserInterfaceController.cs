using UnityEngine;

public class UserInterfaceController : MonoBehaviour {
	public int NumberOfPlayers;
	public bool ProMode;

	public UILabel lblConditions;
	public UILabel lblStartTitle;
	public UILabel lblGoal;
	public UILabel lblGameOver;

	public GameObject loadingPanel;
	public GameObject goalPanel;
	public GameObject gameOverPanel;
	public GameObject goalBanner;
	public GameObject gameOverBanner;

	// Start of a round: no loading, goal or game-over panel shows.
	public void SetupHUD () {
		loadingPanel.SetActive(false);
		goalPanel.SetActive(false);
		gameOverPanel.SetActive(false);
	}
}
