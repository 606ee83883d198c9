/*
 * Shows the saved audio setting on the toggle sprite and, unless the loading indicator is on,
 * switches audio on a press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class AudioToggle : MonoBehaviour, IPointerDownHandler {

	void Start(){

		GetComponent<ToogleSprite>().SetOn (CloudKitStorage.savegame.settings.audio);
	}

	public void OnPointerDown (PointerEventData eventData){
		
        if(!LoadingIndicator.ON){
           Settings.ToggleAudio();
        }
	}
}
