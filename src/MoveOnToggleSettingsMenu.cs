/*
 * Shifts this object by delta on every settings-menu toggle event.
 */
using UnityEngine;

public class MoveOnToggleSettingsMenu : MonoBehaviour {

	public Vector3 delta;
	
	void Start () {
		Eventz.OnToggleSettingsMenu.Observer += () => {
			transform.position = transform.position + delta;
		};
	}
}
