/*
 * Builds the game scene in dependency order. Camera effects and shared services come first, then
 * the board with its BoardManager and TurnMaker, then a BoardInstantiator with one prefab per
 * board element, and finally the GameManager, which receives references to all of them. Each
 * prefab builder assembles an object, wires its components to each other's renderers and effect
 * prefabs, and ends with Kit.Prefab. Hud and ScoreScreen run after the GameManager exists because
 * the undo and restart buttons need it, and one bullet prefab is shared by the stone and every
 * cell kind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1, the game: the board (2.2 units a cell, centred by GameManager), its prefabs, the moves
/// counter, undo, reset, hint, the in-game menu, the score screen and the tutorial containers.
/// </summary>
static class GameScene {
	public static void Build() {
		Camera camera = Kit.Basics(18);
		// Shake and kick strengths are fixed here; the won blink is a green tint and the lost
		// blink a red tint.
		CameraCtrl cameraCtrl = camera.gameObject.AddComponent<CameraCtrl>();
		cameraCtrl.shakeIntensity = 0.3f;
		cameraCtrl.kickIntensity = 0.2f;
		cameraCtrl.wonBlink = new Color(0.3f, 0.5f, 0.3f);
		cameraCtrl.lostBlink = new Color(0.5f, 0.2f, 0.2f);
		// Services, the Score object and the achievement manager are built before the board, the
		// same shared set the main menu builds.
		Kit.Services();
		new GameObject("Score").AddComponent<Score>();
		Kit.AchievementManager();
		LoadingScreen loading = Kit.LoadingScreen();
		Kit.LoadingIndicator();
		Kit.Background(camera);

		// BoardManager and TurnMaker share this object, and tm.bm links them explicitly.
		GameObject board = Kit.Make("Board").Scaled(2.2f);
		BoardManager bm = board.AddComponent<BoardManager>();
		TurnMaker tm = board.AddComponent<TurnMaker>();
		tm.bm = bm;
		// The generator log sits below the board at y -12. The exporter's input field at y -30 is
		// outside the camera's 18-unit half height, so Host.Show never lists it.
		bm.log = Kit.Make("GeneratorLog", null, 0, -12);
		bm.log.Text();
		bm.levelExporter = new GameObject("LevelExporter").AddComponent<LevelExporter>();
		bm.levelExporter.input = Kit.Make("ExportText", null, 0, -30).AddComponent<InputField>();
		bm.autoPlay = new GameObject("AutoPlay").AddComponent<AutoPlay>();
		bm.autoPlay.on = true;
		// The GameManager below gets this same DifficultyCalculator instance, so both reach one
		// calculator.
		bm.difficultyCalculator = new GameObject("DifficultyCalculator").AddComponent<DifficultyCalculator>();
		bm.difficultyCalculator.log = Kit.Make("DifficultyLog", null, 0, 0);
		bm.difficultyCalculator.log.AddComponent<Text>();

		// A single bullet prefab is reused by the stone's trigger and by every cell kind.
		GameObject bullet = MainMenuScene.Bullet();
		BoardInstantiator bi = new GameObject("BoardInstantiator").AddComponent<BoardInstantiator>();
		bi.stonePrefab = Stone(bullet);
		bi.placeholderPrefab = Cell("Cell", bullet);
		bi.wallPrefab = Wall();
		bi.emptyFieldPrefab = DeathField();
		// The black hole core is a torus with outer radius 0.35 and inner radius 0.1. It sits at z
		// -0.1, toward the camera, and turns 90 degrees a second about x.
		bi.blackHolePrefab = Cell("BlackHole", bullet, blackHole => {
			GameObject core = Kit.Make("BlackHoleCore", blackHole.transform, 0, 0, -0.1f);
			core.AddComponent<MeshFilter>();
			core.AddComponent<MeshRenderer>();
			core.AddComponent<Torus>().outerRadius = 0.35f;
			core.GetComponent<Torus>().innerRadius = 0.1f;
			core.AddComponent<Rotating>().xDegreePerSecond = 90;
		});
		// The wormhole's ring child is the transform WormholeSprite scales, with factor 1.6.
		bi.wormHolePrefab = Cell("Wormhole", bullet, wormholeCell => {
			WormholeSprite wormhole = wormholeCell.AddComponent<WormholeSprite>();
			wormhole.toScale = Kit.Make("WormholeRing", wormholeCell.transform).transform;
			wormhole.toScale.gameObject.Sprite();
			wormhole.scaleFactor = 1.6f;
		});
		bi.magneticFieldPrefab = Cell("MagneticField", bullet,
			magneticField => Kit.Make("MagneticWaves", magneticField.transform).AddComponent<Wibbling>().height = 0.05f);
		// The two border transforms are separate sprite objects, not prefabs.
		bi.border1 = Kit.Make("Border1").transform;
		bi.border1.gameObject.Sprite();
		bi.border2 = Kit.Make("Border2").transform;
		bi.border2.gameObject.Sprite();

		GameObject gmObject = new GameObject("GameManager");
		// Swipe lives on the GameManager object as well.
		GameManager gm = gmObject.AddComponent<GameManager>();
		gmObject.AddComponent<Swipe>();
		gm.boardManagerGO = board;
		gm.loadingScreen = loading;
		gm.bi = bi;
		gm.bm = bm;
		gm.difficultyCalculator = bm.difficultyCalculator;
		gm.tm = tm;
		gm.cameraCtrl = cameraCtrl;
		// Each Explosion call makes a new prefab, so the stone's TriggerOnClick gets its own
		// StoneExplosion, distinct from this one.
		gm.wonExplosionPrefab = WonExplosion();
		gm.explosionPrefab = Explosion("StoneExplosion");
		gm.levelNumberText = Kit.Make("LevelNumber", null, -7, 15).Text();
		gm.movesCounterText = Kit.Make("Moves", null, 0, 15).Text();
		// Each tuple is (object name, translation key, kind). Tutorial maps kind 1 to hiding after
		// the first turn, 2 to hiding on winning and 3 to appearing when the tutorial is finished.
		gm.tutorialContainer = new List<GameObject> {
			Tutorial("Tutorial1", ("TutorialHint", "TUTORIAL_1", 1)),
			Tutorial("Tutorial2", ("TutorialHint", "TUTORIAL_2", 2), ("TutorialDone", "TUTORIAL_DONE", 3))
		};

		Hud(loading, gm);
		ScoreScreen(gm);
	}

	static GameObject Explosion(string name) {
		// The 0.6 s lifetime outlasts the 0.3 s growth to 1.5 times size, so the growth completes
		// before the effect goes.
		GameObject go = Kit.Effect(name, 0.6f);
		OnBoardExplosion grow = go.AddComponent<OnBoardExplosion>();
		grow.targetScale = 1.5f;
		grow.duration = 0.3f;
		return go.Prefab();
	}

	static GameObject Stone(GameObject bullet) {
		// The stone is scaled 0.8, and its sprites child is what ResetPusher scales.
		GameObject go = Kit.Make("Stone").Scaled(0.8f);
		SpriteRenderer rndr = go.Sprite();
		Transform sprites = Kit.Make("StoneSprites", go.transform).transform;
		SpriteRenderer cbRndr = Kit.Make("ColorBlindMark", sprites).Sprite();
		// The colour-blind mark starts disabled; StoneColor, TriggerOnClick and ResetPusher all
		// receive this renderer.
		cbRndr.enabled = false;
		LineRenderer line = Kit.Make("StoneTrail", go.transform).Line();

		GridAwareHolder gah = go.AddComponent<GridAwareHolder>();
		gah.isPlayable = true;
		gah.rndr = rndr;
		gah.cbRndr = cbRndr;
		gah.trail = go.Trail(line);
		// The pre-shoot effect grows to 2 times size in 0.3 s within its 0.6 s life.
		gah.preShootExplosionPrefab = Kit.Effect("PreShootExplosion", 0.6f);
		PreShootExplosion preShoot = gah.preShootExplosionPrefab.AddComponent<PreShootExplosion>();
		preShoot.targetScale = 2;
		preShoot.duration = 0.3f;
		gah.preShootExplosionPrefab.Prefab();
		gah.explosionAfterPuffPrefab = Explosion("Puff");
		gah.colorChangeExplosionPrefab = Kit.Effect("ColorChangeExplosion", 0.6f);
		ColorChangeExplosion change = gah.colorChangeExplosionPrefab.AddComponent<ColorChangeExplosion>();
		change.startScale = 2;
		change.duration = 0.3f;
		// MatchBallColor drives the SpriteRenderer that Kit.Effect added to this effect.
		gah.colorChangeExplosionPrefab.AddComponent<MatchBallColor>().rndr = gah.colorChangeExplosionPrefab.GetComponent<SpriteRenderer>();
		gah.colorChangeExplosionPrefab.Prefab();
		gah.blackHoleImplosionPrefab = Kit.Effect("BlackHoleImplosion", 0.6f);
		BlackHoleImplosion implosion = gah.blackHoleImplosionPrefab.AddComponent<BlackHoleImplosion>();
		// The implosion lasts 0.5 s, inside the 0.6 s lifetime.
		implosion.duration = 0.5f;
		gah.blackHoleImplosionPrefab.Prefab();

		StoneColor color = go.AddComponent<StoneColor>();
		color.colors = Kit.StoneColors();
		// StoneColors gives five colours, so there are five ball sprites, one per colour index.
		color.ballSprites = color.colors.ConvertAll(c => new Sprite { name = "ball" });
		color.cbRndr = cbRndr;
		color.rndr = rndr;
		color.trail = line;
		color.gah = gah;
		// StoneColor and GridAwareHolder reference each other, through color.gah and
		// gah.stoneColor.
		gah.stoneColor = color;

		TriggerOnClick trigger = go.AddComponent<TriggerOnClick>();
		trigger.r1ToDisable = rndr;
		trigger.cbRndrToDisable = cbRndr;
		trigger.sprites = sprites;
		trigger.explosionPrefab = Explosion("StoneExplosion");
		trigger.bulletPrefab = bullet;
		trigger.gah = gah;
		// TriggerOnClick hides the main and colour-blind renderers and fades out over 0.2 s.
		trigger.fadeOutDuration = 0.2f;

		ResetPusher reset = go.AddComponent<ResetPusher>();
		reset.rndr = rndr;
		reset.cbRndr = cbRndr;
		reset.toScale = new List<Transform> { sprites };
		// ResetPusher scales only the sprites child, after a 0.1 s delay.
		reset.growDelay = 0.1f;
		go.AddComponent<FallingOntoBoard>();
		go.AddComponent<ExplodeAfterWon>().gah = gah;
		DisabledSprite disabled = go.AddComponent<DisabledSprite>();
		disabled.gah = gah;
		disabled.rndr = rndr;
		return go.Prefab();
	}

	/// <summary>A board cell that forwards taps to the stone on it; black holes, wormholes and magnetic fields are cells too, with their own parts.</summary>
	static GameObject Cell(string name, GameObject bullet, System.Action<GameObject> parts = null) {
		// Every cell kind gets the collider, Placeholder, its own GridAwareHolder and
		// PlaceholderSprite before parts runs, so the callback adds to a complete cell. parts is
		// optional and skipped when null.
		GameObject go = Kit.Make(name);
		go.AddComponent<BoxCollider2D>();
		Placeholder ph = go.AddComponent<Placeholder>();
		ph.rndr = go.Sprite();
		// The blink sprite sits at z -0.05 and the colour changer sprite at z -0.02, both nudged
		// toward the camera from the cell at z 0.
		ph.blinkRndr = Kit.Make(name + "Blink", go.transform, 0, 0, -0.05f).Sprite();
		ph.bulletPrefab = bullet;
		ph.gah = go.AddComponent<GridAwareHolder>();
		PlaceholderSprite sprite = go.AddComponent<PlaceholderSprite>();
		// The colour changer child starts inactive; Inactive returns the object, so the next line
		// can still give it a sprite.
		sprite.colorChangerSprite = Kit.Make("ColorChanger", go.transform, 0, 0, -0.02f).Inactive();
		sprite.colorChangerSprite.Sprite();
		sprite.colors = Kit.StoneColors();
		parts?.Invoke(go);
		return go.Prefab();
	}

	static GameObject Wall() {
		GameObject go = Kit.Make("Wall");
		go.Sprite();
		go.AddComponent<BoxCollider2D>();
		// The wall's GridAwareHolder is flagged as a wall, the flag Host's BoardRows prints as
		// '#'.
		go.AddComponent<GridAwareHolder>().isWall = true;
		Wall wall = go.AddComponent<Wall>();
		wall.overlayRndr = Kit.Make("WallOverlay", go.transform, 0, 0, -0.05f).Sprite();
		wall.overlayRndr.enabled = false;
		// The topping sits 0.3 up and at z -0.1, and wibbles with height 0.05.
		GameObject topping = Kit.Make("WallTopping", go.transform, 0, 0.3f, -0.1f);
		topping.Sprite();
		WallTopping wibble = topping.AddComponent<WallTopping>();
		wibble.height = 0.05f;
		return go.Prefab();
	}

	static GameObject DeathField() {
		GameObject go = Kit.Make("DeathField");
		go.Sprite();
		go.AddComponent<MatchCameraColor>();
		return go.Prefab();
	}

	static GameObject WonExplosion() {
		// The 1.5 s lifetime covers both the 0.5 s smash to 4 times size and the 1 s circle.
		GameObject go = Kit.Effect("WonExplosion", 1.5f);
		ScreenSmashExplosion smash = go.AddComponent<ScreenSmashExplosion>();
		smash.targetScale = 4;
		smash.duration = 0.5f;
		Circle circle = go.AddComponent<Circle>();
		// The circle has 60 segments and starts 8 wide; over 1 s its radius reaches 20 while its
		// colour goes from white to clear.
		circle.segments = 60;
		circle.startWidth = 8;
		circle.endRadius = 20;
		circle.duration = 1;
		circle.startColor = Color.white;
		circle.endColor = Color.clear;
		return go.Prefab();
	}

	/// <summary>A tutorial container: texts that show and hide with the tutorial's progress.</summary>
	static GameObject Tutorial(string name, params (string name, string key, int kind)[] texts) {
		GameObject go = Kit.Make(name);
		foreach (var text in texts) {
			// Each label sits at y 5 inside its container, and its MeshRenderer starts off.
			GameObject label = Kit.Label(text.name, go.transform, 0, 5, text.key);
			label.GetComponent<MeshRenderer>().enabled = false;
			TutorialText tutorialText = label.AddComponent<TutorialText>();
			// kind sets at most one of the three flags; any value other than 1, 2 or 3 sets none.
			tutorialText.disapearAfterFirstTurn = text.kind == 1;
			tutorialText.disapearWhenWon = text.kind == 2;
			tutorialText.appearWhenTutorialFinished = text.kind == 3;
		}
		return go.Prefab();
	}

	static void Hud(LoadingScreen loading, GameManager gm) {
		GameObject undo = Kit.Label("Undo", null, -6, -15, "UNDO");
		// Undo and reset share the Undo component with 3×2 colliders.
		Undo undoScript = undo.Tappable<Undo>(3, 2);
		undoScript.rndr = Kit.Make("UndoIcon", undo.transform).Sprite();
		gm.undoButton = undo;
		GameObject reset = Kit.Label("Reset", null, -2, -15, "RESET");
		// reset is the object ToggleOnGameOver below gets to disable, and it also fades out when
		// the level is won.
		reset.Tappable<Undo>(3, 2).reset = true;
		reset.AddComponent<FadeOutWhenWon>();

		GameObject hint = Kit.Label("Hint", null, 3, -15, "HINT");
		HintButton hintButton = hint.Tappable<HintButton>(3, 2);
		hintButton.iconRndr = Kit.Make("HintIcon", hint.transform, 0, 1).Sprite();
		// The hint count TextMesh is shared by HintButton and HintText.
		hintButton.text = Kit.Make("HintCount", hint.transform, 1.5f, 0).Text();
		hint.AddComponent<HintText>().text = hintButton.text;
		ToggleOnGameOver gameOver = new GameObject("Hud").AddComponent<ToggleOnGameOver>();
		gameOver.goToDisable = reset;

		GameObject menu = Kit.Label("Menu", null, 7, 15, "MENU");
		menu.Tappable<IngameMenuToggle>(3, 2);
		// In-game menu items move by 12 with staggered delays of 0.1, 0.15 and 0.2 s.
		MenuItem<HomeButton>("Home", "HOME", 2, 14, 0.1f);
		MenuItem<TriggerSettingsMenu>("Settings", "SETTINGS", 5, 14, 0.15f);
		// MenuItem with the UI Button type returns that Button, whose onClick then calls
		// gm.Restart.
		Button restart = MenuItem<Button>("Restart", "RESTART", 8, 14, 0.2f);
		restart.onClick.AddListener(gm.Restart);
		// The toggles and Back start at y 22 to 26, beyond the camera's 18-unit half height.
		ToggleItem<AudioToggle>("Audio", "AUDIO", 3, 22);
		ToggleItem<MusicToggle>("Music", "MUSIC", 7, 22);
		ToggleItem<ColorBlindToggle>("ColorBlind", "COLOR_BLIND", 3, 24);
		ToggleItem<ScreenShakeToggle>("ScreenShake", "SCREEN_SHAKE", 7, 24);
		MenuItem<TriggerBackToMainMenu>("Back", "BACK", 5, 26, 0.2f).loadingScreen = loading;
	}

	static void ToggleItem<T>(string name, string key, float x, float y) where T : Component {
		IngameMenuItem item = Kit.Toggle<T>(name, null, x, y, key).AddComponent<IngameMenuItem>();
		// Toggles use the same 12-unit move and a 0.2 s delay.
		item.deltaY = 12;
		item.delay = 0.2f;
	}

	/// <summary>An in-game menu item: hidden above the screen until the menu opens; the settings menu moves it down.</summary>
	static T MenuItem<T>(string name, string key, float x, float y, float delay) where T : Component {
		GameObject go = Kit.Label(name, null, x, y, key);
		IngameMenuItem item = go.AddComponent<IngameMenuItem>();
		item.deltaY = 12;
		item.delay = delay;
		return go.Tappable<T>(3, 1.5f);
	}

	static void ScoreScreen(GameManager gm) {
		// Score elements share y -8 and stand at x 4, 0, -4 and -8.
		GameObject next = ScoreElement("Next", "NEXT", 4, e => e.isNextLevelButton = true);
		next.AddComponent<NextButton>();
		next.AddComponent<BlinkingButton>().startActive = false;
		// The Next element's ScoreScreenElement is linked to its blink, which starts inactive.
		next.GetComponent<ScoreScreenElement>().blink = next.GetComponent<BlinkingButton>();
		GameObject star = ScoreElement("Star", "STAR", 0, e => {
			e.isRatingStar = true;
			e.scaleOnlyY = true;
			e.playRatingStarClip = true;
		});
		// This is rating star number 1, swapping to the sprite named full.
		Rating rating = star.AddComponent<Rating>();
		rating.rndr = star.GetComponent<SpriteRenderer>();
		rating.full = new Sprite { name = "full" };
		rating.starNumber = 1;
		// LostUndo reuses the Undo component on the score screen.
		ScoreElement("LostUndo", "UNDO", -4, e => e.isUndo = true).AddComponent<Undo>();
		ScoreElement("HintOffer", "WATCH_VIDEO_FOR_HINTS", -8, e => e.isHintButton = true).AddComponent<SkipHintOffer>();
		GameObject field = Kit.Make("ScoreField", null, 0, 4);
		ScoreField scoreField = field.AddComponent<ScoreField>();
		scoreField.rndr = field.Sprite();
		scoreField.fadeDuration = 1;
		// The WellDone label starts inactive and is handed to EnableWhenWon on the score field.
		field.AddComponent<EnableWhenWon>().toEnable = Kit.Label("WellDone", null, 0, 6, "WELL_DONE").Inactive();
	}

	static GameObject ScoreElement(string name, string key, float x, System.Action<ScoreScreenElement> setup) {
		GameObject go = Kit.Label(name, null, x, -8, key);
		go.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
		ScoreScreenElement element = go.AddComponent<ScoreScreenElement>();
		element.rndr = go.Sprite();
		element.outDelay = 0;
		element.inDelay = 0.1f;
		element.puffPrefab = null;
		// setup runs after the defaults (no out delay, 0.1 s in delay, no puff), so it can
		// override any of them.
		setup(element);
		return go;
	}
}
