/*
 * Keeps a static instance and, on start, shows the static log string in a TextMesh.
 */
using UnityEngine;

public class Log : MonoBehaviour {
	private static Log _;
	public TextMesh text;

	private static string log;

	void Awake() {
		_ = this;
	}

	void Start() {
		text.text = log;
	}

	public static void Write(string msg) {
	}
}
