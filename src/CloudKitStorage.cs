/*
 * Keeps one in-memory save game holding pack states, score and settings, and writes it to a file
 * under the persistent data path. The first Awake in a run loads the file. Three seconds later a
 * coroutine marks loading as finished in the main menu and saves again. Every Save overload
 * replaces one part of the save game, then writes the whole object and bumps its increment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudKitStorage : MonoBehaviour
{
    /// <summary>
    /// Static, so the file is loaded only once per run even when later scenes create new instances.
    /// </summary>
    public static bool syncedOnStartup;

    private static CloudKitStorage _;

    public static Savegame savegame;

    [Serializable]
    public class Savegame
    {
        public List<Pack.PackState> packStates;
        public Score.ScoreDTO score;
        public Settings.SettingsConfig settings;
        public int increment;

        public Savegame ()
        {
            packStates = new List<Pack.PackState>();
            score = new Score.ScoreDTO();
            settings = new Settings.SettingsConfig();
        }
    }

    void Awake()
    {
        _ = this;
        if (!syncedOnStartup)
        {
            Load();
            syncedOnStartup = true;
        }

        // The first Awake only arms resetFirstTime. Every Awake after that, including one in a
        // later run once the flag has been saved, clears firstTime.
        if (savegame.score.resetFirstTime)
        {
            savegame.score.firstTime = false;
        }
        savegame.score.resetFirstTime = true;
    }

    /// <summary>
    /// Removes every stored state whose id matches, then appends the new one. The file is not
    /// written.
    /// </summary>
    public static void SaveLocally(Pack.PackState toSave, string id) {
        savegame.packStates.RemoveAll(state => {
            return state.id == id;
        });
        savegame.packStates.Add(toSave);
    }

    public static void Save(Pack.PackState toSave, string id) {
        SaveLocally(toSave, id);
        Save();
    }

    public static void Save(Score.ScoreDTO toSave, string id) {
        savegame.score = toSave;
        Save();
    }

    public static void Save(Settings.SettingsConfig toSave, string id) {
        savegame.settings = toSave;
        Save();
    }

    /// <summary>
    /// A missing result becomes an empty save game. An exception is only printed, leaving savegame
    /// as it was. This step needs the instance field, which Awake sets before calling it.
    /// </summary>
    static void Load() {
        try {
            savegame = Serializer.Load<Savegame>(Application.persistentDataPath + "/savegame");
            if (savegame == null) {
                savegame = new Savegame();
            }
            _.StartCoroutine(_.FinishLoading());
        }
        catch (Exception e) {
            print(e);
        }
    }

    IEnumerator FinishLoading() {
        yield return new WaitForSeconds(3);
        Log.Write("storage finished loading");
        MainMenuManager.storageFinishedLoading = true;
        Save();
    }
    
    public static void Save() {
        try {
            Log.Write("saving...");
            // The counter rises once per write, so a larger value means a later save.
            savegame.increment++;
            Serializer.Save(savegame, Application.persistentDataPath + "/savegame");
        }
        catch(Exception e) {
            print(e);
        }
    }

}
