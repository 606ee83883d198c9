/*
 * Pulses this renderer's alpha between full and zero in an endless 0.8 s yoyo. A tap outside a
 * drag or loading screen jumps the menu to pack 1. Arrow keys or the scroll wheel page it, at most
 * one step per frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TapToPlay : MonoBehaviour, IPointerClickHandler {
	public Renderer rndr;

    void Start() {
		rndr.material.DOFade(0f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
	public void OnPointerClick (PointerEventData eventData) {
		if(!ScrollHandler.isScrolling && !LoadingScreen.ON) {
			ScrollableMenu.ToPos(1);
			AudioClips.PlayMenuButtonClip();
		}
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			ScrollableMenu.ScrollUp();
		} else if(Input.GetKeyDown(KeyCode.DownArrow)) {
			ScrollableMenu.ScrollDown();
		} else if(Input.GetAxis("Mouse ScrollWheel") > 0f) {
			ScrollableMenu.ScrollUp();
		} else if(Input.GetAxis("Mouse ScrollWheel") < 0f ) {
			ScrollableMenu.ScrollDown();
		}
	}
}
