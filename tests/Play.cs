using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>Runs the host's scenes as the program does, on a fresh data folder, with the game's statics as at launch.</summary>
static class Play {
	static Dictionary<FieldInfo, object> launch;
	public static string DataDir;
	public static readonly StringBuilder Log = new StringBuilder();

	/// <summary>A first start, or a start with the given savegame already on disk.</summary>
	public static void Start(CloudKitStorage.Savegame savegame = null) {
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		if (savegame != null) Serializer.Save(savegame, SavegameFile);
		Social.reported.Clear();
		Restart();
	}

	/// <summary>Quits and launches again on the same data folder.</summary>
	public static void Restart() {
		Engine.Reset();
		if (launch == null) {
			launch = typeof(GameManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsGenericParameter && !f.DeclaringType.ContainsGenericParameters)
				.ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (var field in launch) field.Key.SetValue(null, field.Value);
		UnityEngine.Random.InitState(7);
		Log.Clear();
		Engine.Output = line => Log.AppendLine(line);
		Host.Start();
	}

	/// <summary>A player who has been here before: the tutorial does not start by itself.</summary>
	public static CloudKitStorage.Savegame Returning() {
		var savegame = new CloudKitStorage.Savegame();
		savegame.score.firstTime = false;
		return savegame;
	}

	public static string SavegameFile => Path.Combine(DataDir, "savegame");
	public static CloudKitStorage.Savegame Saved => Serializer.Load<CloudKitStorage.Savegame>(SavegameFile);

	/// <summary>Runs host commands and returns what the screen shows afterwards.</summary>
	public static string Run(params string[] commands) {
		foreach (string command in commands) Host.Execute(command);
		return Host.Show();
	}

	/// <summary>From a returning player's start to the first level of pack 1.</summary>
	public static string ToPack1Level(int level = 1, CloudKitStorage.Savegame savegame = null) {
		Start(savegame ?? Returning());
		return Run("wait 5", "tap Levels", "wait 2", "key DownArrow", "wait 1", "tap Level " + level, "wait 5");
	}

	public static T Find<T>(string name) => Engine.Objects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).First(c => c != null);
}
