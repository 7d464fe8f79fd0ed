using UnityEngine;

public class TFHealthController : MonoBehaviour {
	// Shown over the character.
	public UISprite healthBar;
}
