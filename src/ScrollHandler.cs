/*
 * Tracks one global left-button drag each frame and exposes it through static fields that other
 * scripts read to ignore taps during a scroll. A press records its start point in viewport units.
 * Holding and moving vertically by 0.02 or more, which is 2% of screen height, sets isScrolling,
 * and release clears it.
 */
using DG.Tweening;
using UnityEngine;

public class ScrollHandler : MonoBehaviour {
	public static bool isScrolling = false;
	public static Vector3 mouseDelta = Vector3.zero;
	private bool mouseJustDown = false;
	private bool mouseDown = false;
	private Vector3 mouseStartPos;

	void Update() {
		mouseJustDown = Input.GetMouseButtonDown(0);
		mouseDown = Input.GetMouseButton(0);

		if(mouseJustDown) {
			isScrolling = false;
			mouseDelta = Vector3.zero;
			mouseStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		} else if(mouseDown && !isScrolling) {
			mouseDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition) - mouseStartPos;
			if(mouseDelta.y >= 0.02f) {
				isScrolling = true;
			} else if(mouseDelta.y <= -0.02f) {
				isScrolling = true;
			}
		} else if(!mouseJustDown && !mouseDown) {
			isScrolling = false;
			mouseDelta = Vector3.zero;
		}

		// While scrolling, mouseDelta keeps following the pointer relative to the press point.
		if(isScrolling) {
			mouseDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition) - mouseStartPos;
		}
	}
}
