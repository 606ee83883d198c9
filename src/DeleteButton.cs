/*
 * Toggles the editor's delete mode and highlights itself, after the selection event has hidden
 * every other palette highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeleteButton : MonoBehaviour, IPointerDownHandler {
	public Renderer selectedRndr;

	void Start () {
		Eventz.OnLevelEditorItemSelected.Observer += () => {
			selectedRndr.enabled = false;
		};
	}

	public void OnPointerDown (PointerEventData eventData) {
		LevelEditorManager.DeleteButtonSelected ();
		Eventz.OnLevelEditorItemSelected.Emit ();
		selectedRndr.enabled = true;
	}
}
