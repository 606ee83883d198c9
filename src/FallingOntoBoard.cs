using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Brings a stone that ResetPusher shrank back onto the board: the stone and ResetPusher's extra
/// transforms grow back to the scales they had at Awake.
/// </summary>
public class FallingOntoBoard : MonoBehaviour {

	private ResetPusher resetPusher;
	private Vector3 baseScale;
	private List<Vector3> toScaleBaseScales;

	void Awake() {
		resetPusher = GetComponent<ResetPusher>();
		baseScale = transform.localScale;
		toScaleBaseScales = resetPusher.toScale.ConvertAll(t => t.localScale);
	}

	/// <summary>
	/// Waits delay seconds, grows everything back over 0.2 s, then calls cb.
	/// </summary>
	public IEnumerator ScaleNow(float delay, Action cb) {
		yield return new WaitForSeconds(delay);

		transform.DOScale(baseScale, 0.2f).SetEase(Ease.OutBack);
		for (int i = 0; i < resetPusher.toScale.Count; i++) {
			resetPusher.toScale[i].DOScale(toScaleBaseScales[i], 0.2f).SetEase(Ease.OutBack);
		}

		yield return new WaitForSeconds(0.2f);
		cb();
	}
}
