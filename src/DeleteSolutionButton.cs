/*
 * On press, empties the stored solution and refreshes the level text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeleteSolutionButton : MonoBehaviour, IPointerDownHandler {
	public void OnPointerDown (PointerEventData eventData) {
		LevelEditorManager.DeleteSolution ();
	}
}
