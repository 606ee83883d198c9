/*
 * On press, loads the scene at build index 2 directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LoadEditorButton : MonoBehaviour, IPointerDownHandler {
	public void OnPointerDown (PointerEventData eventData) {
		SceneManager.LoadScene (2);
	}
}
