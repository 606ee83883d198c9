/*
 * A palette entry in the level editor. Pressing it makes its prefab the one CellSelected places,
 * leaves delete mode and moves the highlight to itself. Palette items hide their highlight on
 * OnLevelEditorItemSelected, so emitting first and enabling afterwards leaves only this item's
 * highlight shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Selectable : MonoBehaviour, IPointerDownHandler {

	public GameObject prefab;
	public Renderer selectedRndr;

	public bool isWall;
	public bool isHole;
	public bool isPlaceHolder;
	public bool isColorChanger1;
	public bool isColorChanger2;
	public bool isColorChanger3;
	public bool isColorChanger4;
	public bool isColorChanger5;
	public bool isBlackHole;
	public bool isWormHole;
	public bool isMagneticField;
	public bool isDot1;
	public bool isDot2;
	public bool isDot3;
	public bool isDot4;
	public bool isDot5;
	
	void Start () {
		Eventz.OnLevelEditorItemSelected.Observer += () => {
			selectedRndr.enabled = false;
		};
	}

	public void OnPointerDown (PointerEventData eventData) {
		LevelEditorManager.PrefabSelected (this);
		Eventz.OnLevelEditorItemSelected.Emit ();
		selectedRndr.enabled = true;
	}
}
