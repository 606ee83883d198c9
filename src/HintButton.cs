/*
 * Spends a hint, or in tutorials uses one for free, and blinks the solution's placeholders until
 * the button is disabled. The ready flag gates use: a move start clears it, and tutorial end or
 * undo sets it again after 1.5 s. With no hints left, a press asks for the video offer instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class HintButton : MonoBehaviour, IPointerDownHandler
{
	public SpriteRenderer iconRndr;
	public TextMesh text;
	
	bool ready;
	bool hinting;
	
	void Start()
	{
		ready = true;
		Eventz.OnEndTutorialLevel.Observer += Enable;
		Eventz.OnMoveStarted.Observer += Disable;
		// Undo dims the button at once and makes it usable again 1.5 s later.
		Eventz.OnPrepareUndo += () => {
			Disable();
			Enable();
		};
		Eventz.OnHintsUpdated.Observer += () => {
			if (GameManager.lost)
			{
				iconRndr.color = Util.Color(iconRndr.color, 1f);
				text.color = Util.Color(text.color, 1f);
			}
		};
	}
	
	void Enable()
	{
		StartCoroutine(_Enable());
	}
	
	IEnumerator _Enable()
	{
		yield return new WaitForSeconds(1.5f);
		ready = true;
		iconRndr.color = Util.Color(iconRndr.color, 1f);
		text.color = Util.Color(text.color, 1f);
	}
	
	void Disable()
	{
		ready = false;
		iconRndr.color = Util.Color(iconRndr.color, 0.5f);
		text.color = Util.Color(text.color, 0.5f);
	}
	
    public void OnPointerDown(PointerEventData eventData)
    {
    	// Tutorials never consume or require stored hints.
    	bool isTutorial = GameManager.tutorialMode || Score.currentMine.config.tutorialNumber >= 0;
    	if (CloudKitStorage.savegame.score.hints > 0 || isTutorial)
		{
			if (ready && !GameManager.lost && !hinting && !LoadingIndicator.ON)
			{
				hinting = true;
				AudioClips.PlayUndoClip();
				if (!isTutorial)
				{
					CloudKitStorage.savegame.score.hints --;
					Score.Save();
				}
				Eventz.OnUseHint.Emit();
				Eventz.OnHintsUpdated.Emit();
				iconRndr.color = Util.Color(iconRndr.color, 0.5f);
				text.color = Util.Color(text.color, 0.5f);
				StartCoroutine(ShowHint());
			}
		}
		else if (CloudKitStorage.savegame.score.hints <= 0 && !GameManager.lost && !GameManager.undoInProgress &&
			!LoadingIndicator.ON && !hinting && ready)
		{
			Eventz.OnShowVideoButtonForHints.Emit();
		}
	}
	
	IEnumerator ShowHint()
	{
		if (ready)
		{
			yield return new WaitForSeconds(0.5f);
			List<MineConfig.GridPos> solution = Score.currentMine.GetHintSteps();
			print(string.Join(", ", solution.Select(p => "[" + p.x + "," + p.y + "]").ToArray()));
			
			List<Placeholder> allPlaceholders = new List<Placeholder>(BoardManager._.GetComponentsInChildren<Placeholder>());
			List<Placeholder> placeholders = new List<Placeholder>();
			// Matches placeholders by exact local coordinates, in solution order. Duplicate
			// solution steps add the same placeholder again.
			foreach (MineConfig.GridPos sp in solution)
			{
				foreach (Placeholder ph in allPlaceholders)
				{
					if (sp.x == ph.transform.localPosition.x)
						if (sp.y == ph.transform.localPosition.y)
							placeholders.Add(ph);
				}
			}
			
			// Blinks each placeholder 0.5 s apart, holds 0.5 s, then resets each 0.25 s apart,
			// repeating until ready is cleared.
			while (ready)
			{
				foreach (Placeholder ph in placeholders)
				{
					ph.HintBlink();
					yield return new WaitForSeconds(0.5f);
					if (!ready) break;
				}
				if (!ready) break;
				
				yield return new WaitForSeconds(0.5f);
				
				foreach (Placeholder ph in placeholders)
				{
					ph.ResetHintBlink();
					yield return new WaitForSeconds(0.25f);
					if (!ready) break;
				}
			}
			
			// Clears the blink state at once and allows another hint.
			foreach (Placeholder ph in placeholders)
			{
				ph.ResetHintBlinkNow();
			}
			
			hinting = false;
		}
	}
}
