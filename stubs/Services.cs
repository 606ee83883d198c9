// Stand-in for Unity's platform services (Input, Application, SystemInfo, Resources, WWW,
// SceneManager, Social) and UI components: input is set by the host each frame, files and HTTP are real, the
// social platform signs a local user in and records what is reported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public enum KeyCode { Alpha1, Alpha2, Alpha3, DownArrow, UpArrow, LeftControl, LeftShift, R, S, Z }

	/// <summary>State for the current frame; the host sets it, EndFrame clears the one-frame flags.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		static bool button, buttonDown, buttonUp;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static float scroll;

		public static bool GetMouseButton(int b) => b == 0 && button;
		public static bool GetMouseButtonDown(int b) => b == 0 && buttonDown;
		public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0f;

		public static void SetMouseButton(bool pressed) {
			buttonDown = pressed && !button;
			buttonUp = !pressed && button;
			button = pressed;
		}

		public static void PressKey(KeyCode key, params KeyCode[] modifiers) {
			down.Add(key);
			held.Add(key);
			held.UnionWith(modifiers);
		}

		public static void Scroll(float amount) => scroll = amount;

		/// <summary>
		/// Held keys are cleared too, so GetKey is true only in the frame PressKey was called,
		/// while Unity's stays true for as long as the key is down.
		/// </summary>
		internal static void EndFrame() {
			buttonDown = buttonUp = false;
			down.Clear();
			held.Clear();
			scroll = 0;
		}

		internal static void Clear() {
			EndFrame();
			button = false;
			mousePosition = Vector3.zero;
		}
	}

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Turkish, Unknown }

	public static class Application {
		public static int targetFrameRate;

		/// <summary>The GAME_DATA_DIR environment variable, else a folder in the user's data directory.</summary>
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tile-pusher");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage {
			get {
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
					case "zh": return CultureInfo.CurrentUICulture.Name is "zh-TW" or "zh-HK" or "zh-MO" || CultureInfo.CurrentUICulture.Name.Contains("Hant")
						? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "nl": return SystemLanguage.Dutch;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "tr": return SystemLanguage.Turkish;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void Quit() => Engine.quit = true;
	}

	public static class SystemInfo {
		/// <summary>
		/// This is the machine name, not the hardware-derived identifier that Unity reports.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		/// <summary>Resources/&lt;path&gt;.txt beside the game's assemblies, or null.</summary>
		public static Object Load(string path) {
			// Only text files load, always as a TextAsset; Unity loads any asset type from built
			// resources.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	/// <summary>A real HTTP GET, finished in the constructor; reported done from the next frame on.</summary>
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
		readonly int frame = Engine.frameCount;
		public string text = "";

		/// <summary>A failed request leaves the text empty.</summary>
		public WWW(string url) {
			try {
				// This blocks the caller for up to the three-second timeout, where Unity's WWW
				// downloads in the background.
				text = client.GetStringAsync(url).GetAwaiter().GetResult();
			} catch (Exception) {
			}
		}

		public bool isDone => Engine.frameCount > frame;
		public void Dispose() { }
	}

	public static class Social {
		static readonly LocalUser user = new LocalUser();
		public static readonly List<string> reported = new List<string>();

		public static ILocalUser localUser => user;

		/// <summary>
		/// Nothing is sent anywhere and the callback always receives true; only progress of 100 or
		/// more is recorded.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (progress >= 100 && !reported.Contains(achievementID)) reported.Add(achievementID);
			Debug.Log("achievement reported: " + achievementID);
			callback(true);
		}

		public static void ShowAchievementsUI() => Debug.Log("achievements: " + string.Join(", ", reported));

		class LocalUser : ILocalUser {
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				Debug.Log("signed in as local user");
				callback(true);
			}
		}
	}

	public class AsyncOperation { }
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	/// <summary>Loads happen at the end of the current frame.</summary>
	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			Engine.RequestScene(sceneBuildIndex);
			// The returned operation carries no progress or isDone, unlike Unity's.
			return new AsyncOperation();
		}
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	/// <summary>Clicked through the EventSystem like any pointer handler; calls its listeners while interactable.</summary>
	public class Button : Behaviour, UnityEngine.EventSystems.IPointerClickHandler {
		public bool interactable = true;
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();

		public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
			if (interactable) onClick.Invoke();
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() => listeners.ForEach(l => l());
	}
}
