/*
 * On press, shifts the editor layout one cell in the direction of the first set flag, checked as
 * right, left, up, then down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShiftRightButton : MonoBehaviour, IPointerDownHandler {
	public bool right;
	public bool left;
	public bool up;
	public bool down;
	
	public void OnPointerDown (PointerEventData eventData) {
		if (right) {
			LevelEditorManager.ShiftRight ();
		}
		else if (left) {
			LevelEditorManager.ShiftLeft ();
		}
		else if (up) {
			LevelEditorManager.ShiftUp ();
		}
		else if (down) {
			LevelEditorManager.ShiftDown ();
		}
	}
}
