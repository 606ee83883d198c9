/*
 * Plays the assigned audio source once, delay seconds after the component starts.
 */
using UnityEngine;
using System.Collections;

public class PlayClipOnStart : MonoBehaviour {
	
	public AudioSource clip;
	public float delay;

	// Use this for initialization
	void Start () {
		StartCoroutine(Play(delay));
	}
	
	private IEnumerator Play(float delay) {
		yield return new WaitForSeconds(delay);
		clip.Play();
	}
}
