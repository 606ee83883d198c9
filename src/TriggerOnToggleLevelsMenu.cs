/*
 * Covers the screen, raises the levels-menu toggle and then OnBackToMainMenu in that order while
 * hidden, and uncovers. The flag blocks repeat presses until MoveOut completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TriggerOnToggleLevelsMenu : MonoBehaviour, IPointerDownHandler {
	private bool transitioningToLevelsContainer = false;
	public void OnPointerDown (PointerEventData eventData) {
		if(!transitioningToLevelsContainer) {
			transitioningToLevelsContainer = true;
			LoadingScreen.instance.MoveIn(() => {
				Eventz.OnToggleLevlesMenu.Emit();
				Eventz.OnBackToMainMenu.Emit();
				LoadingScreen.instance.MoveOut(() => {
					transitioningToLevelsContainer = false;
				});
			}, true);
		}
	}
}
