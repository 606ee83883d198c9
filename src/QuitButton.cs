/*
 * Quits the application as soon as the pointer presses this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuitButton : MonoBehaviour, IPointerDownHandler {

	void Start () {
	
	}

	public void OnPointerDown (PointerEventData eventData) {
		Application.Quit();
	}
}
