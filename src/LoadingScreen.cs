/*
 * Fades a cover in before and out after a transition, calling back once each fade ends. ON is true
 * from Awake and from the start of a move in, and clears only after a move out has faded; Logo
 * ignores presses while it is set.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	public static LoadingScreen instance;
	public static bool ON;
	public Fadable fadable;
	public float inDelay;
	public float outDelay;
	public GameObject indicator;

	void Awake() {
		instance = this;
		ON = true;
	}

	public void MoveIn(System.Action cb, bool indicatorActive = true) {
		ON = true;
		StartCoroutine(_MoveIn(cb, indicatorActive));
	}

	IEnumerator _MoveIn(System.Action cb, bool indicatorActive = true) {
		if(!indicatorActive) {
			indicator.SetActive(false);
		}
		yield return new WaitForSeconds(inDelay);
		fadable.FadeIn(0.45f);
		yield return new WaitForSeconds(0.45f);
		cb();
	}

	public void MoveOut(System.Action cb) {
		StartCoroutine(_MoveOut(cb));
	}

	IEnumerator _MoveOut(System.Action cb) {
		yield return new WaitForSeconds(outDelay);
		fadable.FadeOut(0.45f);
		indicator.GetComponent<Fadable>().FadeOut(0.45f);
		yield return new WaitForSeconds(0.45f);
		ON = false;
		cb();
	}
}
