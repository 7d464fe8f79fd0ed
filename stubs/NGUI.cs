// Stand-in for NGUI's widgets: a label's text and a sprite's tint, drawn by nothing.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour {
	public Color color;
}
