/*
 * Picks a random color from the list on Awake, sets it as the main camera background and keeps its
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RandomCameraColor : MonoBehaviour {

	public List<Color> colors;
	public int colorIndex;
	
	private void Awake() {
		colorIndex = Random.Range(0, colors.Count);
		Camera.main.backgroundColor = colors[colorIndex];
	}
}
