/*
 * Runs the round loop: it owns the stage prefabs, the running score, and the static flags and
 * events that other scripts subscribe to. GameInitEvent rebuilds EnemyGroup and either starts
 * fresh from stage 0 or, on a revive, rebuilds the stage the player failed on. GameOverEvent stops
 * play and, after 1.5 s, opens the revive scene or the fail path depending on progress, channel
 * and mode. Each Enemy reads RiseSpeed, so changing it affects bodies already in play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class GameCtrl : MonoBehaviour
{

    public static GameCtrl instance;

    /// <summary>
    /// Parent of awakened enemies; destroying it clears them all at once.
    /// </summary>
    public static Transform EnemyGroup;
    //注入到编辑器
    public GameModel gameMode;
    public Stage[] PrefStage;
    public float score;
    public static Stage CurrentStage;
    public static int StageNum;

    /// <summary>
    /// Downward drift speed shared by all enemies; zero also halts scoring.
    /// </summary>
    public static float RiseSpeed = 2.2f;
    public static bool Bo_GameStart;
    /// <summary>
    /// Must be true for a revive to be offered. GameInit treats false as a revive restart. Both
    /// fresh-start paths set it back to true.
    /// </summary>
    public static bool Bo_GameRevive = true;

    public enum EnemyStyle
    {
        Sleep,
        Obstacle,
        Awake
    }

    public static System.Action GameInitEvent;
    public static System.Action GameStartEvent;
    public static System.Action GameOverEvent;

    /// <summary>
    /// IDs of the stages created this run, in order.
    /// </summary>
    private List<int> StageIDList = new List<int>();
    /// <summary>
    /// Pool of stage IDs not yet drawn by GetRandomStageID.
    /// </summary>
    private List<int> TotalIDList = new List<int>();
    void Awake()
    {
        instance = this;
        // Builds the first stage at startup; the subscription in OnEnable only covers later inits.
        GameInit();
    }

    void OnEnable()
    {
        GameStartEvent += GameStart;
        GameOverEvent += GameOver;
        GameInitEvent += GameInit;
    }

    void OnDisable()
    {
        GameStartEvent -= GameStart;
        GameOverEvent -= GameOver;
        GameInitEvent -= GameInit;
    }

    void Update()
    {
        if (Bo_GameStart && RiseSpeed >0)
        {
            // Adds about 10 points per second; at 60 fps each frame adds about 0.17.
            score += Time.deltaTime * 10;
            GameManager.Score = (int)score;
        }
    }

    //初始化
    void GameInit()
    {
        if (EnemyGroup != null)
        {
            Destroy(EnemyGroup.gameObject);
        }
        EnemyGroup = new GameObject("EnemyGroup").transform;
        EnemyGroup.SetParent(transform);
        if (!Bo_GameRevive)
        {
            //表示不是第一个关卡
            if (CurrentStage.BG.transform.localPosition.y > -10)
            {
                //返回上一关
                StageNum--;
                StageIDList.RemoveAt(StageIDList.Count - 1);
                LevelsConfig.CurrentLevelIndex--;
                Debug.Log("-LevelsConfig.CurrentLevelIndex:" + LevelsConfig.CurrentLevelIndex);
                LevelsConfig.mInstance.SetCurrentLevelIndex(LevelsConfig.CurrentLevelIndex);
                RiseProgressControler.mInstance.ReviveReSetMoreHalfPositionProgress();
            }
            StageNum--;

            RiseProgressControler.mInstance.ReviveReSetLessHalfPositionProgress();

            // Rebuilds the stage whose ID is last in StageIDList and resumes play at once.
            CreatStage(StageIDList[StageIDList.Count - 1]);
            Bo_GameStart = true;
        }
        else
        {
            score = 0;
            
            Bo_GameRevive = true;

            StageNum = 0;
   
            CreatStage(0);
            StageIDList.Clear();
        }
    }

    public void GameStart()
    {
        GameManager.Score= 0;
        Bo_GameStart = true;

    }

    void GameOver()
    {
        Bo_GameStart = false;
        RiseProgressControler.mInstance.StopProgress();
        StartCoroutine(IE_GameOver());

    }

    IEnumerator IE_GameOver()
    {

        yield return new WaitForSeconds(1.5f);
        // A revive needs Bo_GameRevive plus either a later stage, or stage 1 with its BG below
        // -10. For example, StageNum 1 with BG at -12 allows it, and at -5 it does not.
        bool canRevive = Bo_GameRevive && ((CurrentStage.BG.transform.localPosition.y < -10 && StageNum == 1) || StageNum > 1);
        if (canRevive)
        {
            Debug.Log("屏蔽状态：" + TJCfg.adOpen);
            // With ads on, the revive scene always opens. With ads off, only the listed channels
            // open it; other channels go to the fail panel in hole mode or back to the title after
            // 1 s in protect mode.
            if (TJCfg.adOpen)
            {
                SceneManager.instance.OpenScene(SceneManager.SceneName.Revive);
                if (instance.gameMode == GameModel.hole)
                {
                    TJSDKBase.Instance.AnalyzeEvent("Revive", null);
                }
            }
            else
            {
                Debug.Log("加载主页... ...1");

                switch (ZenleLor.channel)
                {
                    case "jinli":
                    case "baidu":
                    case "oppo":
                    case "lenovo":
                    case "xiaomi":
                    case "4399":
                    case "meizu":
                    case "uc":
                    case "qihoo":
                        SceneManager.instance.OpenScene(SceneManager.SceneName.Revive);
                        if (instance.gameMode == GameModel.hole)
                        {
                            TJSDKBase.Instance.AnalyzeEvent("Revive", null);
                        }
                        break;
                       
                    default:
                        var sq = DOTween.Sequence();
                        sq.AppendInterval(1).OnComplete(() => {
                            if (gameMode == GameModel.hole)
                            {
                                Debug.Log("hole-加载主页... ...");
                                GameHoleManager.instance.DisplayFailPanel();
                            }
                            else
                            {
                                // Set before GameInitEvent so the init builds a fresh run rather
                                // than a revive.
                                Bo_GameRevive = true;
                                GameInitEvent();
                                Debug.Log("protect-加载主页... ...");
                                SceneManager.instance.ChangeTo(SceneManager.SceneName.Title, null);
                            }

                        }); break;
                }
            }
        }
        else
        {
            if (gameMode == GameModel.hole)
            {
                GameHoleManager.instance.DisplayFailPanel();
            }
            else
            {
                var sq = DOTween.Sequence();
                sq.AppendInterval(1).OnComplete(() => {
                    Bo_GameRevive = true;
                    GameInitEvent();
                    Debug.Log("加载主页... ...");
                    SceneManager.instance.ChangeTo(SceneManager.SceneName.Title, null);
                });
            }
            if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.ChallengeMode)
            {
                TJSDKBase.Instance.AnalyzeFailLevel("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
            }
        }
        // Hole mode logs a failed level on every game over, whether or not a revive follows.
        if (gameMode == GameModel.hole)
        {
            TJSDKBase.Instance.AnalyzeFailLevel("Level" + GameManager.CurrentSelectLevelIndex);
        }

    }
    //随机返回Stage ID
    public int GetRandomStageID()
    {
        // Refills the pool with IDs 1 to PrefStage.Length-1 when at most one is left, so ID 0 is
        // never drawn.
        if (TotalIDList.Count <= 1)
        {
            TotalIDList.Clear();
            for (int i = 1; i < PrefStage.Length; i++)
            {
                TotalIDList.Add(i);
            }
        }
        int index = Random.Range(0, TotalIDList.Count);
        // A draw of the last index is moved to the one before it, so the pool's last ID is never
        // returned. For example, pool [1,2,3,4] with a draw of 3 returns 3 and leaves [1,2,4].
        if (index >= TotalIDList.Count-1)
        {
            index = TotalIDList.Count - 2;
            Debug.Log("-----最后一关----------");
        }

        int temp = TotalIDList[index];
        TotalIDList.RemoveAt(index);
        return temp;
    }
    //创建一个新的关卡
    public void CreatStage(int id)
    {
        StageIDList.Add(id);
        // Each stage spawns at (0,10,0), and the new instance becomes CurrentStage.
        CurrentStage = Instantiate(PrefStage[id], new Vector3(0, 10, 0), Quaternion.identity);
    }

    #region Public methds
    public void PassLevel()
    {
        Bo_GameStart = false;
        StartCoroutine(IE_GamePassLevelInit());
    }

    /// <summary>
    /// After a 0.01 s wait, clears enemies, resets the run counters and returns to the title with
    /// stage 0 rebuilt.
    /// </summary>
    IEnumerator IE_GamePassLevelInit()
    {
        yield return new WaitForSeconds(0.01f);
        //销毁泡泡
        if (EnemyGroup != null)
        {
            Destroy(EnemyGroup.gameObject);
        }
        EnemyGroup = new GameObject("EnemyGroup").transform;
        EnemyGroup.SetParent(this.transform);

        score = 0;
        Bo_GameRevive = true;

        StageNum = 0;
        StageIDList.Clear();
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title, null);
        CreatStage(0);
    }

    public void StopGameSpeed()
    {
        // Update stops adding score, and sleeping enemies wake because their drift no longer
        // matches RiseSpeed.
        RiseSpeed = 0;
    }

    public void RecoveryReGameSpeed()
    {
        RiseSpeed = 2.2f;
    }

    public float GetRiseSpeed()
    {
        return RiseSpeed;
    }

    public void DelayShowInster()
    {
        // After 0.5 s, calls TJAds.ShowNormal unless GameManager.IsNoAD() is true.
        StartCoroutine(MyFunction.DelayDo(() =>
        {
            if (!GameManager.IsNoAD())
            {
                Debug.Log("延时展示cp");
                TJAds.ShowNormal(new TJAds.Param());
            }
        }, 0.5f));
    }
    #endregion
}
