using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Opens or closes the settings menu on press.
/// </summary>
public class TriggerSettingsMenu : MonoBehaviour, IPointerDownHandler {

	public void OnPointerDown (PointerEventData eventData) {
		// Taps are ignored while the loading indicator is shown.
		if(!LoadingIndicator.ON) {
			Eventz.OnToggleSettingsMenu.Emit();
		}
	}
}
