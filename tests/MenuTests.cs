/*
 * Checks main-menu behaviour and services that run in every scene. Each test starts the host with
 * Play.Start or Play.ToPack1Level, feeds scripted input through Play.Run and reads back rendered
 * text, the log, the saved game, static flags and Engine.Objects. Global state such as the UI
 * culture or the savegame file is set before the host starts or restarts. Event tests subscribe to
 * Eventz observers once the scene is up, then compare the events raised in order. Play.Restart is
 * used to check what survives in the saved file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main-menu jobs and those that run throughout, through the host's scenes.</summary>
public class MenuTests {
	[Theory]
	[InlineData("de-DE", "Spielen")]
	[InlineData("zh-CN", "开始")]
	[InlineData("zh-TW", "開始")]
	public void StartLoadsStorageStringsInTheSystemLanguageAndThemeThenRevealsTheMenu(string language, string play) {
		// The UI culture is process-wide, so it is saved here and restored in finally to keep
		// later tests on the previous culture.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(language);
		try {
			Play.Start(Play.Returning());
			// After one second the menu is still hidden; by five seconds it shows the label in the
			// chosen language.
			Assert.DoesNotContain("Levels:", Play.Run("wait 1"));
			string menu = Play.Run("wait 4");
			Assert.Contains("Levels: " + play, menu);
			Assert.True(MainMenuManager.storageFinishedLoading);
			// Only the red channel of the theme's background colour is compared.
			Assert.Equal(new Color(0.12f, 0.12f, 0.16f).r, Camera.main.backgroundColor.r);
			Assert.False(Play.Saved.score.firstTime);
		} finally {
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void SettingsTogglesAreSavedAndRaiseTheirEvents() {
		Play.Start(Play.Returning());
		Play.Run("wait 5");
		var events = new List<string>();
		// Observers are added after the menu has loaded, so only events from the later taps are
		// recorded.
		Eventz.OnTurnedOffAudio.Observer += () => events.Add("audio off");
		Eventz.OnTurnedOnMusic.Observer += () => events.Add("music on");
		Eventz.OnTurnedOnColorBlindMode.Observer += () => events.Add("colour-blind on");

		string settings = Play.Run("tap Settings", "wait 1", "tap Audio", "tap Music", "tap ColorBlind", "tap ScreenShake");
		Assert.Contains("Audio: Sound [off]", settings);
		Assert.Contains("Music: Music [on]", settings);
		Settings.SettingsConfig saved = Play.Saved.settings;
		Assert.Equal((false, true, true, false), (saved.audio, saved.music, saved.colorBlindMode, saved.screenShake));
		// Only the three subscribed events are recorded, in the order the toggles were tapped.
		Assert.Equal(new[] { "audio off", "music on", "colour-blind on" }, events);

		Assert.Contains("Levels: Play", Play.Run("tap Back", "wait 1"));
	}

	[Fact]
	public void CreditsAndLevelsMenusOpenAndBackReturns() {
		Play.Start(Play.Returning());
		Play.Run("wait 5");
		Assert.Contains("CreditsText: A puzzle by the team", Play.Run("tap Credits", "wait 1"));
		Assert.Contains("Levels: Play", Play.Run("tap Back", "wait 1"));

		string levels = Play.Run("tap Levels", "wait 1");
		Assert.Contains("TutorialPackTitle: Tutorial", levels);
		Assert.DoesNotContain("Levels: Play", levels);
	}

	[Fact]
	public void PacksAreBrowsedAndShowLevelsLocksStarsAndRequiredKeys() {
		Play.Start(Play.Returning());
		Play.Run("wait 5", "tap Levels", "wait 1");
		// A drag of one unit does not bring pack1 into view, while a drag of ten units shows its
		// stars counter.
		Assert.DoesNotContain("Pack1StarsCounter", Play.Run("drag 0 -5 0 -4", "wait 1"));
		Assert.Contains("Pack1StarsCounter: 0/6", Play.Run("drag 0 -5 0 5", "wait 1"));
		Assert.Contains("TutorialPackTitle", Play.Run("key UpArrow", "wait 1"));
		Assert.Contains("Pack1Title", Play.Run("tap TapToPlay", "wait 1"));
		// The wheel moves on to pack2, which shows that it requires 2 keys.
		Assert.Contains("Pack2RequiredKeys: 2", Play.Run("wheel -1", "wait 1"));

		var savegame = Play.Returning();
		// Levels 0 and 1 are unlocked, and only level 0 has a second argument of 1, which matches
		// the 1/6 stars counter. Two earned coins are added to the pack.
		var levels = Enumerable.Range(0, 6).Select(i => new MineState(i < 2, i == 0 ? 1 : 0)).ToList();
		savegame.packStates.Add(new Pack.PackState { id = "pack1", unlocked = true, earnedCoins = 2, levelStates = levels });
		Play.Start(savegame);
		string pack1 = Play.Run("wait 5", "tap Levels", "wait 1", "key DownArrow", "wait 1");
		Assert.Contains("Pack1StarsCounter: 1/6", pack1);
		Assert.Contains("LevelNumber: 6", pack1);
		var markers = Play.Find<Pack>("Pack1").levelsContainer.GetComponentsInChildren<MineSprite>();
		Assert.Equal(new[] { true, true, false, false, false, false }, markers.Select(m => m.GetComponent<Mine>().state.isUnlocked));
		Assert.True(markers[0].ratingTextRndr.enabled);
		Assert.False(markers[1].ratingTextRndr.enabled);

		// With those coins, pack2 no longer lists required keys and shows a counter of 0/2.
		string pack2 = Play.Run("key DownArrow", "wait 1");
		Assert.DoesNotContain("Pack2RequiredKeys", pack2);
		Assert.Contains("Pack2StarsCounter: 0/2", pack2);
	}

	[Fact]
	public void ALockedLevelDoesNothingAndAnUnlockedOneLoadsTheGame() {
		Play.Start(Play.Returning());
		// Level 2 is locked, so tapping it leaves the menu in scene 0.
		Play.Run("wait 5", "tap Levels", "wait 1", "key DownArrow", "wait 1", "tap Level 2", "wait 2");
		Assert.Equal(0, Engine.activeScene);

		string game = Play.Run("tap Level 1", "wait 5");
		Assert.Equal(1, Engine.activeScene);
		Assert.Equal(("pack1", 0), (Score.currentMine.pack.filename, Score.currentMine.levelIndex));
		Assert.Contains("Moves: 0/3", game);
	}

	[Fact]
	public void TheTutorialStartsOnFirstStartRunsItsLevelsAndGoesHome() {
		// Without a savegame, the first start runs the tutorial.
		Play.Start();
		string first = Play.Run("wait 9");
		Assert.True(GameManager.tutorialMode);
		Assert.Contains("TutorialHint: Tap a stone next to one of its colour", first);

		Assert.Contains("TutorialHint: Push every stone off the board", Play.Run("cell 1 1", "wait 4"));
		Transform marker = GameObject.Find("Border2").transform;
		// Samples Border2 every 1/60 s for seven seconds and fails if it ever enters the board
		// area, which is x from -0.4 to 3.4 and y from -0.4 to 2.4.
		for (int frame = 0; frame < 7 * 60; frame++) {
			Host.Wait(1 / 60f);
			Vector3 at = marker.localPosition;
			Assert.False(at.x > -0.4f && at.x < 3.4f && at.y > -0.4f && at.y < 2.4f, "the marker crosses the 4x3 board at " + at);
		}
		Assert.Contains("TutorialDone: Tutorial complete!", Play.Run("cell 0 1", "wait 3", "cell 2 0", "wait 5"));
		Assert.Contains("Levels: Play", Play.Run("tap Next", "wait 6"));
		Assert.False(Play.Saved.score.firstTime);

		// Once the tutorial is saved as done, a restart stays in menu scene 0.
		Play.Restart();
		Play.Run("wait 9");
		Assert.Equal(0, Engine.activeScene);
	}

	[Fact]
	public void CompletingAPackReportsItsAchievementAndTheListShowsIt() {
		var savegame = Play.Returning();
		// Both tutorial levels are unlocked, so finishing level 2 completes the pack.
		savegame.packStates.Add(new Pack.PackState { id = "tutorial", unlocked = true, levelStates = { new MineState(true), new MineState(true) } });
		Play.Start(savegame);
		Play.Run("wait 5", "tap Levels", "wait 1", "tap Level 2", "wait 5", "cell 0 1", "wait 3", "cell 2 0", "wait 5");
		Assert.Equal(new[] { Constants.ACHIEVEMENT_1 }, Social.reported);
		Assert.True(Social.localUser.authenticated);

		Play.Restart();
		Play.Run("wait 5", "tap Achievements");
		Assert.Contains("achievements: " + Constants.ACHIEVEMENT_1, Play.Log.ToString());
	}

	[Fact]
	public void TappingTheLogoShootsABulletAndExplodesButNotWhileLoading() {
		Play.Start(Play.Returning());
		Play.Run("wait 5", "tap Credits", "tap Logo");
		// The Logo tap made while the credits are still opening must not spawn a bullet.
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Bullet(Clone)");

		Play.Run("wait 2", "tap Back", "wait 2", "tap Logo");
		Assert.Contains(Engine.Objects, o => o.name == "Bullet(Clone)");
		Play.Run("wait 0.4");
		Assert.Contains(Engine.Objects, o => o.name == "LogoExplosion(Clone)");
		// The explosion leaves the logo's x scale different from 1.
		Assert.NotEqual(1f, GameObject.Find("Logo").transform.localScale.x);
	}

	[Fact]
	public void TheEditorOpensAndQuitEndsTheGame() {
		Play.Start(Play.Returning());
		Play.Run("wait 5", "tap Editor", "wait 0.1");
		Assert.Equal(2, Engine.activeScene);

		Play.Restart();
		Play.Run("wait 5", "tap Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheSavegameIsEncryptedLoadedOnceWrittenOnChangeAndAnUnreadableOneStartsFresh() {
		Play.Start(Play.Returning());
		Play.Run("wait 5");
		// The saved file must not contain the plain word "Savegame".
		Assert.DoesNotContain("Savegame", File.ReadAllText(Play.SavegameFile));
		int writes = Play.Saved.increment;

		// The file is overwritten with garbage while the game runs. The next setting change must
		// still save with increment one higher and keep firstTime false.
		File.WriteAllText(Play.SavegameFile, "garbage");
		Play.Run("tap Settings", "wait 1", "tap Music");
		Assert.True(Play.Saved.settings.music);
		Assert.Equal(writes + 1, Play.Saved.increment);
		Assert.False(Play.Saved.score.firstTime);

		// An unreadable file at startup gives a fresh savegame with firstTime set and 5 hints.
		File.WriteAllText(Play.SavegameFile, "garbage");
		Play.Restart();
		Assert.True(CloudKitStorage.savegame.score.firstTime);
		Assert.Equal(5, CloudKitStorage.savegame.score.hints);
	}

	[Fact]
	public void MusicPlaysInTheGameWhenOnAndEffectsOnlyWithSound() {
		var savegame = Play.Returning();
		savegame.settings.music = true;
		Assert.Contains("plays: song1", Play.ToPack1Level(1, savegame));
		AudioClips clips = Play.Find<AudioClips>("AudioClips");
		// Reopening the level twice must leave exactly one of the two songs playing, at full
		// volume.
		for (int replay = 0; replay < 2; replay++) {
			Play.Run("tap Menu", "wait 1", "tap Home", "wait 6", "tap Level 1", "wait 5");
			Assert.Equal(1f, new[] { clips.song1, clips.song2 }.Single(song => song.isPlaying).volume);
		}
		Assert.Contains("trigger", Play.Run("cell 1 1", "wait 0.1"));

		// With music and sound both turned off, a tap plays no song and no trigger sound.
		Play.Run("tap Menu", "wait 1", "tap Settings", "wait 1.5", "tap Music", "tap Audio", "wait 3");
		string silent = Play.Run("cell 0 1", "wait 0.1");
		Assert.DoesNotContain("song1", silent);
		Assert.DoesNotContain("trigger", silent);
	}

	[Fact]
	public void TheTimeComesFromTheServerOrElseTheDeviceClock() {
		Play.Start(Play.Returning());
		Play.Run("wait 2");
		Assert.Contains("remote time: ", Play.Log.ToString());
		// The server time must be within five seconds of the device clock.
		Assert.True(Math.Abs((TimeProvider.Now() - DateTime.Now).TotalSeconds) < 5);

		// The object is created inactive so that the URL is set before the component becomes
		// active, which Unity defers until SetActive(true). After six seconds the log shows the
		// local fallback.
		var offline = new GameObject("OfflineTime");
		offline.SetActive(false);
		offline.AddComponent<TimeProvider>().timeServerUrl = "http://127.0.0.1:1/";
		offline.SetActive(true);
		Play.Run("wait 6");
		Assert.Contains("local time: ", Play.Log.ToString());
	}

	[Fact]
	public void StoneColoursFollowAShuffledMappingThatShiftSReshuffles() {
		Play.ToPack1Level();
		// The mapping holds each of the types 0 to 4 exactly once.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, StoneColorPicker.types.OrderBy(t => t));
		int changes = 0;
		Eventz.OnChangeColor.Observer += () => changes++;
		Play.Run("key S shift");
		Assert.Equal(1, changes);
		StoneColor stone = Engine.Objects.Select(o => o.GetComponent<StoneColor>()).First(s => s);
		// A stone's colour is looked up through the mapping, as colors[types[type]].
		Assert.Equal(stone.colors[StoneColorPicker.types[stone.type]], stone.rndr.material.GetColor("_TheColor"));
	}

	[Fact]
	public void EffectsRunWhenAStoneFires() {
		Play.ToPack1Level(1);
		var border = new HashSet<Vector3>();
		// Over seven seconds, Border1 must take more than three distinct positions.
		for (int i = 0; i < 70; i++) {
			Host.Wait(0.1f);
			border.Add(GameObject.Find("Border1").transform.localPosition);
		}
		Assert.True(border.Count > 3);
		Vector3 camera = Camera.main.transform.position;
		Play.Run("cell 1 1", "wait 0.2");
		// Tapping a stone fires a bullet whose line renderer is enabled. After 0.6 s an explosion
		// exists and the camera has moved.
		GameObject bullet = Engine.Objects.First(o => o.name == "Bullet(Clone)");
		Assert.True(bullet.GetComponent<LineRenderer>().enabled);
		Play.Run("wait 0.6");
		Assert.Contains(Engine.Objects, o => o.name == "StoneExplosion(Clone)");
		Assert.NotEqual(camera, Camera.main.transform.position);
	}

	[Fact]
	public void ASwipeRaisesTheEventOfItsFirstClearDirectionOnce() {
		Play.ToPack1Level();
		var swipes = new List<string>();
		Eventz.OnSwipeRight.Observer += () => swipes.Add("right");
		Eventz.OnSwipeUp.Observer += () => swipes.Add("up");
		Eventz.OnSwipeDown.Observer += () => swipes.Add("down");
		Play.Run("drag -5 -12 5 -12");
		// Swipe is off at first, so a drag raises no event.
		Assert.Empty(swipes);

		GameManager._.GetComponent<Swipe>().enabled = true;
		// The horizontal drag raises right, the mostly vertical drag raises up only, and the 0.1
		// drag raises nothing.
		Play.Run("drag -5 -12 5 -12", "drag 0 -12 0.5 -2", "drag 0 -2 0 -2.1");
		Assert.Equal(new[] { "right", "up" }, swipes);
	}

	[Fact]
	public void AutoPlayKeysPlayASolutionAndUndoAndReload() {
		Play.ToPack1Level();
		// Alpha2 autoplays a win, and Ctrl+Z undoes it back to 0/3.
		Play.Run("key Alpha2", "wait 4");
		Assert.True(GameManager.won);
		Play.Run("key Z ctrl", "wait 2");
		Assert.False(GameManager.won);
		Assert.Equal("0/3", GameManager._.movesCounterText.text);
		GameObject board = GameObject.Find("Board");
		Play.Run("key R ctrl", "wait 0.1");
		// Unity's bool conversion is false for a destroyed object, so Ctrl+R must have destroyed
		// the old Board while staying in scene 1.
		Assert.False(board);
		Assert.Equal(1, Engine.activeScene);
	}
}
