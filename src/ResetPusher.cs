/*
 * Animates a board piece out and back in on undo, and out for good when a tutorial level ends.
 * Both paths wait for a wave delay based on board position, then shrink the piece and its extra
 * transforms. The undo path re-enables renderers for a piece that is not dead, raises Eventz.Undo,
 * snaps to the grid position and regrows through FallingOntoBoard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ResetPusher : MonoBehaviour {

	public Renderer rndr;
	public Renderer rndr2;
	public Renderer cbRndr;
	
	public List<Transform> toScale;
	
	public bool resetting = false;
	
	public float shrinkDelay;
	public float growDelay;

	private GridAware ga;
	private Vector3 basePos;

	// Use this for initialization
	void Start () {
		ga = GetComponent<GridAwareHolder>().ga;
		basePos = new Vector3(ga.x, ga.y, transform.localPosition.z);
		
		Eventz.OnPrepareUndo += () => {
			StartCoroutine(Reset());
		};
		
		Eventz.OnEndTutorialLevel.Observer += () => {
			StartCoroutine(Shrink());
		};
	}
	
	private IEnumerator Reset() {
		if(!resetting) {
			
			// Lower and further right cells wait longer: with height 8, a piece at (0,8) adds no
			// delay and one at (3,2) adds 0.27 s.
			float delay = (GameManager.currentBoard.mine.config.height - transform.localPosition.y) * 0.03f;
			delay += transform.localPosition.x * 0.03f;
			
			yield return new WaitForSeconds(shrinkDelay + delay);
			resetting = true;
			
			transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
			
			toScale.ForEach((t) => {
				t.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
			});

			// Waits past the 0.2 s shrink so the swap happens while the piece is invisible.
			yield return new WaitForSeconds(0.3f);
			
			transform.DORotate(Vector3.zero, 0f);

			if(!ga.dead) {
				rndr.enabled = true;
				if(rndr2) {
					rndr2.enabled = true;
				}
				
				if(cbRndr && CloudKitStorage.savegame.settings.colorBlindMode) {
					cbRndr.enabled = true;
				}
			}
			
			Eventz.Undo();
			
			transform.localPosition = GridAware.AsVector2(ga);
			
			StartCoroutine(GetComponent<FallingOntoBoard>().ScaleNow(growDelay, () => {
					// Clearing the flag only after regrowing keeps a new reset from starting
					// mid-animation.
					resetting = false;
				}));
			
		}
	}
	
	private IEnumerator Shrink() {
		if(!resetting) {
			
			float delay = (GameManager.currentBoard.mine.config.height - transform.localPosition.y) * 0.03f;
			delay += transform.localPosition.x * 0.03f;
			
			yield return new WaitForSeconds(shrinkDelay + delay);
			// The flag stays true here, so later undo resets of this piece do nothing.
			resetting = true;
			
			transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
			
			toScale.ForEach((t) => {
				t.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
			});
		}
	}
}
