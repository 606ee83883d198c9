/*
 * Static Show and Hide switch the background and indicator, mute the AudioClips flag while shown
 * and track it in ON; both need Start to have set the instance.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {
	private static LoadingIndicator _;
	public GameObject bg;
	public GameObject indicator;
	public static bool ON;

	void Start() {
		_ = this;
	}

	public static void Show() {
		_.bg.SetActive(true);
		_.indicator.SetActive(true);
		AudioClips.AUDIO_ON = false;
		ON = true;
	}

	public static void Hide() {
		_.bg.SetActive(false);
		_.indicator.SetActive(false);
		AudioClips.AUDIO_ON = true;
		ON = false;
	}
}
