/*
 * At start, copies the main camera's background color into this object's _TheColor material
 * property.
 */
using UnityEngine;

public class MatchCameraColor : MonoBehaviour {
	void Start() {
		GetComponent<Renderer>().material.SetColor("_TheColor", Camera.main.backgroundColor);
	}
}
