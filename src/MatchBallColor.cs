/*
 * Sets _TheColor on the renderer's own material instance to the given color.
 */
using UnityEngine;

public class MatchBallColor : MonoBehaviour {
	public Renderer rndr;

	public void Match(Color c) {
		rndr.material.SetColor("_TheColor", c);
	}
}
