/*
 * Shows LevelEditorManager.connected on its ToogleSprite once at Start, and calls
 * LevelEditorManager.ToggleConnected on each press without refreshing the sprite itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ConnectedToggle : MonoBehaviour , IPointerDownHandler
{
    public ToogleSprite toggleSprite;

    void Start()
    {
        toggleSprite.SetOn(LevelEditorManager.connected);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LevelEditorManager.ToggleConnected();
    }
}
