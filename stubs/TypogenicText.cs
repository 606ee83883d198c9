// Stand-in for the Typogenic text component: keeps the text and its size; nothing is drawn.
using UnityEngine;

public class TypogenicText : MonoBehaviour {
	public string Text = "";
	public float Size = 1f;
}
