/*
 * Holds a fixed table of scene numbers for each level and walks the player through one level's
 * sections in order. A caller picks a level index, resets the section counter, then calls GetLevel
 * again and again: each call returns the next scene number and advances the shared static
 * CurrentLevelIndex, or returns a negative code once the row runs out. Leaving a level, pausing to
 * the home page or finishing all levels resets that counter and clears
 * GameManager.HasEnterStageBeginLocalPositionFlag, which stops RiseProgressControler from rising.
 * EnterNextLevel and ResetLevel also move and save GameManager.CurrentSelectLevelIndex and report
 * level finish and start events through TJSDKBase.
 */
using UnityEngine;

public class LevelsConfig : MonoSingleMode<LevelsConfig>
{
    //表示当前处于level队列的位置，
    public static int CurrentLevelIndex = 0;

    /// <summary>
    /// Rows are indexed by the level passed as seletLevel and columns by CurrentLevelIndex. Every
    /// row here has four entries, so GetSelectLevelLength returns 3 and GetLevel serves four values
    /// per level. The trailing comments are labels only, because the code picks rows purely by
    /// position.
    /// </summary>
    private int[][] Level = new int[][]
    {
        new int[]{32,17,27,36}, //0_随机场景配置,主页第0关
          new int[]{1, 2, 3, 36},//1_随机场景0
        new int[]{17,13,28,36},
          new int[]{27,1,2,36}, //1
        new int[]{3,32,11,36},
          new int[]{13,28,22,36},//3
        new int[]{17,2,25,36},
          new int[]{11,27,10,36},//5
        new int[]{1,22,19,36},
          new int[]{2,10,25,36},//7
        new int[]{23,22,11,36},
          new int[]{24,17,25,36},//9
        new int[]{26,10,1,36},
          new int[]{22,14,28,36},//11
        new int[]{24,19,23,36},
          new int[]{33,26,25,36},//13
        new int[]{10,34,26,36},
          new int[]{11,14,35,36},//15
        new int[]{28,5,23,36},
          new int[]{25,33,34,36},//17
        new int[]{29,5,22,36},
          new int[]{35,30,26,36},//19
        new int[]{14,33,7,36},
          new int[]{21,34,23,36},//21
        new int[]{30,29,11,36},
          new int[]{4,10,19,36},//23
        new int[]{6,24,30,36},
          new int[]{7,21,28,36},//25
        new int[]{30,8,5,36},
          new int[]{35,22,9,36},//27
        new int[]{15,27,29,36},
          new int[]{18,13,30,36},//29
        new int[]{21,20,24,36},
          new int[]{5,26,31,36},//31
        new int[]{12,34,14,36},
          new int[]{33,16,35,36},//33
        new int[]{4,6,7,36},
          new int[]{8,9,30,36},//35
        new int[]{15,18,29,36},
          new int[]{21,20,31,36},//37
        new int[]{12,16,4,36},
          new int[]{21,9,18,36},//39
        new int[]{8,15,20,36},
          new int[]{12,31,16,36},//41
        new int[]{9,4,6,36},
    };



    /// <summary>
    /// 获取当前关卡的总小节数量
    /// </summary>
    public int GetSelectLevelLength(int seletLevel)
    {
        //减一是因为每个关卡开始都会加载一个无内容场景
        return Level[seletLevel].Length - 1;
    }

    /// <summary>
    /// 进入新的关卡后需要将当前进度归为零
    /// </summary>
    public void ResetLevelIndex()
    {
        // CurrentLevelIndex is static, so this reset reaches every caller. Clearing the flag as
        // well stops the rise left over from the previous level.
        CurrentLevelIndex = 0;

        //清除当上一个level存在的上升进度
        GameManager.HasEnterStageBeginLocalPositionFlag = false;
    }

    /// <summary>
    /// 设置当前关卡开启页面
    /// </summary>
    public void SetCurrentLevelIndex(int i)
    {
        // Only negative values are clamped, to 0. A value past the row length is kept, and the
        // next GetLevel call then returns -1 or -3.
        CurrentLevelIndex = i;

        if(CurrentLevelIndex < 0)
        {
            CurrentLevelIndex = 0;
        }

        Debug.Log("当前处在小节：" + CurrentLevelIndex);
        
    }
    //进入下一关卡流程;
    public void EnterNextLevel()
    {
        Debug.Log("直接进入下一关");

        //将当前关卡归为零
        CurrentLevelIndex = 0;

        //清除当上一个level存在的上升进度
        GameManager.HasEnterStageBeginLocalPositionFlag = false;

        // Finish is reported with the old level number before the increment, and start with the
        // new one: level 4 finishes as "Level4" and starts "Level5". In any mode other than hole
        // or scene the number does not advance, but it is still saved below.
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            //《流程统计》通关经营关卡 game over
            TJSDKBase.Instance.AnalyzeFinishLevel("Level" + GameManager.CurrentSelectLevelIndex);

            //增加关卡数量
            GameManager.CurrentSelectLevelIndex += 1;

            //《流程统计》开始新的经营关卡 
            TJSDKBase.Instance.AnalyzeStartLevel("Level" + GameManager.CurrentSelectLevelIndex);
            //《事件》开始新的经营关卡 
            TJSDKBase.Instance.AnalyzeEvent("Level" + GameManager.CurrentSelectLevelIndex);
        }
        else if (GameCtrl.instance.gameMode == GameModel.scene)
        {
            //《流程统计》通关挑战关卡 game over
            TJSDKBase.Instance.AnalyzeFinishLevel("ChallengeLevel" + GameManager.CurrentSelectLevelIndex); 
            GameManager.CurrentSelectLevelIndex += 1;
            //《流程统计》开始新的挑战关卡 
            TJSDKBase.Instance.AnalyzeStartLevel("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
            //《事件》开始新的挑战关卡 
            TJSDKBase.Instance.AnalyzeEvent("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
        }
        
        //保存记录的关卡进度
        GameManager.SetCurrentSelectLevelIndexPrefs(GameManager.CurrentSelectLevelIndex);

    }

    /// <summary>
    /// 如果挑战模式暂停回到主页需要
    /// </summary>
    public void HolePauseHome()
    {
        // This does the same reset as ResetLevelIndex. GameManager.CurrentSelectLevelIndex is left
        // as it is, so the saved level does not change.
        Debug.Log("暂停 回到 主页");
       
        //将当前关卡归为零
        CurrentLevelIndex = 0;

        //清除当上一个level存在的上升进度
        GameManager.HasEnterStageBeginLocalPositionFlag = false;
    }

    /// <summary>
    /// 通知配置，已经通关全部关卡了
    /// </summary>
    public void ResetLevel()
    {
        //将当前关卡归为零
        CurrentLevelIndex = 0;

        //清除当上一个level存在的上升进度
        GameManager.HasEnterStageBeginLocalPositionFlag = false;

        //将当前已经通关的最新关卡归为零
        int passLevelIndex = GameManager.CurrentSelectLevelIndex;
        // passLevelIndex keeps the number from before it is zeroed, so the finish events below
        // report the level actually passed. The ChallengeLevel finish is sent in every mode, and
        // hole mode also sends the Level finish.
        GameManager.CurrentSelectLevelIndex = 0;
        
        //保存记录的最新的关卡为0
        GameManager.SetCurrentSelectLevelIndexPrefs(GameManager.CurrentSelectLevelIndex);

        //《流程统计》通关挑战关卡 game over
        TJSDKBase.Instance.AnalyzeFinishLevel("ChallengeLevel" + passLevelIndex);
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            //《流程统计》通关挑战和经营关卡 game over
            TJSDKBase.Instance.AnalyzeFinishLevel("Level" + passLevelIndex);
        }
        //《事件》，已经通关全部挑战关卡
        TJSDKBase.Instance.AnalyzeEvent("PassAllChallengeLevel");
    }

    /// <summary>
    /// 获取当前关卡容量
    /// </summary>
    /// <param name="seletLevel"></param>
    /// <returns></returns>
    public int GetLevel(int seletLevel)
    {
        // The checks run in order: a level outside the table gives -2, a counter past the row on
        // the last level gives -3, and a counter past the row on any other level gives -1. None of
        // these change the counter. For level 2 with the counter at 0, four calls return 17, 13,
        // 28 and 36, and a fifth call returns -1.
        int levelint = 0;
        
        //如果选择的关卡显示，则提醒。
        if(seletLevel >= Level.Length)
        {
            Debug.LogError("选择的关卡超过了限制");
            return -2;
        }

        //如果当前小节大于了level所提供的小节数量，并且玩家通关了
        if(CurrentLevelIndex >= Level[seletLevel].Length && (seletLevel >= (Level.Length-1)))
        {
            Debug.Log("这是最后一关");
            return -3;
        }
        //如果当前小节大于了level所提供的小节数量，并且玩家却没有通关
        if(CurrentLevelIndex >= Level[seletLevel].Length)
        {
            Debug.Log("选择关卡内部场景数超过最大长度");
            return -1;
        }

        // The value is read before the increment, so after this call CurrentLevelIndex points at
        // the next section to serve.
        levelint = Level[seletLevel][CurrentLevelIndex];
        CurrentLevelIndex ++;

        Debug.Log("CurrentLevelIndex:" + CurrentLevelIndex);

        return levelint;
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("level长度" + Level.Length);
        Debug.Log("level0长度" + Level[0].Length);
    }
}
