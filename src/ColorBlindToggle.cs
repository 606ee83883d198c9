/*
 * Shows the saved colour-blind setting on a toggle sprite at start, and flips the setting on press
 * unless the loading indicator is on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorBlindToggle : MonoBehaviour, IPointerDownHandler {
    void Start () {
        GetComponent<ToogleSprite>().SetOn(CloudKitStorage.savegame.settings.colorBlindMode);
    }

    public void OnPointerDown (PointerEventData eventData)
    {
        if (LoadingIndicator.ON)
            return;
        Settings.ToggleColorBlindMode();
        }
}
