/*
 * Shows the stored hint count outside tutorials, counting to each new value over 0.5 s.
 */
using UnityEngine;
using DG.Tweening;

public class HintText : MonoBehaviour
{
	public TextMesh text;
	
	int originalCoins;
	
	void Start()
	{
		if (!GameManager.tutorialMode && Score.currentMine.config.tutorialNumber < 0)
		{
			originalCoins = CloudKitStorage.savegame.score.hints;
			UpdateText();
			Eventz.OnHintsUpdated.Observer += UpdateText;
		}
	}
	
	void UpdateText()
	{
		DOTween.To( () => { return originalCoins; }, (nc) => { originalCoins = nc; text.text = "" + originalCoins; }, CloudKitStorage.savegame.score.hints, 0.5f ).SetEase(Ease.Linear);
	}
}
