/*
 * Forwards a pointer press on this object to LevelEditorManager.CalculateDifficulty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CalculateDifficultyButton : MonoBehaviour , IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        LevelEditorManager.CalculateDifficulty();
    }
}
