/*
 * On press, saves either the text field as typed or a string rebuilt from the grid.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SaveButton : MonoBehaviour, IPointerDownHandler {
	public bool fromTextfield;

	public void OnPointerDown (PointerEventData eventData) {
		if (fromTextfield) {
			LevelEditorManager.Save ();
		} else {
			LevelEditorManager.SaveLevel ();
		}
	}
}
