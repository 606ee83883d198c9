/*
 * When pressed while no loading screen is on, shoots a bullet at the logo from a random direction,
 * then after Bullet.DURATION pops the logo with a shrink and elastic regrow and spawns an
 * explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Logo : MonoBehaviour, IPointerDownHandler {
	public GameObject bulletPrefab;
	public GameObject explosionPrefab;
	public Transform toScale;
	public Renderer rndr;

	void Start() {
		
	}

	public void OnPointerDown(PointerEventData eventData) {
		if(!LoadingScreen.ON) {
			float angle;
			List<float> corners = new List<float>();
			// Three angle ranges in radians, about 3.6 to 18, 216 to 252 and 288 to 324 degrees;
			// one is picked and the bullet starts 14 units away in that direction.
			corners.Add(Random.Range(Mathf.PI / 50f, Mathf.PI / 10f));
			corners.Add(Random.Range(Mathf.PI + Mathf.PI / 5f, Mathf.PI + Mathf.PI / 5f * 2f));
			corners.Add(Random.Range(Mathf.PI + Mathf.PI / 5f * 3f, Mathf.PI + Mathf.PI / 5f * 4f));
			angle = corners.PickRandom();
			AudioClips.PlayTriggerClip();
			Vector3 bulletPos = new Vector3(14f * Mathf.Cos(angle) + transform.position.x, 14f * Mathf.Sin(angle) + transform.position.y, -1);
			GameObject bullet = Instantiate(bulletPrefab, bulletPos, Quaternion.identity) as GameObject;
			bullet.GetComponent<Bullet>().ShootAt(transform.position, () => {});
			// Both tweens use the scale at press time, shrinking by 20 percent and then adding it
			// back.
			toScale.DOBlendableScaleBy(toScale.localScale * -0.2f, 0.1f).SetEase(Ease.OutSine).SetDelay(Bullet.DURATION);
			toScale.DOBlendableScaleBy(toScale.localScale * 0.2f, 0.5f).SetEase(Ease.OutElastic).SetDelay(Bullet.DURATION + 0.1f);

			StartCoroutine(Explosion());
		}
	}

	IEnumerator Explosion() {
		yield return new WaitForSeconds(Bullet.DURATION);
		Instantiate(explosionPrefab, toScale.position, Quaternion.identity);
	}
}
