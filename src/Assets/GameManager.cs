/*
 * A global singleton that starts the game and holds data shared across screens. Score lives in a
 * static field, while the record, gold, skin, ad counts and level unlocks persist in PlayerPrefs,
 * and the Score, ScoreRecord and Gold setters raise CheckDataEvent so that listeners refresh.
 * Awake loads the settings before localization, because LanguageManager.Init reads
 * DataManager.mGameSettings. Start runs the first-launch and daily checks, activates GameObj and
 * opens the Title screen. The daily check parses a date string into fields and runs DailyInit once
 * per new calendar day.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour  //全局单例，存放所有进程之间保存的数据和事件
{
    public enum DataType
    {
        Score,
        ScoreRecord,
        Gold,
    }

    public enum LevelModeEnum
    {
        EndLessMode,//无限模式
        LevelMode,//关卡模式
        CrzayMode,//疯狂模式
        ChallengeMode,//挑战模式
    }

    public static int CrossCount = -1;


    public static GameManager instance;
    public GameObject GameObj;
    public GameObject GUI_FPS;

    /// <summary>
    /// Receives which value changed; subscribers compare it against the type they display.
    /// </summary>
    public static Action<DataType> CheckDataEvent;

    /// <summary>
    /// 当前分数
    /// </summary>
    public static int _score;
    public static int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;

            if (CheckDataEvent != null)
                CheckDataEvent(DataType.Score);
        }
    }

    /// <summary>
    /// 气球皮肤ID
    /// </summary>
    public static int BalloonSkinID
    {
        get { return PlayerPrefs.GetInt("BalloonSkinID",0); }
        set
        {
            PlayerPrefs.SetInt("BalloonSkinID", value);
            // This setter also calls Balloon.instance.CheckSkin, so the balloon instance must
            // exist before the setter runs.
            Balloon.instance.CheckSkin();
        }
    }
    /// <summary>
    /// 最高分
    /// </summary>
    public static int ScoreRecord
    {
        get { return PlayerPrefs.GetInt("ScoreRecord", 0); }
        set
        {
            PlayerPrefs.SetInt("ScoreRecord", value);
            if (CheckDataEvent != null)
                CheckDataEvent(DataType.ScoreRecord);
        }
    }

    /// <summary>
    /// 钞票数
    /// </summary>
    public static int Gold
    {
        get { return PlayerPrefs.GetInt("Gold", 0); }
        set
        {
            PlayerPrefs.SetInt("Gold", value);
            if (CheckDataEvent != null)
                CheckDataEvent(DataType.Gold);
        }
    }

    /// <summary>
    /// 每天的广告次数
    /// </summary> 
    public static int WatchAdCountEveryDay
    {
        get { return PlayerPrefs.GetInt("WatchAdCountEveryDay", 0); }
        set
        {
            PlayerPrefs.SetInt("WatchAdCountEveryDay", value);
        }
    }

    /// <summary>
    /// 看主界面广告加钱的次数
    /// </summary> 
    public static int WatchTitleAdCountEveryDay
    {
        get { return PlayerPrefs.GetInt("WatchTitleAdCountEveryDay", 0); }
        set
        {
            PlayerPrefs.SetInt("WatchTitleAdCountEveryDay", value);
        }
    }

    private int year, month, day, hour, min, sec;

    public static LevelModeEnum CurrentGameMode;
    public static int CurrentSelectLevelIndex;
    public static bool HasPassLevel = false;
    public static bool HasPlayParticle = false;
    public static float LevelProgress = 0;
    public static bool HasEnterStageBeginLocalPositionFlag;
    public static bool FirstEnterChallengeLevelFlag;


    void Awake()
    {
        instance = this;

        Input.multiTouchEnabled = false;

        Application.targetFrameRate = 60;

        DataManager.Init();
        LanguageManager.Init();

        //is no ad
        if (!PlayerPrefs.HasKey("IsAdRemove"))
            PlayerPrefs.SetString("IsAdRemove", "false");
    }

    void Start()
    {
        CheckCommonEvents();

        GameObj.SetActive(true);//触发boom脚本

        SceneManager.instance.OpenScene(SceneManager.SceneName.Title);
    }

    /// <summary>
    /// 去广告，实际就是修改是否去广告的值
    /// </summary>
    public static void RemoveAD()
    {
        PlayerPrefs.SetString("IsAdRemove", "true");
    }

    /// <summary>
    /// 判断是否已经去广告
    /// </summary>
    /// <returns></returns>
    public static bool IsNoAD()
    {
        // Only the exact string "true", written by RemoveAD, counts as ad-free; Awake seeds
        // "false" when the key is absent.
        return PlayerPrefs.GetString("IsAdRemove").Equals("true");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("退出游戏");
            ZenleLor.Quit();
        }
    }

    /// <summary>
    /// 检查第一次进入游戏情况下，第一次每天进入，
    /// </summary>
    void CheckCommonEvents()
    {
        // FirstGame runs only until it writes its FirstGame key, so it runs once per set of saved
        // data.
        if (!PlayerPrefs.HasKey("FirstGame"))
        {
            FirstGame();
        }

        // Passes local=true, so the device clock is used and no network request is made.
        CheckDailyInit(true);
    }


    /// <summary>
    /// 第一次游戏时的操作
    /// </summary>
    void FirstGame()
    {
        PlayerPrefs.SetInt("BalloonSkin0", 0);
        PlayerPrefs.SetInt("FirstGame", 1);
    }


    /// <summary>
    /// 每日初始化数据
    /// </summary>
    void DailyInit()
    {
        // Deletes the GoldShopBuy1 entry so that it reads as unset again on each new day.
        PlayerPrefs.DeleteKey("GoldShopBuy1");
    }

    #region 时间处理

    /// <summary>
    /// 每日时间初始化检测
    /// </summary>
    void CheckDailyInit(bool local = true)
    {
        StartCoroutine(GetTime(local));
    }


    /// <summary>
    /// 获取经典关当前等级
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetUnlockLevel(int index)
    {
        // Level 0 is always written as unlocked before the read; every other level returns "0"
        // until SetUnlockLevel stores "1".
        if (index == 0)
        {
            PlayerPrefs.SetString("UnlockLevel" + index, "1");
        }

        return PlayerPrefs.GetString("UnlockLevel" + index, "0");
    }

    /// <summary>
    /// 获取独特关当前等级
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetCrazyUnlockLevel(int index)
    {
        // Follows the same rule as GetUnlockLevel, under separate CrazyUnlockLevel keys.
        if (index == 0)
        {
            PlayerPrefs.SetString("CrazyUnlockLevel" + index, "1");
        }

        return PlayerPrefs.GetString("CrazyUnlockLevel" + index, "0");
    }

    public static void SetUnlockLevel(int index)
    {
        PlayerPrefs.SetString("UnlockLevel" + index, "1");
    }

    public static void SetCrazyUnlockLevel(int index)
    {
        PlayerPrefs.SetString("CrazyUnlockLevel" + index, "1");
    }

    public static void SetCurrentSelectLevelIndexPrefs(int index)
    {
        PlayerPrefs.SetInt("CurrentSelectLevelIndexPrefs", index);
    }


    public static int GetCurrentSelectLevelIndexPrefs()
    {
        // Returns 0 if no index has been saved.
        return PlayerPrefs.GetInt("CurrentSelectLevelIndexPrefs");
    }


    string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    /// <summary>
    /// When local is false, this waits for a time string from the network and falls back to the
    /// device clock on error; either way the string goes to SplitTime, which expects year, month,
    /// day, hour, minute and second in that order.
    /// </summary>
    IEnumerator GetTime(bool local)
    {
        //从服务器上获取时间而不是本地的时间，防止定高时间，影响数据
        if (!local)
        {
            WWW www = new WWW(timeURL);
            while (!www.isDone)
                yield return www;
            if (www.error == null)
            {
                SplitTime(www.text);
            }
            else
            {
                SplitTime(System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            }
        }
        else
        {
            SplitTime(System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));

        }

        // Midnight of the parsed date becomes an int through MyFunction.ConvertDateTimeInt.
        // DailyInit runs only when this value is larger than the stored one, so a second launch on
        // the same day does nothing, and the stored value then moves up to today.
        int _i = MyFunction.ConvertDateTimeInt(new System.DateTime(year, month, day, 0, 0, 0));

        if (_i > PlayerPrefs.GetInt("DailyInit", 0))
        {
            DailyInit();
            PlayerPrefs.SetInt("DailyInit", _i);
        }
    }

    //字符填入
    void SplitTime(string dateTime)
    {
        // Replacing every separator with '|' lets one Split produce six numeric fields; a string
        // with fewer than six parts, or a non-numeric part, throws in the parsing below.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");

        string[] _times = dateTime.Split('|');

        year = int.Parse(_times[0]);
        month = int.Parse(_times[1]);
        day = int.Parse(_times[2]);
        hour = int.Parse(_times[3]);
        min = int.Parse(_times[4]);
        sec = int.Parse(_times[5]);
    }
    #endregion
}
