/*
 * At start, gives the target renderer a randomly chosen sprite from the array.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour {

	public Sprite[] sprites;
	public SpriteRenderer rendererToBla;

	// Use this for initialization
	void Start() {

		int toChange = UnityEngine.Random.Range(0, sprites.Length);
		rendererToBla.sprite = sprites[toChange];

	}

}
