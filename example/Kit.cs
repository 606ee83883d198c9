/*
 * Supplies the builders the scene scripts compose. Make places a named object at a local position,
 * and extension methods add a component with defaults and return it, or the object, for chaining.
 * A few methods build whole shared groups: camera basics, services, loading screen, toggles and
 * buttons. Visual parts get blank sprites named after their object, audio clips carry only a name
 * and length, and Prefab hands a finished object to Engine.MakePrefab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Small builders the scenes use: objects, blank art, labels, tap targets, prefabs.</summary>
static class Kit {
	public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// The position is set after parenting, so x, y and z are relative to the parent when one
		// is given.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Inactive(this GameObject go) {
		go.SetActive(false);
		return go;
	}

	public static GameObject Scaled(this GameObject go, float scale) {
		// z scale stays 1 whatever the factor.
		go.transform.localScale = new Vector3(scale, scale, 1);
		return go;
	}

	/// <summary>A blank sprite: missing art.</summary>
	public static SpriteRenderer Sprite(this GameObject go) {
		var r = go.AddComponent<SpriteRenderer>();
		r.sprite = new Sprite { name = go.name };
		return r;
	}

	public static TextMesh Text(this GameObject go, string text = "") {
		// The MeshRenderer is added alongside the TextMesh so the text has a renderer, the one
		// Show tests and Tutorial switches off.
		go.AddComponent<MeshRenderer>();
		var t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>A text translated by I18NText.</summary>
	public static GameObject Label(string name, Transform parent, float x, float y, string key) {
		GameObject go = Make(name, parent, x, y);
		go.Text();
		// Label only sets the key; what is displayed depends on I18NText, and the TextMesh starts
		// empty.
		go.AddComponent<I18NText>().i18nKey = key;
		return go;
	}

	public static T Tappable<T>(this GameObject go, float width = 2, float height = 1.2f) where T : Component {
		// The collider is added before T, so T is attached to an object that already has its
		// collider.
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go.AddComponent<T>();
	}

	/// <summary>A labelled button with a handler.</summary>
	public static T Button<T>(string name, Transform parent, float x, float y, string key) where T : Component {
		GameObject go = Label(name, parent, x, y, key);
		// Buttons sound on pointer down, give ButtonText their own TextMesh, and get a 4×1.5
		// collider.
		go.AddComponent<PlayMenuButtonSound>().onPointerDown = true;
		go.AddComponent<ButtonText>().texts = new List<TextMesh> { go.GetComponent<TextMesh>() };
		return go.Tappable<T>(4, 1.5f);
	}

	public static GameObject Prefab(this GameObject go) => Engine.MakePrefab(go);

	public static AudioSource Audio(this GameObject go, string name, float length) {
		var a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(name, length);
		return a;
	}

	public static LineRenderer Line(this GameObject go) {
		var l = go.AddComponent<LineRenderer>();
		// Lines start disabled.
		l.enabled = false;
		return l;
	}

	public static Trail Trail(this GameObject go, LineRenderer line) {
		var t = go.AddComponent<Trail>();
		t.line = line;
		// Every trail uses 8 parts and a minimum distance of 0.3.
		t.nParts = 8;
		t.minDistance = 0.3f;
		return t;
	}

	/// <summary>An effect that removes itself after a while.</summary>
	public static GameObject Effect(string name, float lifetime) {
		GameObject go = Make(name);
		go.Sprite();
		// The effect removes itself after lifetime seconds through AutoDestroy.
		go.AddComponent<AutoDestroy>().delay = lifetime;
		return go;
	}

	/// <summary>
	/// Each call returns a new list of five colours, indexed 0 to 4, so callers can keep or change
	/// their copy without affecting others.
	/// </summary>
	public static List<Color> StoneColors() => new List<Color> {
		new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.7f, 0.9f), new Color(0.95f, 0.8f, 0.2f), new Color(0.4f, 0.8f, 0.4f), new Color(0.7f, 0.4f, 0.9f)
	};

	/// <summary>The objects every scene starts with: camera, event system, the event hub first.</summary>
	public static Camera Basics(float cameraSize) {
		new GameObject("Eventz").AddComponent<Eventz>();
		// The camera sits at z -10, with an orthographic half height given by cameraSize.
		GameObject cam = Make("Main Camera", null, 0, 0, -10);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographicSize = cameraSize;
		// The Physics2D raycaster on the camera lets the EventSystem route taps to the
		// BoxCollider2D targets made by Tappable.
		cam.AddComponent<UnityEngine.EventSystems.CustomPhysics2DRaycaster>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		return camera;
	}

	public static LoadingScreen LoadingScreen(Transform parent = null) {
		// The loading screen starts inactive at z -5, toward the camera, and fades in after 0.05 s
		// and out after 0.1 s.
		GameObject go = Make("LoadingScreen", parent, 0, 0, -5).Inactive();
		var screen = go.AddComponent<LoadingScreen>();
		screen.inDelay = 0.05f;
		screen.outDelay = 0.1f;
		screen.fadable = go.AddComponent<Fadable>();
		screen.fadable.rndrs = new List<Renderer> { Make("LoadingBackground", go.transform).Sprite() };
		screen.fadable.rndrs[0].gameObject.AddComponent<DefaultColor>().color = Color.black;
		screen.indicator = Make("LoadingSpinner", go.transform);
		screen.indicator.AddComponent<Fadable>().rndrs = new List<Renderer> { screen.indicator.Sprite() };
		// The spinner turns 180 degrees a second and has its own Fadable.
		screen.indicator.AddComponent<Rotating>().degreePerSecond = 180;
		return screen;
	}

	public static void LoadingIndicator() {
		GameObject go = Make("LoadingIndicator");
		var indicator = go.AddComponent<LoadingIndicator>();
		// Both indicator parts start inactive.
		indicator.bg = Make("LoadingIndicatorBackground", go.transform).Inactive();
		indicator.indicator = Make("LoadingIndicatorIcon", go.transform).Inactive();
	}

	/// <summary>The shared scene parts: storage, strings, theme, colour mapping.</summary>
	public static void Services() {
		new GameObject("CloudKitStorage").AddComponent<CloudKitStorage>();
		new GameObject("I18N").AddComponent<I18N>();
		GameObject theme = Make("Theme");
		Theme t = theme.AddComponent<Theme>();
		t.bgColor = new Color(0.12f, 0.12f, 0.16f);
		t.lightTextColor = Color.white;
		t.darkTextColor = new Color(0.2f, 0.2f, 0.2f);
		t.background = new Sprite { name = "background" };
		// The configured theme becomes a prefab and is the only entry in ThemeManager's theme
		// list.
		theme.Prefab();
		new GameObject("ThemeManager").AddComponent<ThemeManager>().themes = new List<GameObject> { theme };
		new GameObject("StoneColorPicker").AddComponent<StoneColorPicker>();
	}

	public static void Background(Camera camera) {
		// The background sits at z 20, behind everything else placed at z 0.
		GameObject bg = Make("Background", null, 0, 0, 20);
		ThemeAware aware = bg.AddComponent<ThemeAware>();
		aware.rndr = bg.Sprite();
		aware.sprite = "background";
		aware.cam = camera;
	}

	/// <summary>A setting toggle: its own sprite flips, the component flips the setting.</summary>
	public static GameObject Toggle<T>(string name, Transform parent, float x, float y, string key) where T : Component {
		GameObject go = Label(name, parent, x, y, key);
		ToogleSprite sprite = go.Tappable<ToogleSprite>(4, 1.5f);
		// The icon sits 3 units left of the label text, and the setting component T is added last.
		sprite.rndr = Make(name + "Icon", go.transform, -3, 0).Sprite();
		sprite.onSprite = new Sprite { name = "on" };
		sprite.offSprite = new Sprite { name = "off" };
		go.AddComponent<T>();
		return go;
	}

	public static GameObject AchievementManager() {
		GameObject go = Make("AchievementManager");
		// The achievement log is a UI Text on a child object.
		go.AddComponent<AchievementManager>().log = Make("AchievementLog", go.transform).AddComponent<UnityEngine.UI.Text>();
		return go;
	}
}
