/*
 * Acts as a global event hub: static fields give any script a named signal it can subscribe to or
 * raise without holding a reference to the sender. Four signals are plain static C# events, each
 * with a null-checked invoker method, and the rest are Evnt objects whose Emit runs their Observer
 * handlers. Awake empties the static events and replaces the Evnt objects with fresh ones, so
 * subscribers must attach after it runs. The other scripts here subscribe in Start, which Unity
 * runs after Awake for objects present when the scene loads. Awake also builds the Achievements
 * list from nine of the Evnt objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Eventz : MonoBehaviour {

	/// <summary>
	/// Wraps one multicast delegate so a signal can be held in a field, put in a list and raised by
	/// reference; the handlers live on the instance, so replacing the instance drops them all.
	/// </summary>
	public class Evnt {
		public delegate void Actn();
		public event Actn Observer;
		/// <summary>
		/// Calls the handlers synchronously in subscription order; with no subscribers Observer is
		/// null and the call does nothing.
		/// </summary>
		public void Emit() { if (Observer != null) {Observer ();}}
	}

	/// <summary>
	/// Unlike the Evnt fields, these static events exist without Awake, but Awake sets them to
	/// null, so a handler added before it runs is lost.
	/// </summary>
	public delegate void PrepareUndoAction();
	public static event PrepareUndoAction OnPrepareUndo;
	/// <summary>
	/// Raising a static event with no handlers would throw on the null delegate, so the check is
	/// needed; the three invokers below follow the same pattern.
	/// </summary>
	public static void PrepareUndo() { if (OnPrepareUndo != null) {OnPrepareUndo ();} }

	public delegate void UndoAction();
	public static event UndoAction OnUndo;
	public static void Undo() { if (OnUndo != null) {OnUndo ();} }

	public delegate void SelectedLevelAction();
	public static event SelectedLevelAction OnSelectedLevel;
	public static void SelectedLevel() { if (OnSelectedLevel != null) {OnSelectedLevel ();} }

	public delegate void StartTimeAvailableAction();
	public static event StartTimeAvailableAction OnStartTimeAvailable;
	public static void StartTimeAvailable() { if (OnStartTimeAvailable != null) {OnStartTimeAvailable ();} }

	/// <summary>
	/// Stays null until Awake assigns it; subscribing to or emitting any of these fields earlier
	/// throws a NullReferenceException.
	/// </summary>
	public static Evnt OnAppStarted;
	public static Evnt OnLoginToGameCenter;
	public static Evnt OnLoginToGpgs;
	
	/// <summary>
	/// Filled in Awake in a fixed order: index 0 is OnTutorialCompleted and indexes 1 to 8 are
	/// OnPack1Completed to OnPack8Completed, so pack n maps to index n.
	/// </summary>
	public static List<Evnt> Achievements;

	public static Evnt OnTutorialCompleted;
	public static Evnt OnPack1Completed;
	public static Evnt OnPack2Completed;
	public static Evnt OnPack3Completed;
	public static Evnt OnPack4Completed;
	public static Evnt OnPack5Completed;
	public static Evnt OnPack6Completed;
	public static Evnt OnPack7Completed;
	public static Evnt OnPack8Completed;

	public static Evnt OnLevelStarted;
	public static Evnt OnQuitLevel;
	public static Evnt OnNextLevel;

	public static Evnt OnLoadGameScene;
	public static Evnt OnStartGame;
	public static Evnt OnStartTutorial;

	public static Evnt OnEndTutorialLevel;
	public static Evnt OnTutorialFinished;

	public static Evnt OnMoveStarted;
	public static Evnt OnPrepareMovement;
	public static Evnt OnMadeAMove;
	public static Evnt OnBlast;

	public static Evnt OnPrepareWonAnimation;
	public static Evnt OnPrepareLostAnimation;

	public static Evnt OnWon;
	public static Evnt OnLost;

	public static Evnt OnUpdatedGrid;
	public static Evnt OnSelectedMine;

	public static Evnt OnLoadingsScreenFadedOut;
	public static Evnt OnChangeStoneColor;

	public static Evnt OnSwipeUp;
	public static Evnt OnSwipeRight;
	public static Evnt OnSwipeDown;
	public static Evnt OnSwipeLeft;
	public static Evnt OnSwiped;
	public static Evnt OnOffBoard;
	public static Evnt OnScreenSmash;

	public static Evnt OnPackSelected;

	public static Evnt OnToggleSettingsMenu;
	public static Evnt OnToggleCreditsMenu;
	public static Evnt OnToggleLevlesMenu;
	public static Evnt OnBackToMainMenu;
	public static Evnt OnTurnedOnAudio;
	public static Evnt OnTurnedOffAudio;
	public static Evnt OnTurnedOnMusic;
	public static Evnt OnTurnedOffMusic;
	public static Evnt OnToggleIngameMenu;
	public static Evnt OnTurnedOnColorBlindMode;
	public static Evnt OnTurnedOffColorBlindMode;

	public static Evnt OnChangeColor;

	public static Evnt OnGameOver;
	public static Evnt OnScored;
	public static Evnt OnUpdatedScore;
	public static Evnt OnInterstitialDone;
	public static Evnt OnShowScoreScreen;

	public static Evnt OnLevelEditorItemSelected;

	public static Evnt OnShowVideoButtonForHints;
	public static Evnt OnHintVideoFinished;
	public static Evnt OnSkipVideoFinished;
	public static Evnt OnCoinVideoFinished;

	public static Evnt OnTriggerUndo;
	public static Evnt OnDisabledAds;
	public static Evnt OnDisabledAdsFailed;

	public static Evnt OnUseHint;
	public static Evnt OnHintsUpdated;
	public static Evnt OnSkipHintOffer;

	public static Evnt OnUnlockedPack2;
	public static Evnt OnUnlockedPack3;
	public static Evnt OnUnlockedPack4;
	public static Evnt OnUnlockedPack5;
	public static Evnt OnUnlockedPack6;
	public static Evnt OnUnlockedPack7;
	public static Evnt OnUnlockedPack8;

	/// <summary>
	/// Runs once per Eventz component, so a second instance in a scene would reset all signals
	/// again.
	/// </summary>
	void Awake() {

		// Clearing the static events drops handlers left by objects from an earlier load, which
		// would otherwise still run on the next raise.
		OnPrepareUndo = null;
		OnUndo = null;
		OnSelectedLevel = null;
		OnLost = null;
		OnStartTimeAvailable = null;

		// Each new Evnt starts with no observers, so this also discards any handlers attached
		// before Awake ran.
		OnAppStarted = new Evnt ();
		OnLoginToGameCenter = new Evnt ();
		OnLoginToGpgs = new Evnt ();

		OnTutorialCompleted = new Evnt ();
		OnPack1Completed = new Evnt ();
		OnPack2Completed = new Evnt ();
		OnPack3Completed = new Evnt ();
		OnPack4Completed = new Evnt ();
		OnPack5Completed = new Evnt ();
		OnPack6Completed = new Evnt ();
		OnPack7Completed = new Evnt ();
		OnPack8Completed = new Evnt ();

		OnLevelStarted = new Evnt ();
		OnQuitLevel = new Evnt ();
		OnNextLevel = new Evnt ();

		OnLoadGameScene = new Evnt ();
		OnStartGame = new Evnt ();
		OnStartTutorial = new Evnt ();

		OnEndTutorialLevel = new Evnt ();
		OnTutorialFinished = new Evnt ();

		OnMoveStarted = new Evnt ();
		OnPrepareMovement = new Evnt ();
		OnMadeAMove = new Evnt ();
		OnBlast = new Evnt ();

		OnPrepareWonAnimation = new Evnt ();
		OnPrepareLostAnimation = new Evnt ();

		OnWon = new Evnt ();
		OnLost = new Evnt ();

		OnUpdatedGrid = new Evnt ();
		OnSelectedMine = new Evnt ();

		OnLoadingsScreenFadedOut = new Evnt ();
		OnChangeStoneColor = new Evnt ();

		OnOffBoard = new Evnt ();
		OnScreenSmash = new Evnt ();

		OnPackSelected = new Evnt ();

		OnToggleSettingsMenu = new Evnt ();
		OnToggleCreditsMenu = new Evnt ();
		OnToggleLevlesMenu = new Evnt ();
		OnBackToMainMenu = new Evnt ();
		OnTurnedOnAudio = new Evnt ();
		OnTurnedOffAudio = new Evnt ();
		OnTurnedOnMusic = new Evnt ();
		OnTurnedOffMusic = new Evnt ();
		OnToggleIngameMenu = new Evnt ();
		OnTurnedOnColorBlindMode = new Evnt ();
		OnTurnedOffColorBlindMode = new Evnt ();

		OnChangeColor = new Evnt ();

		OnSwipeUp = new Evnt ();
		OnSwipeRight = new Evnt ();
		OnSwipeDown = new Evnt ();
		OnSwipeLeft = new Evnt ();
		OnSwiped = new Evnt ();

		OnLevelEditorItemSelected = new Evnt ();

		OnShowVideoButtonForHints = new Evnt ();
		OnHintVideoFinished = new Evnt ();
		OnSkipVideoFinished = new Evnt ();
		OnCoinVideoFinished = new Evnt ();
		OnTriggerUndo = new Evnt ();
		OnDisabledAds = new Evnt ();
		OnDisabledAdsFailed = new Evnt ();

		OnUseHint = new Evnt ();
		OnHintsUpdated = new Evnt ();
		OnSkipHintOffer = new Evnt ();

		OnGameOver = new Evnt ();
		OnScored = new Evnt ();
		OnUpdatedScore = new Evnt ();
		OnInterstitialDone = new Evnt ();
		OnShowScoreScreen = new Evnt ();

		OnUnlockedPack2 = new Evnt ();
		OnUnlockedPack3 = new Evnt ();
		OnUnlockedPack4 = new Evnt ();
		OnUnlockedPack5 = new Evnt ();
		OnUnlockedPack6 = new Evnt ();
		OnUnlockedPack7 = new Evnt ();
		OnUnlockedPack8 = new Evnt ();

		// The list holds the same instances as the named fields, so Achievements[3].Emit() reaches
		// the same handlers as OnPack3Completed.Emit().
		Achievements = new List<Evnt> ();
		Achievements.Add (OnTutorialCompleted);
		Achievements.Add (OnPack1Completed);
		Achievements.Add (OnPack2Completed);
		Achievements.Add (OnPack3Completed);
		Achievements.Add (OnPack4Completed);
		Achievements.Add (OnPack5Completed);
		Achievements.Add (OnPack6Completed);
		Achievements.Add (OnPack7Completed);
		Achievements.Add (OnPack8Completed);

	}
}
