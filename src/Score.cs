/*
 * Holds the saved score record type and keeps its win count current. Start subscribes Won and Lost
 * to the game's win and loss events, and each win increments wonCounter on the shared
 * CloudKitStorage.savegame.score and then writes that record back through Save under filename.
 */
using System.Collections.Generic;
using UnityEngine;

public class Score : MonoBehaviour
{
    public static string filename = "n6767657n";

    [System.Serializable]
    public class ScoreDTO
    {
        public int currentMineIndex;
        public int wonCounter;

        public int hints;

        public bool levelPending;

        public bool firstTime;
        public bool resetFirstTime;

        public bool boughtLevels;

        public bool rated;
        public bool shared;
        public bool haptic;

        public System.DateTime nextLifeRestoreTime;

        public System.DateTime lastTimestampOfRunningGame;
        public System.DateTime lastTimestampOfPresent;

        public string clientId;

        public bool noads;

        public List<string> unlockedAchievements;

        /// <summary>
        /// A fresh record starts with five hints, haptics on, the first-time flag set and an empty
        /// achievement list. clientId is the encrypted device identifier, and because Encrypt picks
        /// a random IV on every call, two new records on the same device get different clientId
        /// strings.
        /// </summary>
        public ScoreDTO()
        {
            firstTime = true;
            resetFirstTime = false;
            shared = false;
            rated = false;
            haptic = true;
            clientId = Serializer.Encrypt(SystemInfo.deviceUniqueIdentifier);
            unlockedAchievements = new List<string>();
            hints = 5;
        }
    }

    public static Mine currentMine;

    static bool alreadyRunning;

    void Awake()
    {
        if (!alreadyRunning)
        {
            alreadyRunning = true;
        }
    }

    void Start()
    {
        Eventz.OnWon.Observer += Won;
        Eventz.OnLost.Observer += Lost;
    }

    public static void Save()
    {
        CloudKitStorage.Save(CloudKitStorage.savegame.score, filename);
    }

    void Won()
    {
        CloudKitStorage.savegame.score.wonCounter++;
        Save();
    }

    void Lost()
    {

    }

    public static void RestorePurchases()
    {
        print("restoring purchases");
    }
}
