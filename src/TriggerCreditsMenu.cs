/*
 * Opens credits behind the loading screen, with done blocking repeat presses mid-transition.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TriggerCreditsMenu : MonoBehaviour, IPointerDownHandler {
	public LoadingScreen loadingScreen;
	private bool locked;
	private bool done = true;

	void Start() {
		// Opening settings, levels or a pack locks this button until a return to the main menu
		// unlocks it.
		Eventz.OnToggleSettingsMenu.Observer += () => {
			locked = true;
		};

		Eventz.OnToggleLevlesMenu.Observer += () => {
			locked = true;
		};

		Eventz.OnPackSelected.Observer += () => {
			locked = true;
		};

		Eventz.OnBackToMainMenu.Observer += () => {
			locked = false;
		};
	}

	public void OnPointerDown (PointerEventData eventData) {
		if(done && !locked) {
			done = false;
			loadingScreen.MoveIn(() => {
				Eventz.OnToggleCreditsMenu.Emit();
				loadingScreen.MoveOut(() => {
					done = true;
				});
			}, true);
		}
	}
}
