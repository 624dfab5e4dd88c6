/*
 * Holds shared static data; Init loads the GameSettings asset named by name from Resources into
 * mGameSettings, which GameManager.Awake calls before LanguageManager.Init reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager {
    public static string Path = "Assets/Resources";
    public static string name = "GameSettings";

    public static GameSettings mGameSettings;
    public static List<string[]> List_GameData = new List<string[]>();

    public static void Init() {
        mGameSettings = Resources.Load(name, typeof(GameSettings)) as GameSettings;
    }
}
