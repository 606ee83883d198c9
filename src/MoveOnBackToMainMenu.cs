using UnityEngine;

public class MoveOnBackToMainMenu : MonoBehaviour {
	public Vector3 deltaWhenBackFromIngame;
	private Vector3 startPos;
	/// <summary>
	/// Position is captured once; with the levels menu already visited it is offset so the reset
	/// target matches the shifted layout.
	/// </summary>
	void Start() {
		startPos = transform.position;
		
		if(MainMenuManager.haveAlreadyBeenInLevelsMenu) {
			startPos += deltaWhenBackFromIngame;
		}

		Eventz.OnBackToMainMenu.Observer += () => {
			transform.position = startPos;
		};

		// some stuff stay at right place when back from currently played level (e.g : logo)
		if(updateStartPonWhenGameStarts)
			Eventz.OnStartGame.Observer += () => {
				startPos = transform.position;
			};
	}
	/// <summary>
	/// When set, the position at game start becomes the one restored on return.
	/// </summary>
	public bool updateStartPonWhenGameStarts;
}
