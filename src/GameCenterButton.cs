/*
 * Pointer-down opens achievements unless the button is locked or the loading indicator is on;
 * either platform's login event clears the lock.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameCenterButton : MonoBehaviour, IPointerDownHandler {

	bool locked;

	void Start() {
		Eventz.OnLoginToGameCenter.Observer += () => {
			locked = false;
		};
		Eventz.OnLoginToGpgs.Observer += () => {
			locked = false;
		};
	}

	public void OnPointerDown (PointerEventData eventData) {
		if (locked == false) {
			if (LoadingIndicator.ON == false) {
				locked = false;
				AchievementManager.ShowAchievements ();
			}
		}
	}
}
