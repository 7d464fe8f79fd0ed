/*
 * Holds only labels, which Program.Fill creates and the tests read.
 */
using UnityEngine;

public class Scoreboard : MonoBehaviour {
	public UILabel lblPlayer1;
	public UILabel lblPlayer2;
	public UILabel lblPlayer1Score;
	public UILabel lblPlayer2Score;
	public UILabel lblTimeLeft;
	public UILabel lblGravity;
	public UILabel lblSpeed;
	public UILabel lblWeather;
}
