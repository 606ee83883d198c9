/*
 * On press, unless loading, plays the quit sound and returns home.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class HomeButton : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!LoadingIndicator.ON)
		{
			AudioClips.PlayQuitClip();
			GameManager.Home();
		}
	}
}
