/*
 * Shows the saved music setting on the toggle sprite at start, and toggles music when pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MusicToggle : MonoBehaviour, IPointerDownHandler {

	// Use this for initialization
	void Start () {
		GetComponent<ToogleSprite>().SetOn(CloudKitStorage.savegame.settings.music);
	}
	
	public void OnPointerDown(PointerEventData eventData) {
		Settings.ToggleMusic();
	}
}
