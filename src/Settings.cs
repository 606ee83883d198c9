/*
 * Defines the saved settings record and static toggles for it. Each toggle flips one flag on
 * CloudKitStorage.savegame.settings, emits the matching on or off event for audio, music and
 * colour-blind mode, then saves the settings under filename. Screen shake emits no event.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    public static string filename = "settings";

    [System.Serializable]
    public class SettingsConfig
    {
        public bool screenShake;
        public bool audio;
        public bool music;
        public bool colorBlindMode;

        /// <summary>
        /// Defaults: screen shake and sound on, music and colour-blind mode off.
        /// </summary>
        public SettingsConfig()
        {
            screenShake = true;
            audio = true;
            music = false;
            colorBlindMode = false;
        }
    }

    void Start()
    {
    }

    public static void ToggleScreenShake()
    {
        CloudKitStorage.savegame.settings.screenShake = !CloudKitStorage.savegame.settings.screenShake;
        Save();
    }

    public static void ToggleAudio()
    {
        CloudKitStorage.savegame.settings.audio = !CloudKitStorage.savegame.settings.audio;
        if (CloudKitStorage.savegame.settings.audio)
        {
            Eventz.OnTurnedOnAudio.Emit();
        }
        else
        {
            Eventz.OnTurnedOffAudio.Emit();
        }
        Save();
    }

    public static void ToggleMusic()
    {
        CloudKitStorage.savegame.settings.music = !CloudKitStorage.savegame.settings.music;
        if (CloudKitStorage.savegame.settings.music)
        {
            Eventz.OnTurnedOnMusic.Emit();
        }
        else
        {
            Eventz.OnTurnedOffMusic.Emit();
        }
        Save();
    }

    public static void ToggleColorBlindMode()
    {
        CloudKitStorage.savegame.settings.colorBlindMode = !CloudKitStorage.savegame.settings.colorBlindMode;
        // The flag is flipped before the event is emitted, so listeners such as StoneColor.SetType
        // already read the new value.
        if (CloudKitStorage.savegame.settings.colorBlindMode)
        {
            Eventz.OnTurnedOnColorBlindMode.Emit();
        }
        else
        {
            Eventz.OnTurnedOffColorBlindMode.Emit();
        }
        Save();
    }

    public static void Save()
    {
        CloudKitStorage.Save(CloudKitStorage.savegame.settings, filename);
    }
}
