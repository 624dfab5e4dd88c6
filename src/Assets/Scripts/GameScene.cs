/*
 * Runs the in-game UI: the music button, dragging the target circle, the level progress bar, and
 * the level-pass and home/restart buttons. OnEnable subscribes GameOver to GameCtrl.GameOverEvent
 * and starts IE_EnterGame, which waits until SceneManager reports the Game scene and then fires
 * GameCtrl.GameStartEvent; OnDisable unsubscribes and hides the score. Most state is static and
 * shared with GameCtrl, GameManager, LevelsConfig and GameHoleManager. The button handlers reset
 * those flags and counters, call GameCtrl.GameInitEvent, and then either switch to the Title scene
 * or continue in place. Update recomputes the slider and level labels every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameScene : SceneCtrl
{
    public Circle TargetCircle;
    public Image WhiteShine;

    public GameObject ScoreObj;
    public Slider LevelSliderProgress;
    public Text LeftText;
    public Text RightText;

    /// <summary>
    /// Circle position and touch world point captured by BeginDrag. Drag measures finger movement
    /// against them, so BeginDrag must run before any Drag.
    /// </summary>
    private Vector3 StartV3 = new Vector3();
    private Vector3 StartTouchV3 = new Vector3();

    Vector2 targetPos;

    /// <summary>
    /// Set in Awake to the most recently awakened GameScene, giving static access to its panel
    /// methods.
    /// </summary>
    public static GameScene instance;

    /// <summary>
    /// Index 0 is shown while music is on and index 1 while it is off; Awake and BgmSwitch both
    /// depend on this order.
    /// </summary>
    public Sprite[] BgmSprite;//音效sprite

    public GameObject ChallengePassLevelPanel;
    public GameObject ChallengePassFinishPanel;
    public GameObject ChallengePassAllLevelPanel;

    public GameObject Hand;
    Vector3 HandOrgPosition;
    /// <summary>
    /// Created once in Start and kept so ChallengePassFinishPanelShow can pause and restart it.
    /// </summary>
    Tweener HandTween;

    private void Awake()
    {
        instance = this;

        // Syncs the button icon with the stored music switch before the first frame.
        if (AudioManager.MusicSwitch)
        {
            transform.Find("BgmBtn").GetComponent<Image>().sprite = BgmSprite[0];
        }
        else
        {
            transform.Find("BgmBtn").GetComponent<Image>().sprite = BgmSprite[1];
        }
        Debug.Log("----TitleScene--------Awake--------");
    }

    private void Start()
    {
        HandOrgPosition = Hand.transform.position;
        // Swings the hand back and forth on local X toward 3 over 3 seconds; loops of -1 repeat it
        // without end.
        HandTween = Hand.transform.GetComponent<RectTransform>().DOLocalMoveX(3f, 3f).SetLoops(-1, LoopType.Yoyo);
        // Keeps the tween alive so the Pause and Restart calls below act on the same tween object.
        HandTween.SetAutoKill(false);
    }

    private void OnEnable()
    {
        // The progress slider is visible only in ChallengeMode.
        if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.ChallengeMode)
        {
            LevelSliderProgress.gameObject.SetActive(true);
        }
        else
        {
            LevelSliderProgress.gameObject.SetActive(false);
        }
        // Reset to full here; Update overwrites it on the next frame from
        // GameManager.LevelProgress.
        LevelSliderProgress.value = 1;
        // Paired with the removal in OnDisable so that each enable adds exactly one handler.
        GameCtrl.GameOverEvent += GameOver;
        StartCoroutine(IE_EnterGame());
        Debug.Log("展示banner");
        // The banner is shown, and the push icon and WXMiniDemo icon are hidden, only when ads are
        // not switched off.
        if (GameManager.IsNoAD() == false)
        {
            TJAds.ShowBanner(new TJAds.Param() { place = TJAds.Place.GameScene });
            // 是展示push还是展示盒子，对话框弹出的时候不展示
            PushIconPanel.Instance.PushIconClose();
            WXMiniDemo.Instance.HideIcon();
        }
    }

    /// <summary>
    /// 音乐
    /// </summary>
    public void BgmSwitch()
    {
        // Flips the static switch first, so the icon chosen below reflects the new state.
        AudioManager.MusicSwitch = !AudioManager.MusicSwitch;
        if (AudioManager.MusicSwitch)
        {
            transform.Find("BgmBtn").GetComponent<Image>().sprite = BgmSprite[0];
        }
        else
        {
            transform.Find("BgmBtn").GetComponent<Image>().sprite = BgmSprite[1];
        }
        Debug.Log("声音是否打开" + AudioManager.MusicSwitch);
    }

    IEnumerator IE_EnterGame()
    {
        // Counts launches into PlayerPrefs "FirstStart" but stops at 2: 0 becomes 1, 1 becomes 2,
        // and 2 stays 2.
        if (PlayerPrefs.GetInt("FirstStart", 0) < 2)
        {
            PlayerPrefs.SetInt("FirstStart", PlayerPrefs.GetInt("FirstStart") + 1);
        }
        // Polls every 0.2 s until the scene switch has finished, then waits one more 0.2 s before
        // starting play.
        while (SceneManager.CurrentScene != SceneManager.SceneName.Game)
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        // Skips GameStartEvent when play is already running, so re-entering does not start it
        // twice.
        if (!GameCtrl.Bo_GameStart)
        {
            GameCtrl.GameStartEvent();
        }
        ScoreObj.SetActive(true);
    }

    private void OnDisable()
    {
        // Unsubscribing here prevents GameOver from running on a disabled scene.
        GameCtrl.GameOverEvent -= GameOver;
        ScoreObj.SetActive(false);
    }


    private void GameOver()
    {
        WhiteShine.enabled = true;
        // Fades alpha to 0.3 over 0.5 s, and the two yoyo loops fade it back, about 1 s in total;
        // the image is hidden again when the tween completes.
        WhiteShine.DOFade(0.3f, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(
          () => { WhiteShine.enabled = false; }
        );
    }

    public void PointDown()
    {

    }
    public void BeginDrag()
    {
        StartV3 = TargetCircle.transform.position;
        StartTouchV3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    public void Drag()
    {
        // Dragging steers the circle only in challenge mode and only while a game is running.
        if (GameCtrl.instance.gameMode == GameModel.challenge)
        {
            if (!GameCtrl.Bo_GameStart) return;
            // Start position plus the finger's world-space movement. Example: circle starting at
            // (2,0) with the finger moved by (1,1) gives (3,1); the Vector2 conversion drops z.
            Vector2 _RealTarget = StartV3 + (Camera.main.ScreenToWorldPoint(Input.mousePosition) - StartTouchV3);
            // Overshoots by 0.6 of the gap to the circle's current position. Example: circle at
            // (0,0) and real target (1,0) give a joint target of (1.6,0), pulling the circle
            // harder the further it lags.
            TargetCircle.Tjoint.target = _RealTarget + (_RealTarget - (Vector2)TargetCircle.transform.position) * 0.6f;
        }
    }

    public void EndDrag()
    {

    }

    #region 按钮
    /// <summary>
    /// 判断全部通关了
    /// </summary>
    public void ChallengePassAllLevelPanelShow()
    {
        ChallengePassAllLevelPanel.SetActive(true);
    }
    /// <summary>
    /// 判断全部通关了
    /// </summary>
    public void ChallengePassAllLevelPanelHide()
    {
        ChallengePassAllLevelPanel.SetActive(false);
    }
    /// <summary>
    /// 通关界面显示
    /// </summary>
    public void ChallengePassLevelPanelShow()
    {
        // Stops play before the celebration, whichever mode follows.
        GameCtrl.Bo_GameStart = false;
        ParticleSystemControler.mInstance.Play();
        if (GameCtrl.instance.gameMode == GameModel.challenge)
        {
            ChallengePassLevelPanel.SetActive(true);

            // Three chained moves: to Y 0 over 1.5 s, then an interstitial ad if ads are on, then
            // a 1 s move to the same Y 0 that acts as a hold, then to Y 15 over 1.5 s. The finish
            // panel appears about 4 s after this call.
            ChallengePassLevelPanel.transform.GetComponent<RectTransform>().DOLocalMoveY(0f, 1.5f).OnComplete(() =>
            {
                if (GameManager.IsNoAD() == false)
                {
                    TJAds.ShowNormal(new TJAds.Param());
                }
                ChallengePassLevelPanel.transform.GetComponent<RectTransform>().DOLocalMoveY(0f, 1f).OnComplete(() =>
                {
                    ChallengePassLevelPanel.transform.GetComponent<RectTransform>().DOLocalMoveY(15f, 1.5f).OnComplete(() =>
                    {
                        ChallengePassFinishPanelShow();
                    });
                });
            });
        }
        else if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            // Hole mode skips the animated panel and shows the finish panel at once; other modes
            // show neither.
            ChallengePassFinishPanelShow();
        }

    }
    /// <summary>
    /// 通关界面隐藏
    /// </summary>
    public void ChallengePassLevelPanelHide()
    {
        ChallengePassLevelPanel.SetActive(false);
    }

    /// <summary>
    /// 通关界面显示
    /// </summary>
    public void ChallengePassFinishPanelShow()
    {

        // Pauses the hand, snaps its local X back to 0, shows the panel, then restarts the swing
        // from the beginning including any delay.
        HandTween.Pause();
        DateSetting.SetLocalPositionX(Hand.transform.GetComponent<RectTransform>(), 0f);
        ChallengePassFinishPanel.SetActive(true);
        HandTween.Restart(true);
    }

    /// <summary>
    /// 通关界面隐藏
    /// </summary>
    public void ChallengePassFinishPanelHide()
    {
        ChallengePassFinishPanel.SetActive(false);
    }

    /// <summary>
    /// 返回主页
    /// </summary>
    public void GoBackHomeBtn()
    {
        Debug.Log("GoBackHomeBtn点击");
        // Resets through LevelsConfig.ResetLevel, where HomeBtnClick advances and
        // PauseHomeBtnClick uses HolePauseHome; otherwise the three return-home handlers share the
        // same reset steps.
        GameCtrl.Bo_GameRevive = true;
        GameCtrl.Bo_GameStart = false;
        LevelsConfig.mInstance.ResetLevel();
        GameCtrl.instance.RecoveryReGameSpeed();
        GameManager.LevelProgress = 0;
        RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
        GameCtrl.GameInitEvent();

        ChallengePassLevelPanelHide();
        ChallengePassFinishPanelHide();
        ChallengePassAllLevelPanelHide();

        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);
    }

    /// <summary>
    /// 通关的时候 跳转主页
    /// </summary>
    public void HomeBtnClick()
    {
        Debug.Log("HomeBtnClick点击");
        GameCtrl.Bo_GameRevive = true;
        GameCtrl.Bo_GameStart = false;
        // Advances to the next level before leaving, so the Title scene sees the level that was
        // just passed as done.
        LevelsConfig.mInstance.EnterNextLevel();
        GameManager.CrossCount = -1;
        GameManager.LevelProgress = 0;
        RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
        GameCtrl.instance.RecoveryReGameSpeed();
        GameCtrl.GameInitEvent();

        ChallengePassLevelPanelHide();
        ChallengePassFinishPanelHide();
        ChallengePassAllLevelPanelHide();

        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);

    }

    /// <summary>
    /// 暂停点击重玩
    /// </summary>
    public void PauseRestartClick()
    {
        Debug.Log("HomeBtnClick点击");
        // Restart stays in this scene. It sets the rise speed directly, where the other handlers
        // call RecoveryReGameSpeed.
        GameCtrl.RiseSpeed = 2.2f;
        GameCtrl.Bo_GameRevive = true;
        GameCtrl.Bo_GameStart = false;
        GameManager.CrossCount = -1;
        GameManager.LevelProgress = 0;
        RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
        // Resets the level index, then reloads the selected index from prefs, so the restart
        // replays the stored selection.
        LevelsConfig.mInstance.ResetLevelIndex();
        GameManager.CurrentSelectLevelIndex = GameManager.GetCurrentSelectLevelIndexPrefs();
        GameCtrl.GameInitEvent();

        ChallengePassLevelPanelHide();
        ChallengePassFinishPanelHide();
        ChallengePassAllLevelPanelHide();

        // Bo_GameStart was cleared above, so IE_EnterGame will fire GameStartEvent again once the
        // scene check passes.
        StartCoroutine(IE_EnterGame());

        // 关卡开始埋点
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            GameHoleManager.continueStageNum = 0;
            // Random.Range with int bounds excludes the maximum, so the target is 1, 2 or 3.
            GameHoleManager.TargetStageNum = Random.Range(1, 4);
            GameHoleManager.getCoins = 0;
            GameHoleManager.getStars = 0;
            TJSDKBase.Instance.AnalyzeStartLevel("Level" + GameManager.CurrentSelectLevelIndex);
            TJSDKBase.Instance.AnalyzeEvent("Game_Star", null);
        }
    }

    /// <summary>
    /// 暂停点击主页
    /// </summary>
    public void PauseHomeBtnClick()
    {
        Debug.Log("HomeBtnClick点击");
        GameCtrl.Bo_GameRevive = true;
        GameCtrl.Bo_GameStart = false;
        // Resets through LevelsConfig.HolePauseHome before returning to the title.
        LevelsConfig.mInstance.HolePauseHome();
        GameManager.CrossCount = -1;
        GameManager.LevelProgress = 0;
        RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
        GameCtrl.instance.RecoveryReGameSpeed();
        GameCtrl.GameInitEvent();

        ChallengePassLevelPanelHide();
        ChallengePassFinishPanelHide();
        ChallengePassAllLevelPanelHide();

        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);

    }

    /// <summary>
    /// 通关界面的 下一关
    /// </summary>
    public void ChallengePassFinishPanelClick()
    {
        Debug.Log("ChallengePassFinishPanelClick点击");
        // Sets Bo_GameStart to true directly, so play resumes without going through IE_EnterGame
        // or GameStartEvent.
        GameCtrl.Bo_GameStart = true;

        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            GameHoleManager.continueStageNum = 0;
            GameHoleManager.TargetStageNum = Random.Range(1, 4);

            GameHoleManager.getCoins = 0;
            GameHoleManager.getStars = 0;
        }
        ChallengePassLevelPanelHide();
        ChallengePassFinishPanelHide();
        ChallengePassAllLevelPanelHide();

        GameCtrl.instance.RecoveryReGameSpeed();
        // Moves to the next level and clears the progress counters so the bar starts from zero.
        LevelsConfig.mInstance.EnterNextLevel();
        GameManager.CrossCount = -1;
        GameManager.LevelProgress = 0;
        GameCtrl.StageNum = 0;
        GameCtrl.Bo_GameRevive = true;
        // Clearing this flag drops the extra 35 from the slider divisor in Update.
        GameManager.FirstEnterChallengeLevelFlag = false;
        RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
    }
    #endregion

    void Update()
    {
        if (GameManager.FirstEnterChallengeLevelFlag)
        {
            // On a first challenge entry the bar is 35 units longer. Example: a level length of 4
            // gives a divisor of 25*4+35 = 135, so progress 50 shows about 0.37; the Slider clamps
            // values above its maximum.
            LevelSliderProgress.value = GameManager.LevelProgress / (25f * MonoSingleMode<LevelsConfig>.mInstance.GetSelectLevelLength(GameManager.CurrentSelectLevelIndex) + 35f);
        }
        else
        {
            // Example: a level length of 4 gives a divisor of 100, so progress 50 shows 0.5.
            LevelSliderProgress.value = GameManager.LevelProgress / (25f * MonoSingleMode<LevelsConfig>.mInstance.GetSelectLevelLength(GameManager.CurrentSelectLevelIndex));
        }

        // Labels show the 1-based current and next level: index 0 gives "1" and "2".
        LeftText.text = (GameManager.CurrentSelectLevelIndex + 1).ToString();
        RightText.text = (GameManager.CurrentSelectLevelIndex + 2).ToString();
    }

}
