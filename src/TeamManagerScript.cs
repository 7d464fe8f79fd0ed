/*
 * Holds only the two kit colours, which the example sets to red and blue.
 */
using UnityEngine;

public class TeamManagerScript : MonoBehaviour {
	public Color Player1KitColor;
	public Color Player2KitColor;
}
