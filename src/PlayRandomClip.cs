/*
 * Each call plays one of the listed audio sources, picked at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayRandomClip : MonoBehaviour {

	public List<AudioSource> clips;

	public void Play() {
		clips[Random.Range(0, clips.Count)].Play();
	}
}
