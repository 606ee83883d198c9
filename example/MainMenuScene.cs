/*
 * Builds the main menu scene. A camera moves between panels, shared services and one audio clip
 * holder are created, and a Menus root holds the main, settings, credits and level menus at
 * offsets matching the camera and menu moves. MainMenuManager receives the loading screen and the
 * two menus, which both start inactive. Levels builds a scrollable menu of three packs sharing one
 * marker prefab, and PackObject registers each pack and its title with the ScrollableMenu in
 * matching order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 0, the main menu. The camera slides to the settings (right) and credits (left) panels;
/// the levels menu lies below the main menu and the whole menu slides up to it.
/// </summary>
static class MainMenuScene {
	public static void Build() {
		Camera camera = Kit.Basics(18);
		// The camera's ±20 x moves line up with the settings panel at x 20 and the credits panel
		// at x -20.
		camera.gameObject.AddComponent<MoveOnToggleSettingsMenu>().delta = new Vector3(20, 0, 0);
		camera.gameObject.AddComponent<MoveOnToggleCreditsMenu>().delta = new Vector3(-20, 0, 0);
		camera.gameObject.AddComponent<MoveOnBackToMainMenu>();
		Kit.Services();
		// The clip holder is built only when no object named AudioClips already exists, so at most
		// one is made this way.
		if (!GameObject.Find("AudioClips")) AudioClipsObject();
		Kit.AchievementManager();
		// TimeProvider's URL is whatever TimeServer.Start returns.
		new GameObject("TimeProvider").AddComponent<TimeProvider>().timeServerUrl = TimeServer.Start();
		new GameObject("ScrollHandler").AddComponent<ScrollHandler>();
		LoadingScreen loading = Kit.LoadingScreen();
		Kit.LoadingIndicator();
		Kit.Background(camera);

		GameObject menus = Kit.Make("Menus");
		// The level menu sits at y -40, so moving Menus up by 40 brings it to the origin.
		menus.AddComponent<MoveOnLevelsMenuToggle>().delta = new Vector3(0, 40, 0);
		GameObject mainMenu = Kit.Make("MainMenu", menus.transform).Inactive();
		GameObject levelMenu = Kit.Make("LevelMenu", menus.transform, 0, -40).Inactive();

		MainMenuManager manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
		manager.loadingScreen = loading;
		manager.mainMenu = mainMenu;
		manager.levelMenu = levelMenu;

		Logo(mainMenu.transform);
		// Main menu buttons are spaced 3 units apart, from y 2 down to -13, below the logo at y 9.
		Kit.Button<TriggerOnToggleLevelsMenu>("Levels", mainMenu.transform, 0, 2, "PLAY");
		Kit.Button<TriggerSettingsMenu>("Settings", mainMenu.transform, 0, -1, "SETTINGS");
		Kit.Button<TriggerCreditsMenu>("Credits", mainMenu.transform, 0, -4, "CREDITS").loadingScreen = loading;
		Kit.Button<LoadEditorButton>("Editor", mainMenu.transform, 0, -7, "EDITOR");
		Kit.Button<GameCenterButton>("Achievements", mainMenu.transform, 0, -10, "ACHIEVEMENTS");
		Kit.Button<QuitButton>("Quit", mainMenu.transform, 0, -13, "QUIT");

		// The settings panel sits at x 20, one camera move to the right.
		GameObject settings = Kit.Make("SettingsMenu", menus.transform, 20, 0);
		Kit.Label("SettingsTitle", settings.transform, 0, 10, "SETTINGS");
		Kit.Toggle<AudioToggle>("Audio", settings.transform, 0, 6, "AUDIO");
		Kit.Toggle<MusicToggle>("Music", settings.transform, 0, 3, "MUSIC");
		Kit.Toggle<ColorBlindToggle>("ColorBlind", settings.transform, 0, 0, "COLOR_BLIND");
		Kit.Toggle<ScreenShakeToggle>("ScreenShake", settings.transform, 0, -3, "SCREEN_SHAKE");
		Kit.Button<TriggerBackToMainMenu>("Back", settings.transform, 0, -7, "BACK").loadingScreen = loading;

		// The credits panel sits at x -20, one camera move to the left.
		GameObject credits = Kit.Make("CreditsMenu", menus.transform, -20, 0);
		Kit.Label("CreditsText", credits.transform, 0, 4, "CREDITS_TEXT");
		Kit.Button<TriggerBackToMainMenu>("Back", credits.transform, 0, -7, "BACK").loadingScreen = loading;

		Levels(levelMenu.transform);
	}

	static void AudioClipsObject() {
		GameObject go = new GameObject("AudioClips");
		AudioClips clips = go.AddComponent<AudioClips>();
		// Reflection gives every public AudioSource field of AudioClips its own source, with a
		// clip named after the field.
		foreach (var field in typeof(AudioClips).GetFields()) {
			// Fields whose names start with "song" get 90 s clips; all others get 0.3 s.
			if (field.FieldType == typeof(AudioSource)) field.SetValue(clips, go.Audio(field.Name, field.Name.StartsWith("song") ? 90f : 0.3f));
		}
	}

	static void Logo(Transform parent) {
		GameObject logo = Kit.Make("Logo", parent, 0, 9);
		Logo script = logo.Tappable<Logo>(8, 3);
		script.toScale = logo.transform;
		script.rndr = logo.Sprite();
		// The logo swings 3 degrees with a 2 s duration.
		logo.AddComponent<Swinging>().degree = 3;
		logo.GetComponent<Swinging>().duration = 2;
		// Each Bullet call makes a new prefab, so the logo's bullet is separate from the game
		// scene's.
		script.bulletPrefab = Bullet();
		GameObject explosion = Kit.Effect("LogoExplosion", 0.6f);
		OnBoardExplosion grow = explosion.AddComponent<OnBoardExplosion>();
		// The logo explosion grows to 3 times size in 0.4 s within a 0.6 s life.
		grow.targetScale = 3;
		grow.duration = 0.4f;
		script.explosionPrefab = explosion.Prefab();

		GameObject splash = Kit.Make("LogoSplash", logo.transform, 0, -2);
		Splash line = splash.AddComponent<Splash>();
		line.line = splash.Line();
		// Two empty children mark x -4 and 4 under the splash; the line draws over 1 s after a 0.5
		// s delay and fades out when done.
		Kit.Make("SplashStart", splash.transform, -4, 0);
		Kit.Make("SplashEnd", splash.transform, 4, 0);
		line.duration = 1;
		line.delay = 0.5f;
		line.fadeOutWhenDone = true;
	}

	/// <summary>The bullet that flies at the logo and at tapped stones.</summary>
	public static GameObject Bullet() {
		GameObject bullet = Kit.Make("Bullet");
		bullet.AddComponent<Bullet>().rndr = bullet.Sprite();
		bullet.Trail(bullet.Line());
		return bullet.Prefab();
	}

	static void Levels(Transform levelMenu) {
		ScrollableMenu menu = levelMenu.gameObject.AddComponent<ScrollableMenu>();
		// Packs are 30 units apart; packs and titles are filled by PackObject in the same order.
		menu.distanceBetweenPacks = 30;
		menu.log = Kit.Make("ScrollLog", levelMenu).AddComponent<UnityEngine.UI.Text>();
		menu.packs = new List<Transform>();
		menu.titles = new List<Transform>();
		GameObject marker = Marker();
		// The tutorial pack is number 0, unlocked, and carries its own Mine.
		Pack tutorial = PackObject(levelMenu, menu, "TutorialPack", "tutorial", "TUTORIAL", 0, marker);
		tutorial.tutorial = true;
		tutorial.unlocked = true;
		tutorial.gameObject.AddComponent<Mine>();
		Pack pack1 = PackObject(levelMenu, menu, "Pack1", "pack1", "PACK_1", 1, marker);
		pack1.unlocked = true;
		// Pack 2 names pack 1 as its previous pack and requires 2 stars.
		Pack pack2 = PackObject(levelMenu, menu, "Pack2", "pack2", "PACK_2", 2, marker);
		pack2.previousPack = pack1;
		pack2.requiredStars = 2;

		GameObject tap = Kit.Label("TapToPlay", levelMenu, 0, -12, "TAP_TO_PLAY");
		tap.Tappable<TapToPlay>(8, 2).rndr = tap.GetComponent<MeshRenderer>();
		// The tap-to-play label pulses by 5 % with 0.8 s halves, starting on its own.
		Pulsing pulsing = tap.AddComponent<Pulsing>();
		pulsing.autoStart = true;
		pulsing.scaleFactor = 0.05f;
		pulsing.halfDuration = 0.8f;
	}

	static Pack PackObject(Transform levelMenu, ScrollableMenu menu, string name, string filename, string titleKey, int number, GameObject marker) {
		// The title is added first, so titles[Count - 1] further down is this pack's own title.
		menu.titles.Add(Kit.Label(name + "Title", levelMenu, 0, 12, titleKey).transform);
		GameObject go = Kit.Make(name, levelMenu, 0, 8);
		menu.packs.Add(go.transform);
		Pack pack = go.AddComponent<Pack>();
		pack.filename = filename;
		pack.packNumber = number;
		// packNumber and levelNumber both take the same number.
		pack.levelNumber = number;
		pack.levelsPerRow = 4;

		GameObject container = Kit.Make(name + "Levels", go.transform).Scaled(2);
		pack.levelsContainer = container.AddComponent<LevelContainer>();
		pack.levelsContainer.levelPlaceholderPrefab = marker;
		pack.levelsContainer.title = menu.titles[menu.titles.Count - 1].gameObject;
		// The pack colour is StoneColors()[number]; the packs here use indices 0 to 2 of the five
		// colours.
		pack.levelsContainer.color = Kit.StoneColors()[number];
		pack.levelsContainer.textUnlockedColor = Color.white;
		pack.levelsContainer.textLockedColor = new Color(0.5f, 0.5f, 0.5f);
		pack.levelsContainer.ratingColor = Color.white;
		pack.levelsContainer.headerRatingRndr = Kit.Make(name + "Rating", go.transform, 4, 2).Sprite();

		GameObject header = Kit.Make(name + "Stars", go.transform, 0, 2);
		pack.starsCounter = Kit.Make(name + "StarsCounter", header.transform).Text();
		GameObject locked = Kit.Make(name + "Locked", go.transform, 4.5f, -4);
		Kit.Label(name + "LockedText", locked.transform, 0, 2, "LOCKED");
		pack.requiredStarsCounter = Kit.Make(name + "RequiredKeys", locked.transform).Text();
		// The locked panel is the tap target for unlocking, with a 6×4 collider, and shows the
		// required-stars count.
		locked.Tappable<UnlockPackButton>(6, 4);
		pack.lockedContainer = locked;
		GameObject puff = Kit.Effect(name + "KeyPuff", 0.5f);
		// Each pack gets its own 0.5 s puff prefab.
		pack.countPuffPrefab = puff.Prefab();
		return pack;
	}

	/// <summary>The level marker LevelContainer lays out: number, rating, a tap target.</summary>
	static GameObject Marker() {
		GameObject go = Kit.Make("Level");
		// The marker carries a Mine and a MineSprite with a 2×2 tap target.
		go.AddComponent<Mine>();
		MineSprite sprite = go.Tappable<MineSprite>(2, 2);
		sprite.rndr = go.Sprite();
		sprite.ratingTextRndr = Kit.Make("LevelStar", go.transform, 0.6f, 0.6f).Sprite();
		sprite.ratingBgRndr = Kit.Make("LevelStarBackground", go.transform, 0.6f, 0.6f).Sprite();
		sprite.levelNumberText = Kit.Make("LevelNumber", go.transform).Text();
		// The level number field reuses the same TextMesh as levelNumberText.
		sprite.levelNumberRndr = sprite.levelNumberText;
		sprite.lockedColor = new Color(0.3f, 0.3f, 0.3f);
		GameObject blink = Kit.Make("LevelBlink", go.transform);
		blink.Sprite();
		sprite.blink = blink.AddComponent<BlinkingButton>();
		// The marker's blink starts inactive.
		sprite.blink.startActive = false;
		return go.Prefab();
	}
}
