/*
 * On press, fills every editor cell with this component's placeholder prefab, replacing existing
 * objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FillWithPlaceholders : MonoBehaviour, IPointerDownHandler {
	public GameObject placeholderPrefab;

	public void OnPointerDown (PointerEventData eventData) {
		LevelEditorManager.FillWithPlaceholders (placeholderPrefab);
	}
}
