/*
 * Runs a menu panel with four popups: a seven-day sign-in reward, a hole skin picker with a timed
 * trial skin unlocked by a rewarded ad, help, and settings. Sign-in flags and bought skins are
 * stored in PlayerPrefs as comma-separated strings. Awake loads them, and each change rewrites
 * them. The trial's end time is kept only in memory. Each popup opens by scaling its "Bg" child
 * from 0 to 1 with DOTween, and closes by scaling it back to 0 before the panel is deactivated.
 * Choosing a skin recolours the "circle" and "Side" images under the circle transform. Start opens
 * the sign-in popup after one second when a sign-in is due.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TJ.DevKit;
using DG.Tweening;

public class HoleNewPanel : MonoBehaviour
{
    /// <summary>
    /// Each of the four panels must have a child named "Bg". Awake caches it, and that child is
    /// what the open and close tweens scale, so the panel itself is only switched on and off.
    /// </summary>
    public Transform helpPanel;
    public Transform qiandaoPanel;
    public Transform skinPanel;
    public Transform settingPanel;
    /// <summary>
    /// Shared message label used by ShowTips. Its alpha is faded to 0 and then restored each time
    /// it is reused.
    /// </summary>
    public Text tipsTxt;
    /// <summary>
    /// Must contain children named "circle" and "Side". Every skin change writes sprite, colour
    /// and, for Side, size onto those two images.
    /// </summary>
    public Transform circle;

    private Image holeImg;
    private Image holeSide;

    /// <summary>
    /// Indexed together with holeSideSprites. Index 0 is used by the default skin and all bought
    /// skins, which differ only by tint. Index 1 is used only by the trial skin.
    /// </summary>
    public Sprite[] holeSprites;     //0白色  1彩虹
    /// <summary>
    /// Same indexing as holeSprites. Both arrays need at least two entries.
    /// </summary>
    public Sprite[] holeSideSprites;

    #region 签到面板
    [HideInInspector]
    public string qiandaodataStr;
    /// <summary>
    /// Holds "year,month,day" of the last sign-in, or "-" when nothing has been signed yet.
    /// IsCanQianDao treats "-" as due.
    /// </summary>
    private string qiandaoTimeStr;
    public int[] qiandaodata = new int[7];//0表示没有签到  1表示签到了
    /// <summary>
    /// Day slot (0-based) that the next sign-in fills: one past the last signed flag. It is 7 when
    /// all seven are signed, which is why every use is guarded by a check for 6 or less.
    /// </summary>
    private int qiandaoIndex;

    /// <summary>
    /// These three arrays are indexed by day slot 0 to 6 and must each hold at least seven entries.
    /// </summary>
    public GameObject[] qiandaoHadItems;
    public Animation[] qiandaoEffectAnims;
    public ParticleSystem[] qiandaoEffectObjs;
    private Transform qiandaoBg;

    /// <summary>
    /// Shown or hidden by QiandaoBtnClick depending on ad configuration and channel.
    /// </summary>
    public GameObject qiandaoDoubleBtn;

    #endregion

    #region 皮肤面板
    private Transform skinBg;
    /// <summary>
    /// Must have children "Select", "UnLock" (with child "Txt") and "Trial" (with children "On" and
    /// "Off"). SkinSureBtnType keeps one of the first three visible.
    /// </summary>
    public Transform skinSureBtn;
    private Text skinSureTxt;
    private Transform skinUnlock;
    private Transform skinTrial;
    private Text skinUnlockTxt;
    private string skindataStr;
    private string skinTimeStr;
    /// <summary>
    /// Unlock flags for skin items 2 to 6, stored at index item id minus 2. 0 is locked and 1 is
    /// bought. Saved under "SkinHole".
    /// </summary>
    private int[] skindata = new int[5];
    /// <summary>
    /// Status label per skin item, indexed by item id 0 to 6. SkinInit fills 2 to 6 from skindata,
    /// and selection code rewrites the labels of the old and new skin.
    /// </summary>
    public Text[] skinLockItems;
    /// <summary>
    /// Highlight tint for the pressed skin button. The previously pressed one is set back to white.
    /// </summary>
    private Color32 skinItemBtnPressColor = new Color32(55, 183, 134, 255);

    /// <summary>
    /// Trial entry in the skin list, shown or hidden by SkinBtnClick under the same rules as the
    /// double sign-in button.
    /// </summary>
    public GameObject skinTrialItem;
    private int currentSkinItemId; //0初始  1披萨洞  2-6
    private int currentUseSkinId;//0初始  1试用  2-6
    /// <summary>
    /// End of the current trial. Until a trial is granted it is the default DateTime, so
    /// DateTime.Now compares as later and every check treats the trial as expired.
    /// </summary>
    private DateTime skinUseTime;
    /// <summary>
    /// Seconds left on the trial as a float. It is recomputed from skinUseTime at several points
    /// and counted down by Update with Time.deltaTime between those points.
    /// </summary>
    private float skinHasTime;
    public Text skinTrialTxt;
    private bool isUseSkinTrial = false;
    #endregion

    private Transform helpBg;

    public Transform settingMusicBtn;

    private Transform settingBg;

    /// <summary>
    /// Scratch values for Update's countdown text, kept as fields so each frame reuses them.
    /// </summary>
    private int tempMinute;
    private int tempSecond;

    /// <summary>
    /// Image of the last pressed skin button, so the next press can clear its highlight. It is null
    /// until the first press.
    /// </summary>
    Image currentSkinItemImg;
    /// <summary>
    /// Caches child references by name, then loads sign-in, skin and music state. Awake runs before
    /// Start, so the data is loaded before Start's delayed check whether a sign-in is due.
    /// </summary>
    private void Awake()
    {
        holeImg = circle.Find("circle").GetComponent<Image>();
        holeSide = circle.Find("Side").GetComponent<Image>();

        qiandaoBg = qiandaoPanel.Find("Bg").transform;
        skinBg = skinPanel.Find("Bg").transform;
        helpBg = helpPanel.Find("Bg").transform;
        settingBg = settingPanel.Find("Bg").transform;

        skinSureTxt = skinSureBtn.Find("Select").transform.GetComponent<Text>();
        skinUnlock = skinSureBtn.Find("UnLock").transform;
        skinUnlockTxt = skinUnlock.Find("Txt").GetComponent<Text>();
        skinTrial = skinSureBtn.Find("Trial").transform;

        QianDaoInit();//签到数据初始化
        SkinInit();//皮肤数据初始化
        SettingInit();//设置数据初始化
    }

    // Use this for initialization
    void Start()
    {
        // Delays the automatic sign-in popup via a coroutine instead of opening it during startup.
        StartCoroutine(ActiveQianDaoPanel());
    }

    /// <summary>
    /// Update does not run while the object is disabled, so on re-enable the remaining trial
    /// seconds are rebuilt from the wall-clock end time instead of a stale float.
    /// </summary>
    private void OnEnable()
    {
        if (currentUseSkinId == 1)
        {
            if (DateTime.Now.CompareTo(skinUseTime) < 0)
            {
                TimeSpan ts = skinUseTime - DateTime.Now;
                skinHasTime = (float)ts.TotalSeconds;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown advances only while the trial timer label is visible and the wall clock is
        // still before skinUseTime. When the wall clock passes the end first, this block stops
        // running, and SkinBtnClick or SkinItemBtnClick perform the reset instead.
        if (skinTrialTxt.gameObject.activeInHierarchy)
        {
            if (DateTime.Now.CompareTo(skinUseTime) < 0)
            {
                skinHasTime -= Time.deltaTime;
                // Example: 95.7 seconds left gives 95.7/60 → 1 minute and 95.7%60 → 35 seconds,
                // shown as "01: 35".
                tempMinute = (int)(skinHasTime / 60);
                tempSecond = (int)(skinHasTime % 60);
                skinTrialTxt.text = string.Format("{0:d2}: {1:d2}", tempMinute, tempSecond);

                // Ends the trial here when the per-frame count reaches zero before the wall clock
                // reaches skinUseTime.
                if (skinHasTime <= 0)
                {
                    SkinRecoveryNormal();
                }
            }
        }
    }
    #region 各按钮相关方法
    public void PaihangBtnClick()
    {

    }

    public void QiandaoBtnClick()
    {
        Debug.Log("双倍签到 屏蔽：" + TJCfg.adOpen);
        // The double-reward button is shown when ads are enabled in TJCfg. Otherwise it is shown
        // only for a fixed list of channel names in ZenleLor.channel and hidden for every other
        // channel.
        if (TJCfg.adOpen)
        {
            qiandaoDoubleBtn.SetActive(true);
        }
        else
        {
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
                    qiandaoDoubleBtn.SetActive(true);
                    break;
                default:
                    qiandaoDoubleBtn.SetActive(false);
                    break;
            }
        }

        Debug.Log("签到按钮");
        // Starts the popup background at zero scale so the DOScale below grows it to full size
        // over 0.5 seconds.
        qiandaoBg.localScale = Vector3.zero;
        qiandaoPanel.gameObject.SetActive(true);
        // The effect for today's slot is chosen only after the open animation completes. It plays
        // only if a sign-in is still due and a slot remains, so the panel can also be opened just
        // to view progress.
        qiandaoBg.DOScale(1, 0.5f).OnComplete(() =>
        {
            //检测能否签到
            if (qiandaoIndex <= 6)
            {
                if (IsCanQianDao())
                {
                    // Activates only the effect for the current slot and turns off the others, so
                    // only one day is highlighted.
                    for (int i = 0; i < qiandaoEffectObjs.Length; i++)
                    {
                        if (i == qiandaoIndex)
                        {
                            qiandaoEffectObjs[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            qiandaoEffectObjs[i].gameObject.SetActive(false);
                        }
                    }

                    qiandaoEffectObjs[qiandaoIndex].Play();
                    qiandaoEffectAnims[qiandaoIndex].Play();
                }
            }

        });
    }
    public void SkinBtnClick()
    {
        // Opens the skin popup and decides whether the trial entry is offered, using the same ad
        // and channel rule as the sign-in panel.
        Debug.Log("皮肤按钮" + TJCfg.adOpen);
        skinBg.localScale = Vector3.zero;
        skinPanel.gameObject.SetActive(true);
        skinBg.DOScale(1, 0.5f);

        Debug.Log("皮肤试用 屏蔽：" + TJCfg.adOpen);

        if (TJCfg.adOpen)
        {
            skinTrialItem.SetActive(true);
        }
        else
        {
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
                    skinTrialItem.SetActive(true);
                    break;
                default:
                    skinTrialItem.SetActive(false);
                    break;

            }
        }

        // An expired trial is reset here, since Update stops counting once the wall clock passes
        // skinUseTime.
        if (DateTime.Now.CompareTo(skinUseTime) >= 0)
        {
            SkinRecoveryNormal();
        }

        // When the trial is still running, the float countdown is resynced to the real remaining
        // time for Update to continue from.
        if (DateTime.Now.CompareTo(skinUseTime) < 0)
        {
            TimeSpan ts = skinUseTime - DateTime.Now;
            skinHasTime = (float)ts.TotalSeconds;
        }
    }

    /// <summary>
    /// Puts the hole back to the default look (same values as choosing item 0). It marks item 0 as
    /// in use and item 1 as available for trial, and clears the timer text.
    /// </summary>
    private void SkinRecoveryNormal()
    {
        skinTrialTxt.text = string.Empty;
        skinLockItems[0].text = "使用中";//0
        skinLockItems[1].text = "可试用";//1
        currentUseSkinId = 0;
        isUseSkinTrial = false;
        holeImg.sprite = holeSprites[0];//0
        holeImg.color = new Color32(46, 46, 46, 255);//0
        holeSide.sprite = holeSideSprites[0];//0
        holeSide.color = new Color32(204, 204, 204, 255);//0
        holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//0

        // The trial button's On/Off state is changed only when the trial item is currently
        // selected, since skinTrial is the button shown for that item.
        if (currentSkinItemId == 1)
        {
            skinTrial.Find("On").gameObject.SetActive(false);
            skinTrial.Find("Off").gameObject.SetActive(true);
        }
    }

    public void HelpBtnClick()
    {
        Debug.Log("帮助按钮");
        // Help and settings open with the same zero-to-full scale tween as the other popups,
        // without extra checks.
        helpBg.localScale = Vector3.zero;
        helpPanel.gameObject.SetActive(true);
        helpBg.DOScale(1, 0.5f);
    }
    public void SettingBtnClick()
    {
        Debug.Log("设置按钮");
        settingBg.localScale = Vector3.zero;
        settingPanel.gameObject.SetActive(true);
        settingBg.DOScale(1, 0.5f);
    }
    /// <summary>
    /// Waits one second, then opens the sign-in popup only if the stored date says today has not
    /// been signed yet.
    /// </summary>
    private IEnumerator ActiveQianDaoPanel()
    {
        yield return new WaitForSeconds(1f);

        if (IsCanQianDao())
        {
            QiandaoBtnClick();
        }
    }
    #endregion

    #region 签到相关方法
    /// <summary>
    /// Stops the highlighted day's effect before the shrink tween. The panel is deactivated only
    /// when the tween completes, so it stays visible while closing.
    /// </summary>
    public void QianDaoCloseClick()
    {
        if (qiandaoIndex <= 6)
        {
            qiandaoEffectObjs[qiandaoIndex].gameObject.SetActive(false);
            qiandaoEffectAnims[qiandaoIndex].Stop();
        }

        qiandaoBg.DOScale(0, 0.5f).OnComplete(() =>
        {
            qiandaoPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Grants the normal reward for the current slot. A second press on the same day is refused
    /// because SaveQiandaoData stamps today's date, which makes IsCanQianDao return false.
    /// </summary>
    public void QianDaoSingleBtnClick()
    {
        if (!IsCanQianDao())
        {
            ShowTips("今天已签到");
            Debug.Log("今天已签到");
            return;
        }

        if (qiandaoIndex <= 6)
        {
            // Tweens GameManager.Gold over 0.5 seconds from its current value to a target computed
            // now. Example: slot 2 adds GetCoin(2) = 120.
            DOTween.To(() => GameManager.Gold, x => GameManager.Gold = x, GameManager.Gold + GetCoin(qiandaoIndex), 0.5f);
            qiandaoEffectObjs[qiandaoIndex].gameObject.SetActive(false);
            qiandaoEffectAnims[qiandaoIndex].Stop();

            qiandaodata[qiandaoIndex] = 1;
            qiandaoHadItems[qiandaoIndex].SetActive(true);

            // Persists the new flag together with today's date, which is what blocks further
            // sign-ins until the next day.
            SaveQiandaoData();
        }
    }

    /// <summary>
    /// Grants twice the slot's coins. On Android this happens only after a rewarded ad reports its
    /// reward event. On other non-iPhone platforms it is granted at once. On iPhone the press does
    /// nothing but send the analytics event.
    /// </summary>
    public void QianDaoDoubleBtnClick()
    {
        if (!IsCanQianDao())
        {
            ShowTips("今天已签到");
            Debug.Log("今天已签到");
            return;
        }
        Debug.Log("看广告获取");
        // The ad readiness check here only logs. It does not decide whether the ad is requested.
        if (TJSDKBase.Instance.IsIncentReady())
        {
            Debug.Log("广告准备完成");
        }
        else
        {
            Debug.Log("广告准备未完成");
        }

        if (qiandaoIndex <= 6)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    break;
                // TJAds.Param collects callbacks keyed by event. The reward callback does the
                // whole grant, so gold and the saved flag change only if the ad reports a reward.
                case RuntimePlatform.Android:
                    Debug.Log("安卓签到奖励开始设置");
                    TJAds.Param param = new TJAds.Param();
                    param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                    {
                        Debug.Log("双倍签到奖励");
                        // Example: slot 6 gives 2 × 360 = 720 coins.
                        DOTween.To(() => GameManager.Gold, x => GameManager.Gold = x, GameManager.Gold + 2 * GetCoin(qiandaoIndex), 0.5f);
                        qiandaoEffectObjs[qiandaoIndex].gameObject.SetActive(false);
                        qiandaoEffectAnims[qiandaoIndex].Stop();

                        qiandaodata[qiandaoIndex] = 1;
                        qiandaoHadItems[qiandaoIndex].SetActive(true);

                        SaveQiandaoData();
                    });
                    // When no ad is available, only a toast is shown. The day stays unsigned and
                    // can be retried.
                    param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                    {
                        TJSDKBase.Instance.ShowToast("暂无广告，请稍后尝试");
                    });
                    param.extraAd = false;
                    TJAds.ShowReward(param);
                    break;
                // Non-Android, non-iPhone builds (such as the editor) skip the ad and apply the
                // same grant directly.
                default:
                    Debug.Log("编辑器双倍签到奖励");
                    DOTween.To(() => GameManager.Gold, x => GameManager.Gold = x, GameManager.Gold + 2 * GetCoin(qiandaoIndex), 0.5f);
                    qiandaoEffectObjs[qiandaoIndex].gameObject.SetActive(false);
                    qiandaoEffectAnims[qiandaoIndex].Stop();

                    qiandaodata[qiandaoIndex] = 1;
                    qiandaoHadItems[qiandaoIndex].SetActive(true);

                    SaveQiandaoData();
                    break;
            }

            // The analytics event is sent once per press whenever a slot remains, whether or not
            // the ad later grants the reward.
            TJSDKBase.Instance.AnalyzeEvent("ptqd");
        }
    }

    /// <summary>
    /// Signs a day chosen from the grid. The button's name must be its 1-based day number, since it
    /// is parsed with int.Parse, and a non-numeric name throws.
    /// </summary>
    public void QianDaoItemClick(Transform btn)
    {
        if (!IsCanQianDao())
        {
            Debug.Log("今天已签到");
            return;
        }

        // Example: a button named "3" maps to slot 2. It can be signed only if slot 2 is unsigned
        // and slot 1 is already signed, so days are filled in order.
        int index = int.Parse(btn.name) - 1;

        if (qiandaodata[index] == 0)
        {
            // Slot 0 has no previous day, so it is granted whenever it is unsigned. Later slots
            // require the previous flag to be set.
            if (index > 0)
            {
                if (qiandaodata[index - 1] != 0)
                {
                    DOTween.To(() => GameManager.Gold, x => GameManager.Gold = x, GameManager.Gold + GetCoin(index), 0.5f);
                    qiandaoEffectObjs[index].gameObject.SetActive(false);
                    qiandaoEffectAnims[index].Stop();

                    qiandaodata[index] = 1;
                    qiandaoHadItems[index].SetActive(true);

                    SaveQiandaoData();
                }
            }

            else
            {
                DOTween.To(() => GameManager.Gold, x => GameManager.Gold = x, GameManager.Gold + GetCoin(index), 0.5f);
                qiandaoEffectObjs[index].gameObject.SetActive(false);
                qiandaoEffectAnims[index].Stop();

                qiandaodata[index] = 1;
                qiandaoHadItems[index].SetActive(true);

                SaveQiandaoData();
            }
        }
    }

    /// <summary>
    /// Coin reward per day slot: 30, 80, 120, 180, 240, 300 and 360 for slots 0 to 6. Any other id,
    /// including 7 when all are signed, yields 0.
    /// </summary>
    private int GetCoin(int id)
    {
        switch (id)
        {
            case 0:
                return 30;
            case 1:
                return 80;
            case 2:
                return 120;
            case 3:
                return 180;
            case 4:
                return 240;
            case 5:
                return 300;
            case 6:
                return 360;
            default:
                return 0;
        }
    }

    //检测是否可以签到检测时间
    private bool IsCanQianDao()
    {
        // Decides whether a sign-in is due by comparing today with the stored "year,month,day".
        // The stored string must have three integer fields when it is not "-".
        if (qiandaoTimeStr == "-")
        {
            return true;
        }

        string[] timeStr = qiandaoTimeStr.Split(',');
        int year = int.Parse(timeStr[0]);
        int month = int.Parse(timeStr[1]);
        int day = int.Parse(timeStr[2]);
        // The comparison is tiered. A later year returns true. Otherwise a later month returns
        // true. Otherwise a later day returns true. Example: stored month 3 day 5 with today month
        // 3 day 6 → true, and today month 3 day 5 → false.
        if (DateTime.Now.Year > year)
        {
            return true;
        }
        else
        {
            if (DateTime.Now.Month > month)
            {
                return true;
            }
            else
            {
                if (DateTime.Now.Day > day)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //保存签到
    private void SaveQiandaoData()
    {
        // Rebuilds the flag string with commas between entries and none after the last. Example:
        // [1,1,0,0,0,0,0] becomes "1,1,0,0,0,0,0".
        qiandaodataStr = string.Empty;
        for (int i = 0; i < qiandaodata.Length; i++)
        {
            if (i != (qiandaodata.Length - 1))
            {
                qiandaodataStr += qiandaodata[i] + ",";
            }
            else
            {
                qiandaodataStr += qiandaodata[i];
            }
        }
        // The date is written without zero padding, e.g. month 3 as "3". IsCanQianDao parses it
        // back with int.Parse.
        qiandaoTimeStr = DateTime.Now.Year + "," + DateTime.Now.Month + "," + DateTime.Now.Day;
        PlayerPrefs.SetString("QianDao", qiandaodataStr);
        PlayerPrefs.SetString("QianDaoTime", qiandaoTimeStr);
        PlayerPrefs.Save();
    }

    //签到数据初始化
    private void QianDaoInit()
    {
        // Loads flags and last date. A first run starts with seven zeros and "-", meaning due. The
        // flags string must contain at least seven integer fields.
        if (PlayerPrefs.HasKey("QianDao"))
        {
            qiandaodataStr = PlayerPrefs.GetString("QianDao");
            qiandaoTimeStr = PlayerPrefs.GetString("QianDaoTime");
        }
        else
        {
            qiandaodataStr = "0,0,0,0,0,0,0";
            qiandaoTimeStr = "-";
        }

        // Once all seven days are signed and a new day has come, the cycle restarts from day 1
        // with empty flags and no date.
        if (qiandaodataStr == "1,1,1,1,1,1,1" && IsCanQianDao())
        {
            qiandaodataStr = "0,0,0,0,0,0,0";
            qiandaoTimeStr = "-";
        }

        // Finds the last signed slot and moves one past it. Example: "1,1,0,0,0,0,0" → last 1 at
        // slot 1 → qiandaoIndex 2. All seven signed on the same day gives 7.
        qiandaoIndex = -1;
        string[] tempArry = qiandaodataStr.Split(',');
        for (int i = 0; i < qiandaodata.Length; i++)
        {
            qiandaodata[i] = int.Parse(tempArry[i]);

            if (qiandaodata[i] == 0)
            {
                // Each day's "already signed" marker is synced to its loaded flag.
                qiandaoHadItems[i].SetActive(false);
            }
            else
            {
                qiandaoIndex = i;
                qiandaoHadItems[i].SetActive(true);
            }
        }

        // With no signed slot, the loop leaves -1, which maps to slot 0.
        if (qiandaoIndex == -1)
        {
            qiandaoIndex = 0;
        }
        else
        {
            qiandaoIndex++;
        }
    }
    #endregion
    #region 皮肤相关方法
    /// <summary>
    /// Shrinks the skin popup and deactivates it only after the 0.5 second tween finishes.
    /// </summary>
    public void SkinCloseClick()
    {
        skinBg.DOScale(0, 0.5f).OnComplete(() =>
        {
            skinPanel.gameObject.SetActive(false);
        });
    }

    public void SkinItemBtnClick(Transform btn)
    {
        // The pressed button's name must be its item id 0 to 6. Ids 2 to 6 map to skindata via
        // minus 2 in the later methods.
        int index = int.Parse(btn.name);

        // Clears the previous button's highlight before highlighting this one. Unity's object bool
        // check skips it on the first press.
        if (currentSkinItemImg)
        {
            currentSkinItemImg.color = Color.white;
        }

        currentSkinItemImg = btn.GetComponent<Image>();
        currentSkinItemImg.color = skinItemBtnPressColor;



        // Stores the selection that SkinSureBtnClick acts on. Pressing an item only selects it and
        // does not apply it.
        currentSkinItemId = index;
        switch (index)
        {
            case 0:
                SkinSureBtn(1, index);
                break;
            case 1:
                SkinSureBtn(3, index);

                // If a trial is still running, the timer is shown immediately and the trial button
                // is set to its On state. Otherwise any leftover trial look is reset.
                if (DateTime.Now.CompareTo(skinUseTime) < 0)
                {
                    TimeSpan ts = skinUseTime - DateTime.Now;
                    skinHasTime = (float)ts.TotalSeconds;
                    int minute = (int)(skinHasTime / 60);
                    int second = (int)(skinHasTime % 60);
                    skinTrialTxt.text = string.Format("{0:d2}: {1:d2}", minute, second);

                    skinTrial.Find("On").gameObject.SetActive(true);
                    skinTrial.Find("Off").gameObject.SetActive(false);
                }
                else
                {
                    SkinRecoveryNormal();
                }
                break;
            case 2:
                // Items 2 to 6 all cost 100 coins here. This text is only the label, and
                // SkinSureBtnClick deducts the same amount separately.
                SkinSureBtn(2, index, "100");
                break;
            case 3:
                SkinSureBtn(2, index, "100");
                break;
            case 4:
                SkinSureBtn(2, index, "100");
                break;
            case 5:
                SkinSureBtn(2, index, "100");
                break;
            case 6:
                SkinSureBtn(2, index, "100");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies, buys or trials the selected item. tempId maps items 2 to 6 to skindata 0 to 4, and
    /// is meaningless for items 0 and 1, which do not use it.
    /// </summary>
    public void SkinSureBtnClick()
    {
        int tempId = currentSkinItemId - 2;
        Debug.Log("--------" + currentSkinItemId);
        switch (currentSkinItemId)
        {
            case 0:
                // Re-choosing the skin already in use returns early, so labels and analytics are
                // untouched.
                if (currentUseSkinId == currentSkinItemId)
                {
                    return;
                }
                skinLockItems[currentSkinItemId].text = "使用中";//0
                // The label of the previously used skin is set back to the trial text when it was
                // the trial skin (id 1), and to the "set" text for any other id.
                if (currentUseSkinId == 1)
                {
                    skinLockItems[currentUseSkinId].text = "可试用";
                }
                else
                {
                    skinLockItems[currentUseSkinId].text = "设置";
                }
                currentUseSkinId = 0;
                isUseSkinTrial = false;
                holeImg.sprite = holeSprites[0];//0
                holeImg.color = new Color32(46, 46, 46, 255);//0
                holeSide.sprite = holeSideSprites[0];//0
                holeSide.color = new Color32(204, 204, 204, 255);//0
                holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//0
                TJSDKBase.Instance.AnalyzeEvent("pf1");
                break;
            case 1:
                if (currentUseSkinId == currentSkinItemId)
                {
                    return;
                }

                Debug.Log("看广告获取");
                if (TJSDKBase.Instance.IsIncentReady())
                {
                }

                // A trial that is still running is re-applied without another ad. A new trial is
                // requested only after skinUseTime has passed.
                if (DateTime.Now.CompareTo(skinUseTime) < 0)
                {
                    skinLockItems[currentSkinItemId].text = "使用中";//1
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 1;
                    isUseSkinTrial = true;
                    holeImg.sprite = holeSprites[1];//1
                    holeImg.color = Color.white;//1
                    holeSide.sprite = holeSideSprites[1];//1
                    holeSide.color = Color.white;//1
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.7017f, 1.7017f);//1
                }
                else
                {
                    // A new trial follows the same platform split as the double sign-in: iPhone
                    // does nothing, Android waits for the rewarded-ad callback, and other
                    // platforms grant at once.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            break;
                        case RuntimePlatform.Android:
                            TJAds.Param param = new TJAds.Param();
                            param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                            {
                                Debug.Log("皮肤试用奖励");
                                // An ad-granted trial lasts four minutes from the reward callback.
                                // The timer label is activated so Update starts counting down.
                                skinUseTime = DateTime.Now.AddMinutes(4);
                                isUseSkinTrial = true;
                                skinTrialTxt.gameObject.SetActive(true);
                                TimeSpan ts = skinUseTime - DateTime.Now;
                                skinHasTime = (float)ts.TotalSeconds;
                                int minute = (int)(skinHasTime / 60);
                                int second = (int)(skinHasTime % 60);
                                skinTrialTxt.text = string.Format("{0:d2}: {1:d2}", minute, second);

                                skinLockItems[currentSkinItemId].text = "使用中";//1
                                if (currentUseSkinId == 1)
                                {
                                    skinLockItems[currentUseSkinId].text = "可试用";
                                }
                                else
                                {
                                    skinLockItems[currentUseSkinId].text = "设置";
                                }
                                currentUseSkinId = 1;
                                skinTrial.Find("On").gameObject.SetActive(true);
                                skinTrial.Find("Off").gameObject.SetActive(false);
                                holeImg.sprite = holeSprites[1];//1
                                holeImg.color = Color.white;//1
                                holeSide.sprite = holeSideSprites[1];//1
                                holeSide.color = Color.white;//1
                                holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.7017f, 1.7017f);//1
                            });
                            param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                            {
                                TJSDKBase.Instance.ShowToast("暂无广告，请稍后尝试");
                            });
                            param.extraAd = false;
                            TJAds.ShowReward(param);
                            break;
                        default:
                            Debug.Log("编辑器皮肤试用奖励");
                            // Non-Android, non-iPhone builds grant a 15 second trial instead of
                            // four minutes.
                            skinUseTime = DateTime.Now.AddSeconds(15);
                            isUseSkinTrial = true;
                            skinTrialTxt.gameObject.SetActive(true);
                            TimeSpan ts = skinUseTime - DateTime.Now;
                            skinHasTime = (float)ts.TotalSeconds;
                            int minute = (int)(skinHasTime / 60);
                            int second = (int)(skinHasTime % 60);
                            skinTrialTxt.text = string.Format("{0:d2}: {1:d2}", minute, second);

                            skinLockItems[currentSkinItemId].text = "使用中";//1
                            if (currentUseSkinId == 1)
                            {
                                skinLockItems[currentUseSkinId].text = "可试用";
                            }
                            else
                            {
                                skinLockItems[currentUseSkinId].text = "设置";
                            }
                            currentUseSkinId = 1;
                            skinTrial.Find("On").gameObject.SetActive(true);
                            skinTrial.Find("Off").gameObject.SetActive(false);
                            holeImg.sprite = holeSprites[1];//1
                            holeImg.color = Color.white;//1
                            holeSide.sprite = holeSideSprites[1];//1
                            holeSide.color = Color.white;//1
                            holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.7017f, 1.7017f);//1
                            break;
                    }
                }
                // The trial analytics event is sent on every pass through this case, including
                // when no ad is shown or no reward is granted.
                TJSDKBase.Instance.AnalyzeEvent("pfsy");
                break;
            case 2:
                //判断解锁状态
                if (skindata[tempId] == 0)//解锁
                {
                    // Buying needs at least 100 coins. With fewer, a tip is shown and nothing
                    // changes.
                    if (GameManager.Gold < 100)
                    {
                        ShowTips("金币不足");
                        return;
                    }
                    else
                    {
                        // A purchase only unlocks and saves. The button turns into the select
                        // button, and a second press of it is needed to apply the skin.
                        skindata[tempId] = 1;
                        GameManager.Gold = GameManager.Gold - 100;
                        SkinSureBtnType(true, false, false);
                        skinLockItems[currentSkinItemId].text = "设置";//2
                        SaveSkinData();
                    }
                }
                else//设置
                {
                    // Already unlocked: re-selecting the skin in use is a no-op. Otherwise the
                    // skin is applied below with the shared sprite 0, a per-skin tint and the
                    // default side size.
                    if (currentUseSkinId == currentSkinItemId)
                    {
                        return;
                    }
                    skinLockItems[currentSkinItemId].text = "使用中";//2
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 2;
                    isUseSkinTrial = false;
                    holeImg.sprite = holeSprites[0];//2
                    holeImg.color = new Color32(73, 0, 97, 255);//2
                    holeSide.sprite = holeSideSprites[0];//2
                    holeSide.color = new Color32(186, 0, 255, 255);//2
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//2
                    TJSDKBase.Instance.AnalyzeEvent("pf2");
                }
                break;
            case 3:
                //判断解锁状态
                if (skindata[tempId] == 0)//解锁
                {
                    if (GameManager.Gold < 100)
                    {
                        ShowTips("金币不足");
                        return;
                    }
                    else
                    {
                        skindata[tempId] = 1;
                        GameManager.Gold = GameManager.Gold - 100;
                        SkinSureBtnType(true, false, false);
                        skinLockItems[currentSkinItemId].text = "设置";//3
                        SaveSkinData();
                    }
                }
                else//设置
                {
                    if (currentUseSkinId == currentSkinItemId)
                    {
                        return;
                    }
                    skinLockItems[currentSkinItemId].text = "使用中";//3
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 3;
                    isUseSkinTrial = false;
                    holeImg.sprite = holeSprites[0];//3
                    holeImg.color = new Color32(28, 0, 101, 255);//3
                    holeSide.sprite = holeSideSprites[0];//3
                    holeSide.color = new Color32(89, 0, 255, 255);//3
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//3
                    TJSDKBase.Instance.AnalyzeEvent("pf3");
                }
                break;
            case 4:
                //判断解锁状态
                if (skindata[tempId] == 0)//解锁
                {
                    if (GameManager.Gold < 100)
                    {
                        ShowTips("金币不足");
                        return;
                    }
                    else
                    {
                        skindata[tempId] = 1;
                        GameManager.Gold = GameManager.Gold - 100;
                        SkinSureBtnType(true, false, false);
                        skinLockItems[currentSkinItemId].text = "设置";//4
                        SaveSkinData();
                    }
                }
                else//设置
                {
                    if (currentUseSkinId == currentSkinItemId)
                    {
                        return;
                    }
                    skinLockItems[currentSkinItemId].text = "使用中";//4
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 4;
                    isUseSkinTrial = false;
                    holeImg.sprite = holeSprites[0];//4
                    holeImg.color = new Color32(0, 28, 79, 255);//4
                    holeSide.sprite = holeSideSprites[0];//4
                    holeSide.color = new Color32(0, 120, 255, 255);//4
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//4
                    TJSDKBase.Instance.AnalyzeEvent("pf4");
                }
                break;
            case 5:
                //判断解锁状态
                if (skindata[tempId] == 0)//解锁
                {
                    if (GameManager.Gold < 100)
                    {
                        ShowTips("金币不足");
                        return;
                    }
                    else
                    {
                        skindata[tempId] = 1;
                        GameManager.Gold = GameManager.Gold - 100;
                        SkinSureBtnType(true, false, false);
                        skinLockItems[currentSkinItemId].text = "设置";//5
                        SaveSkinData();
                    }
                }
                else//设置
                {
                    if (currentUseSkinId == currentSkinItemId)
                    {
                        return;
                    }
                    skinLockItems[currentSkinItemId].text = "使用中";//5
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 5;
                    isUseSkinTrial = false;
                    holeImg.sprite = holeSprites[0];//5
                    holeImg.color = new Color32(64, 0, 0, 255);//5
                    holeSide.sprite = holeSideSprites[0];//5
                    holeSide.color = new Color32(255, 0, 0, 255);//5
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//5
                    TJSDKBase.Instance.AnalyzeEvent("pf5");
                }
                break;
            case 6:
                //判断解锁状态
                if (skindata[tempId] == 0)//解锁
                {
                    if (GameManager.Gold < 100)
                    {
                        ShowTips("金币不足");
                        return;
                    }
                    else
                    {
                        skindata[tempId] = 1;
                        GameManager.Gold = GameManager.Gold - 100;
                        SkinSureBtnType(true, false, false);
                        skinLockItems[currentSkinItemId].text = "设置";//6
                        SaveSkinData();
                    }
                }
                else//设置
                {
                    if (currentUseSkinId == currentSkinItemId)
                    {
                        return;
                    }
                    skinLockItems[currentSkinItemId].text = "使用中";//6
                    if (currentUseSkinId == 1)
                    {
                        skinLockItems[currentUseSkinId].text = "可试用";
                    }
                    else
                    {
                        skinLockItems[currentUseSkinId].text = "设置";
                    }
                    currentUseSkinId = 6;
                    isUseSkinTrial = false;
                    holeImg.sprite = holeSprites[0];//6
                    holeImg.color = new Color32(60, 22, 60, 255);//6
                    holeSide.sprite = holeSideSprites[0];//6
                    holeSide.color = new Color32(255, 0, 199, 255);//6
                    holeSide.GetComponent<RectTransform>().sizeDelta = new Vector2(1.5151f, 1.5151f);//6
                    TJSDKBase.Instance.AnalyzeEvent("pf6");
                }
                break;
            default:
                break;
        }
    }

    private void SetSkin(int index)
    {

    }

    /// <summary>
    /// Configures the action button for a selected item. Type 1 is plain select (item 0), type 2 is
    /// unlock-or-select by ownership (items 2 to 6), and type 3 is trial (item 1). Only type 3
    /// shows the timer label.
    /// </summary>
    private void SkinSureBtn(int type, int id, string price = "0")//type 1确定  2解锁  3试用
    {
        // Converts the item id into a skindata index. Only type 2 reads it, so the negative
        // results for items 0 and 1 are never used.
        id -= 2;
        switch (type)
        {
            case 1:
                SkinSureBtnType(true, false, false);
                skinTrialTxt.gameObject.SetActive(false);
                break;
            case 2:
                //判等解锁状态
                if (skindata[id] == 0)
                {
                    SkinSureBtnType(false, true, false);
                    // Uses a rich-text size tag so the price renders at size 30 in front of the
                    // unlock wording.
                    skinUnlockTxt.text = "<size=30>" + price + "</size>  解 锁";
                }
                else
                {
                    SkinSureBtnType(true, false, false);
                }
                skinTrialTxt.gameObject.SetActive(false);
                break;
            case 3:
                SkinSureBtnType(false, false, true);
                skinTrialTxt.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches the action button's three faces. Every call in this class passes exactly one true,
    /// so one face is visible at a time.
    /// </summary>
    private void SkinSureBtnType(bool sure, bool unlock, bool trial)
    {
        skinSureTxt.gameObject.SetActive(sure);
        skinUnlock.gameObject.SetActive(unlock);
        skinTrial.gameObject.SetActive(trial);
    }

    //保存皮肤
    private void SaveSkinData()
    {
        // Joins the five unlock flags with commas in the same format SkinInit parses, then writes
        // them to "SkinHole".
        skindataStr = string.Empty;
        for (int i = 0; i < skindata.Length; i++)
        {
            if (i != (skindata.Length - 1))
            {
                skindataStr += skindata[i] + ",";
            }
            else
            {
                skindataStr += skindata[i];
            }
        }
        PlayerPrefs.SetString("SkinHole", skindataStr);
        PlayerPrefs.Save();
    }

    //皮肤数据初始化
    private void SkinInit()
    {
        // Loads unlock flags, defaulting to five zeros. The stored string must have at least five
        // integer fields.
        if (PlayerPrefs.HasKey("SkinHole"))
        {
            skindataStr = PlayerPrefs.GetString("SkinHole");
        }
        else
        {
            skindataStr = "0,0,0,0,0";
        }

        string[] tempArry = skindataStr.Split(',');
        for (int i = 0; i < skindata.Length; i++)
        {
            skindata[i] = int.Parse(tempArry[i]);
            if (skindata[i] == 0)
            {
                // Flag index i labels list item i + 2, since items 0 and 1 (default and trial) are
                // never bought. Their labels are set only by selection code.
                skinLockItems[i + 2].text = "未解锁";
            }
            else
            {
                skinLockItems[i + 2].text = "设置";
            }
        }
    }
    #endregion

    #region 帮助面板
    /// <summary>
    /// Help and settings close with the same shrink-then-deactivate tween as the other popups.
    /// </summary>
    public void HelpCloseClick()
    {
        helpBg.DOScale(0, 0.5f).OnComplete(() =>
        {
            helpPanel.gameObject.SetActive(false);
        });
    }
    #endregion

    #region 设置面板
    public void SettingCloseClick()
    {
        settingBg.DOScale(0, 0.5f).OnComplete(() =>
        {
            settingPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Flips the global music flag. Child 1 of the button is shown when music is on and child 0
    /// when it is off. SettingInit uses the same mapping to restore it at load.
    /// </summary>
    public void SettingMusicBtnClick()
    {
        AudioManager.MusicSwitch = !AudioManager.MusicSwitch;
        if (AudioManager.MusicSwitch)
        {
            settingMusicBtn.GetChild(1).gameObject.SetActive(true);
            settingMusicBtn.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            settingMusicBtn.GetChild(1).gameObject.SetActive(false);
            settingMusicBtn.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Syncs the music button's two children with the current flag so the panel opens showing the
    /// saved state.
    /// </summary>
    private void SettingInit()
    {
        if (AudioManager.MusicSwitch)
        {
            settingMusicBtn.GetChild(1).gameObject.SetActive(true);
            settingMusicBtn.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            settingMusicBtn.GetChild(1).gameObject.SetActive(false);
            settingMusicBtn.GetChild(0).gameObject.SetActive(true);
        }
    }
    #endregion

    #region 通用
    /// <summary>
    /// One reusable tip sequence, created on first use and kept alive so later calls can restart it
    /// instead of building a new one.
    /// </summary>
    Sequence tipsSequence;
    private void ShowTips(string content)
    {
        // A tip request arriving while the previous tip is still animating is dropped, not queued.
        if (tipsSequence != null)
        {
            if (tipsSequence.IsPlaying())
            {
                return;
            }
        }
        tipsTxt.text = content;
        tipsTxt.gameObject.SetActive(true);
        // Restores full opacity because the previous run faded the label to alpha 0.
        tipsTxt.color = Color.white;
        if (tipsSequence == null)
        {
            tipsSequence = DOTween.Sequence();

            // Auto-kill is disabled so the sequence survives completion and can be restarted.
            tipsSequence.SetAutoKill(false);

            // Timeline: the tip is held for 1 second, faded out over 1 second, then deactivated by
            // the fade's completion callback.
            tipsSequence.AppendInterval(1f);
            tipsSequence.Append(tipsTxt.DOFade(0, 1f).OnComplete(() =>
            {
                tipsTxt.gameObject.SetActive(false);
            }));
        }
        // Restart replays the kept sequence from the start on every tip after the first.
        tipsSequence.Restart();
    }
    #endregion
}
