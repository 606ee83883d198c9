/*
 * On press, runs one level editor launch, checking the build, solve and play flags in that order,
 * so the first set flag wins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayButton : MonoBehaviour, IPointerDownHandler {
	public bool play;
	public bool build;
	public bool solve;
	
	public void OnPointerDown (PointerEventData eventData) {
		if (build) {
			LevelEditorManager.BuildRandomLevel ();
		}
		else if (solve) {
			LevelEditorManager.Solve ();
		}
		else if (play) {
			LevelEditorManager.Play ();
		}
	}
}
