/*
 * Shifts this object by delta on each levels-menu toggle, and once at start if that menu was
 * already visited.
 */
using UnityEngine;

public class MoveOnLevelsMenuToggle : MonoBehaviour {
	public Vector3 delta;
	void Start() {
		Eventz.OnToggleLevlesMenu.Observer += () => {
			transform.position += delta;
		};
		
		if(MainMenuManager.haveAlreadyBeenInLevelsMenu) {
			transform.position += delta;
		}
	}
}
