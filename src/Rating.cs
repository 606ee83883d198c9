using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class Rating : MonoBehaviour, IPointerDownHandler {

	public SpriteRenderer rndr;
	public Sprite full;
	public Sprite empty;

	public int starNumber;
	
	public float explosionDelay;

	private bool mouseDown = false;

	// Use this for initialization
	void Start () {
		// Runs at start as well as on the win animation, so a star already earned also plays its
		// sound here.
		Eventz.OnPrepareWonAnimation.Observer += SetRating;
		empty = rndr.sprite;
		
		SetRating();
		
		// Overlay color is set to white at zero alpha so it starts hidden.
		rndr.material.SetFloat("_TheColorAlpha", 0f);
		rndr.material.SetColor("_TheColor", Color.white);
	}

	void SetRating() {
		// Star n is earned with n stars or more, as the score screen counts them.
		if(GameManager.currentBoard != null && GameManager.stars >= starNumber) {
			rndr.sprite = full;
			StartCoroutine(SpawnExplosion(explosionDelay));
		}
	}

	public void OnPointerDown(PointerEventData eventData) {}
	
	private IEnumerator SpawnExplosion(float explosionDelay) {
		yield return new WaitForSeconds(explosionDelay);
		AudioClips.PlayRatingStarClip(2);
	}
}
