/*
 * On press, clears the whole editor grid and saves the empty level.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeleteLevelButton : MonoBehaviour, IPointerDownHandler {
	public void OnPointerDown (PointerEventData eventData) {
		LevelEditorManager.DeleteLevel ();
	}
}
