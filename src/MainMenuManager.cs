/*
 * Runs the main menu scene. The loading screen stays up until storage reports it has loaded, and
 * then the menus are revealed. On a mine selection or a tutorial start the screen is covered again
 * and scene 1 loads, and Home reloads the current scene the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {

	public LoadingScreen loadingScreen;

	public GameObject mainMenu;
	public GameObject levelMenu;

	public static bool haveAlreadyBeenInLevelsMenu;
	public static bool pageTransitionInProgress;
	public static bool storageFinishedLoading;

	void Awake () {
		loadingScreen.gameObject.SetActive (true);

		// Static flags outlive scene loads, so they are reset each time the menu scene starts.
		GameManager.gameRunning = false;
		GameManager.tutorialMode = false;
		GameManager.calculateDifficulty = false;
		LevelEditorManager.export = false;

		Application.targetFrameRate = 60;
	}

	IEnumerator Start () {
		Eventz.OnSelectedMine.Observer += StartGame;
        Eventz.OnStartTutorial.Observer += StartTutorial;
		Eventz.OnToggleLevlesMenu.Observer += () => {
			haveAlreadyBeenInLevelsMenu = true;
		};

		StartCoroutine (WaitForStorage ());
		yield return new WaitForSeconds (0);
	}

	public void StartGame () {
		Eventz.OnLoadGameScene.Emit ();
		StartCoroutine (LoadLevel (1, 1.3f));
	}
    
    public void StartTutorial () {
        print("starting tutorial");
        GameManager.tutorialMode = true;
        Eventz.OnLoadGameScene.Emit ();
		StartCoroutine (LoadLevel (1, 1.3f));
    }

	public void Home () {
		StartCoroutine (LoadLevel (SceneManager.GetActiveScene ().buildIndex, 1.0f));
	}

	/// <summary>
	/// Polls every 0.1 s until storageFinishedLoading is set, then shows both menus, waits one
	/// second and slides the loading screen out before emitting OnAppStarted.
	/// </summary>
	IEnumerator WaitForStorage () {
		while (!storageFinishedLoading) {
			yield return new WaitForSeconds (0.1f);
		}

		mainMenu.SetActive (true);
		levelMenu.SetActive (true);

		yield return new WaitForSeconds (1.0f);

		loadingScreen.MoveOut (() => {
			Eventz.OnAppStarted.Emit ();
		});
	}
	
	IEnumerator LoadLevel (int level, float delay) {
		yield return null;

		loadingScreen.MoveIn (() => { SceneManager.LoadScene (level); }, false);
	}
}
