/*
 * Shows and tints the color changer overlay for a cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PlaceholderSprite : MonoBehaviour {

	public GameObject colorChangerSprite;

	public List<Color> colors;

	public void SetAsColorChanger(int type) {
		colorChangerSprite.SetActive(true);
		// The type is mapped through StoneColorPicker.types to an index into colors.
		colorChangerSprite.GetComponent<SpriteRenderer>().material.SetColor("_TheColor", colors[StoneColorPicker.types[type]]); 
		colorChangerSprite.GetComponent<SpriteRenderer>().material.SetFloat("_Fadable", 1f);

	} 
	
	private IEnumerator PulseAlpha(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		
		// Loops _Fade between its current value and 0.5, two seconds each way, with no end.
		colorChangerSprite.GetComponent<SpriteRenderer>().material.DOFloat(0.5f, "_Fade", 2f).SetLoops(-1, LoopType.Yoyo);
	}

}
