/*
 * A ScriptableObject asset loaded by DataManager.Init, holding the FPS and localization flags, a
 * fixed or automatic language choice, and per-level data for level mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSettings : ScriptableObject
{
    public bool ShowFPS;
    public bool Localization;

    public LanguageManager.LanguageType LanguageType;

    public List<LvData> LvDataList; //关卡模式列表

    [System.Serializable]
    public class LvData
    {
        public int KnifeCount; //npc的难度数（-1不限制、0中等、1简单）
        public int Difficulty;
        public bool IsBoss;
    }
}
