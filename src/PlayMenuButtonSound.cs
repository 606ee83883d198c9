/*
 * Plays the menu button sound on press when onPointerDown is set, otherwise on click; Play lets
 * other code trigger it directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayMenuButtonSound : MonoBehaviour, IPointerDownHandler, IPointerClickHandler {

	public bool onPointerDown;

	public void Play() {
		AudioClips.PlayMenuButtonClip();
	}

	public void OnPointerDown(PointerEventData eventData) {
		if(onPointerDown) {
			AudioClips.PlayMenuButtonClip();
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		// A click that ends a scroll makes no sound.
		if(!ScrollHandler.isScrolling && !onPointerDown) {
			AudioClips.PlayMenuButtonClip();
		}
	}
}
