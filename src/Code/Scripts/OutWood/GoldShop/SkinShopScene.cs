/*
 * Skin shop panel with a rewarded-ad gold button. CheckBtn records the chosen skin and whether it
 * is owned (PlayerPrefs key BalloonSkin plus id), and Select either equips an owned skin, buys it
 * for 60 gold and equips it, or pulses the price when gold is short. The ad button grants 10 to 19
 * gold, up to a count of 5 kept in WatchAdCountEveryDay. Update polls TimeManage every frame to
 * lock the button and show the remaining seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinShopScene : SceneCtrl
{
    public static SkinShopScene instance;

    public GameObject BtnObj;

    public GameObject PriceObj;

    public Text BtnText;

    private bool _own;

    private int _id;

    public GameObject WatchAdBtn;

    public Text WatchAdText;

    public Text LeftTimeText;

    public override void OpenScene()
    {
        CG.DOKill(); CG.alpha = 0; gameObject.SetActive(true);
        // This is the same fade as the base class, but starts after a 0.1 s delay.
        CG.DOFade(1, 0.2f).SetEase(Ease.Linear).SetUpdate(true).SetDelay(0.1f);
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        this.BtnObj.SetActive(false);
        this.RefeshWatchAdShow();
        UIBalloonSkin.Check();
    }

    private void ShowGoldTip()
    {
        // While a pulse is running, further taps add no new tween, so the scale cannot keep
        // compounding.
        if (DOTween.IsTweening(this.PriceObj.transform))
            return;
        // Four yoyo loops of 0.12 s grow the price 15% and back twice, about 0.48 s in total.
        this.PriceObj.transform.DOScale(this.PriceObj.transform.localScale * 1.15f, 0.12f).SetLoops(4, LoopType.Yoyo);
    }

    public void CheckBtn(int id)
    {
        this._id = id;
        this._own = PlayerPrefs.HasKey(string.Format("BalloonSkin{0}", id));
        this.BtnText.text = this._own ? "选择" : "购买";
        this.PriceObj.SetActive(!this._own);
        Debug.Log("GameManager.BalloonSkinID" + GameManager.BalloonSkinID);
        Debug.Log("id" + id);
        // The action button is hidden when the skin is already equipped.
        this.BtnObj.SetActive(GameManager.BalloonSkinID != id);
    }

    public void Select()
    {
        if (this._own)
            GameManager.BalloonSkinID = this._id;
        else if (GameManager.Gold >= 60)
        {
            GameManager.Gold -= 60;
            PlayerPrefs.SetInt(string.Format("BalloonSkin{0}", this._id), 0);
            GameManager.BalloonSkinID = this._id;
            UIBalloonSkin.Check();
            // The refresh delegate may be null. Any exception it throws is logged and swallowed,
            // so the purchase still stands.
            try
            {
                if (UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem != null)
                {
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    Debug.Log("刷新了气球");
                }
            }
            catch
            {
                Debug.Log("刷新出现了异常");
            }

        }
        else
            this.ShowGoldTip();
        // After a purchase, _own turns true and the skin is equipped, so the button ends up
        // hidden.
        this.CheckBtn(this._id);
    }

    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.SkinShop);
    }


    public void WatchAdBtnClick()
    {
        // The integer Range excludes the upper bound, giving 10 to 19. The amount is fixed at the
        // click, before the ad plays.
        int addCoin = UnityEngine.Random.Range(10, 20);

        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            // The reward is granted only while the stored count is at most 5.
            if (GameManager.WatchAdCountEveryDay <= 5)
            {
                GameManager.Gold += addCoin;
                TJSDKBase.Instance.ShowToast("恭喜获得" + addCoin + "金币");
                GameManager.WatchAdCountEveryDay++;

                TimeManage.SignNow();
                TimeManage.SetMinuteTargetTime();
                RefeshWatchAdShow();
                if (GameManager.WatchAdCountEveryDay >= 5)
                {
                    this.WatchAdBtn.SetActive(false);

                }
                else
                {
                    WatchAdBtnShow();
                }

            }
        });
        param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
        {
            TJSDKBase.Instance.ShowToast("暂无广告，请稍后尝试");
        });
        TJAds.ShowReward(param);
    }

    public void WatchAdBtnShow()
    {
        this.WatchAdBtn.SetActive(false);
    }

    public void RefeshWatchAdShow()
    {
        // The count returns to 0 whenever TimeManage.CheckReceiveEnable returns true.
        if (TimeManage.CheckReceiveEnable())
            GameManager.WatchAdCountEveryDay = 0;
        if (GameManager.WatchAdCountEveryDay < 5)
        {
            WatchAdBtnShow();

        }
        else
        {
            this.WatchAdBtn.SetActive(false);
        }
        // Example: a count of 3 shows "(3/5)".
        this.WatchAdText.text = "看广告获得金币(" + GameManager.WatchAdCountEveryDay + "/5)";
    }

    public void CheckEnableWatchAdBtn()
    {
        // While LeftTime is positive and the count is under 5, the button cannot be pressed and
        // the seconds left are shown.
        if (TimeManage.LeftTime() > 0 && GameManager.WatchAdCountEveryDay < 5)
        {
            this.LeftTimeText.gameObject.SetActive(true);
            this.WatchAdBtn.GetComponent<Button>().interactable = false;
            this.LeftTimeText.text = "还剩" + TimeManage.LeftTime() + "秒";
        }
        else
        {
            this.WatchAdBtn.GetComponent<Button>().interactable = true;
            this.LeftTimeText.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        this.CheckEnableWatchAdBtn();
    }
}
