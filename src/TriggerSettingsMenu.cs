using UnityEngine;
using UnityEngine.EventSystems;

public class TriggerSettingsMenu : MonoBehaviour, IPointerDownHandler {
	public LoadingScreen loadingScreen;
	/// <summary>
	/// done blocks repeat presses until the loading screen has moved out again.
	/// </summary>
	private bool done = true;

	public void OnPointerDown (PointerEventData eventData) {
		if(done && !LoadingIndicator.ON) {
			done = false;
			// The menu is toggled while the screen is covered so the layout switch is hidden.
			loadingScreen.MoveIn(() => {
				Eventz.OnToggleSettingsMenu.Emit();
				loadingScreen.MoveOut(() => {
					done = true;
				});
			}, true);
		}
	}
}
