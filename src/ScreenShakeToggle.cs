/*
 * Shows the saved screen-shake setting on the toggle sprite at Start, and flips the setting on
 * pointer down unless the loading indicator is on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenShakeToggle : MonoBehaviour, IPointerDownHandler
{
    void Start()
    {
        GetComponent<ToogleSprite>().SetOn(CloudKitStorage.savegame.settings.screenShake);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!LoadingIndicator.ON)
        {
            Settings.ToggleScreenShake();
        }
    }
}
