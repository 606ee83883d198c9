/*
 * Plays the quit sound on press if onPointerDown is set, or whenever Play is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayQuitButtonSound : MonoBehaviour, IPointerDownHandler {

	public bool onPointerDown;

	public void Play() {
		AudioClips.PlayQuitClip();
	}

	public void OnPointerDown(PointerEventData eventData) {
		if(onPointerDown) {
			AudioClips.PlayQuitClip();
		}
	}
}
