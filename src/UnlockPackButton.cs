/*
 * Plays the menu button clip through AudioClips on each press; the pack2 to pack8 fields are
 * public inspector flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UnlockPackButton : MonoBehaviour, IPointerDownHandler
{
	public bool pack2;
	public bool pack3;
	public bool pack4;
	public bool pack5;
	public bool pack6;
	public bool pack7;
	public bool pack8;

	public void OnPointerDown (PointerEventData eventData) {
		AudioClips.PlayMenuButtonClip ();
	}
}
