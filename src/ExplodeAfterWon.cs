/*
 * Once the won animation is prepared, flings this object and the wall holders at its grid cell
 * outward with a spin; a prepare-undo signal kills those tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ExplodeAfterWon : MonoBehaviour {

	public GridAwareHolder gah;

	Tween transformMoveTween;
	Tween transformRotateTween;
	Tween wallMoveTween;
	Tween wallRotateTween;

	void Start() {
		Eventz.OnPrepareWonAnimation.Observer += () => {
			StartCoroutine(Explode());
		};

		Eventz.OnPrepareUndo += KillExplosionTweens;
	}

	IEnumerator Explode() {
		yield return new WaitForSeconds (0.4f);
		// Checked after the delay, so an undo begun during the 0.4 seconds cancels the explosion.
		if (!GameManager.undoInProgress) {

			// Scales the position away from the world origin, keeping z: (1, 2, 0) with factor 5
			// targets (5, 10, 0), moving by (4, 8, 0).
			Vector3 targetPos = Util.V3Z(transform.position * Random.Range(4f, 6f), transform.position.z);
			Vector3 rotation = new Vector3 (0f, 0f, Random.Range (0f, 180f));
			transformMoveTween = transform.DOBlendableMoveBy ((targetPos - transform.position), 2f).SetEase(Ease.OutExpo);
			transformRotateTween = transform.DOBlendableRotateBy (rotation, 1.8f).SetEase(Ease.OutExpo);
			GameManager.currentBoard.gridAwareHolders.ForEach((GridAwareHolder _gah) => {
				// Matching walls get the same target, at their own z, and the same rotation.
				if (_gah.isWall && _gah.ga.x == gah.x && _gah.ga.y == gah.y) {
					wallMoveTween = _gah.transform.DOBlendableMoveBy ((Util.V3Z(targetPos, _gah.transform.position.z) - _gah.transform.position), 2f).SetEase(Ease.OutExpo);
					wallRotateTween = _gah.transform.DOBlendableRotateBy (rotation, 1.8f).SetEase(Ease.OutExpo);
				}
			});
		}
	}

	void KillExplosionTweens() {
		if (!ReferenceEquals(transformMoveTween, null)) {
			transformMoveTween.Kill ();
		}
		if (!ReferenceEquals(transformRotateTween, null)) {
			transformRotateTween.Kill ();
		}
		if (!ReferenceEquals(wallMoveTween, null)) {
			wallMoveTween.Kill ();
		}
		if (!ReferenceEquals(wallRotateTween, null)) {
			wallRotateTween.Kill ();
		}
	}
}
