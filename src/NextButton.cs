/*
 * Pressing it returns home in tutorial mode and otherwise advances to the next level.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class NextButton : MonoBehaviour, IPointerDownHandler {

	private bool pressed = false;

	public void OnPointerDown(PointerEventData eventData) {
		if(GameManager.tutorialMode) {
			GameManager.Home();
		} else {
			GameManager.NextLevel();
		}
	}
}
