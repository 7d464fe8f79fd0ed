using UnityEngine;

/// <summary>
/// Round wins of both sides, kept across scene loads so that each round's rule manager reuses them.
/// </summary>
public class ScoreManager : MonoBehaviour {
	public int player1Score;
	public int player2Score;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	// First to 3 wins.
	public bool CheckWinConditions () {
		return player1Score >= 3 || player2Score >= 3;
	}
}
