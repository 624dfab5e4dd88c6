/*
 * Runs a revive prompt with a 9.9-second countdown. OnEnable resets the timer and flags, and
 * Update drains the timer, updates the ring and the digit, reveals the No object, and calls
 * TimeOver once the time reaches zero. The player can revive through a rewarded ad (Continue) or
 * by spending 50 gold (HoleBugLifeContinue), or give up (No). HasWatchAd holds off TimeOver while
 * an ad may be playing, and HasTimeOver keeps TimeOver from acting more than once, even though
 * Update calls it every frame after zero.
 */
using DG.Tweening;
using TJ.DevKit;
using UnityEngine;
using UnityEngine.UI;

public class ReviveScene : SceneCtrl
{
    public Text TimeText;
    public Image TimeCircle;
    public GameObject NoObj;
    private float ReadTime;
    private bool HasWatchAd;
    private bool HasTimeOver;

    private void OnEnable()
    {
        this.ReadTime = 9.9f;
        this.HasWatchAd = false;
        this.HasTimeOver = false;
        // Killing any running scale tween before zeroing the scale stops a tween from an earlier
        // showing from growing the object again.
        this.NoObj.transform.DOKill();
        this.NoObj.transform.localScale = Vector3.zero;
        TJSDKBase.Instance.AnalyzeEvent("fh", null);
    }

    private void Update()
    {
        if (this.ReadTime > 0f)
        {
            this.ReadTime -= Time.deltaTime;
            this.TimeCircle.fillAmount = this.ReadTime / 9.9f;
            // The scale starts at 0, and the tween begins once about 1.9 seconds have passed
            // (ReadTime below 8). Because the x-scale leaves 0 on the next frame, the check starts
            // the tween only once.
            if (this.NoObj.transform.localScale.x == 0f && this.ReadTime < 8f)
                this.NoObj.transform.DOScale(Vector3.one * 0.01f, 0.2f).SetEase(Ease.OutBack);
        }
        else
            this.TimeOver();
        // Example: ReadTime 3.4 shows "4" and 0.2 shows "1"; a slightly negative value such as
        // -0.01 truncates to 0, so the text also shows "1".
        this.TimeText.text = ((int)this.ReadTime + 1).ToString();
    }

    public void Continue()
    {
        HasWatchAd = true;
        Debug.Log("游戏结束，看广告可以继续");

        // The flag ends up matching whether a rewarded ad is ready. When no ad is ready, the
        // countdown can still expire into TimeOver.
        if (TJSDKBase.Instance.IsIncentReady())
        {
            HasWatchAd = true;
        }
        else
        {
            HasWatchAd = false;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                TJAds.Param param = new TJAds.Param();
                param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                {
                    Debug.Log("看视频复活");
                    // Each revive path (ad reward, default branch, gold) runs the same sequence:
                    // clear Bo_GameRevive, call GameInitEvent, then close this panel.
                    GameCtrl.Bo_GameRevive = false;
                    GameCtrl.GameInitEvent();
                    SceneManager.instance.CloseScene(SceneManager.SceneName.Revive);
                    if (GameCtrl.instance.gameMode != GameModel.hole)
                        return;
                    Debug.Log("奖励金币 50");
                });
                param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                {
                    // Clearing the flag lets TimeOver act when the countdown ends.
                    HasWatchAd = false;
                    TJSDKBase.Instance.ShowToast("暂无广告，请稍后尝试");
                });
                param.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
                {
                    HasWatchAd = false;
                });
                param.extraAd = false;
                TJAds.ShowReward(param);

                break;
            // Platforms other than iPhone and Android, such as the editor, revive at once without
            // an ad.
            default:
                Debug.Log("编辑器复活");
                GameCtrl.Bo_GameRevive = false;
                GameCtrl.GameInitEvent();
                SceneManager.instance.CloseScene(SceneManager.SceneName.Revive);
                break;
        }
        // These analytics fire right after the ad request, whatever the ad's outcome.
        if (GameCtrl.instance.gameMode == GameModel.体验)
            TJSDKBase.Instance.AnalyzeEvent("start_again", null);
        else if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            TJSDKBase.Instance.AnalyzeEvent("Revive_Free", null);
            TJSDKBase.Instance.AnalyzeEvent("ggfh", null);
        }
    }

    public void No()
    {
        GameCtrl.GameInitEvent();
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);
        TJSDKBase.Instance.AnalyzeEvent("start_over", null);
        if (GameManager.CurrentGameMode != GameManager.LevelModeEnum.ChallengeMode)
            return;
        // Only challenge mode reports a failed level, tagged with the "ChallengeLevel" prefix and
        // the selected index.
        TJSDKBase.Instance.AnalyzeFailLevel("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
    }

    public void HoleBugLifeContinue()
    {
        // With less than 50 gold the tap does nothing and gives no feedback.
        if (GameManager.Gold < 50)
            return;
        Debug.Log("购买复活--消耗 50 金币");
        GameManager.Gold -= 50;
        GameCtrl.Bo_GameRevive = false;
        GameCtrl.GameInitEvent();
        SceneManager.instance.CloseScene(SceneManager.SceneName.Revive);
        TJSDKBase.Instance.AnalyzeEvent("jbfh", null);
    }

    public void TimeOver()
    {
        if (HasWatchAd || HasTimeOver)
            return;
        HasTimeOver = true;
        // Hole mode stays in the game and shows its fail panel, reporting "Level" plus the index;
        // other modes return to the title screen.
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            SceneManager.instance.CloseScene(SceneManager.SceneName.Revive);
            GameHoleManager.instance.DisplayFailPanel();
            TJSDKBase.Instance.AnalyzeFailLevel("Level" + GameManager.CurrentSelectLevelIndex);
        }
        else
        {
            GameCtrl.GameInitEvent();
            SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);
            if (GameManager.CurrentGameMode != GameManager.LevelModeEnum.ChallengeMode)
                return;
            TJSDKBase.Instance.AnalyzeFailLevel("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
        }
    }
}
