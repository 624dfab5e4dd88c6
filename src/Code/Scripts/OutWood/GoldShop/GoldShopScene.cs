/*
 * Sells gold packs and an ad-removal item through TJIap. Each Buy method builds a Param with a
 * product and two callbacks keyed by event type, then hands it to TJIap.Purchase; gold and other
 * rewards are granted only inside the 发放奖励 callback, never at the moment of the tap. The 60-gold
 * pack is a one-time purchase gated by the PlayerPrefs key "GoldShopBuy1", which both Buy1 and the
 * limit label read. OnEnable picks one of two background layouts depending on whether ads are
 * active, and the ad-removal reward switches to the no-ad layout in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldShopScene : SceneCtrl
{
    public Text LimitText;
    public Image bg;
    public GameObject romaveAdGo;

    public void ShowRomaveAdGo()
    {
        this.romaveAdGo.SetActive(true);
    }

    private void OnEnable()
    {
        // The counter reads 1 as soon as the key exists; the stored value is never read, so any
        // value marks the pack as bought.
        this.LimitText.text = $"每日限购{(PlayerPrefs.HasKey("GoldShopBuy1") ? 1 : 0)}/1";

        // With ads on and not removed, the background moves down 0.7 and grows to 8.2 tall,
        // matching the visible remove-ad object; otherwise it is centred at 6.8 tall and that
        // object is hidden.
        if (TJCfg.adOpen && !GameManager.IsNoAD())
        {
            RectTransform bgRect = this.bg.rectTransform;
            bgRect.localPosition = new Vector3(0f, -0.7f, 0f);
            bgRect.sizeDelta = new Vector2(5.87f, 8.2f);
            this.ShowRomaveAdGo();
        }
        else
        {
            RectTransform bgRect = this.bg.rectTransform;
            bgRect.localPosition = Vector3.zero;
            bgRect.sizeDelta = new Vector2(5.87f, 6.8f);
            this.romaveAdGo.SetActive(false);
        }
    }

    public void Buy1()
    {
        // Once the key exists, a tap returns without starting any purchase.
        if (PlayerPrefs.HasKey("GoldShopBuy1"))
            return;
        TJIap.Param param = new TJIap.Param();
        param.product = TJ.DM.Product._60金币;
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            PlayerPrefs.SetInt("GoldShopBuy1", 0);
            // The label is refreshed here because OnEnable does not run again while the panel
            // stays open.
            this.LimitText.text = $"每日限购{(PlayerPrefs.HasKey("GoldShopBuy1") ? 1 : 0)}/1";
            GameManager.Gold += 60;
            TJSDKBase.Instance.ShowToast("60金币购买成功");
        });
        param.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
        {
            TJSDKBase.Instance.ShowToast("60金币购买失败");
        });
        TJIap.Purchase(param);
    }

    public void Buy6()
    {
        TJIap.Param param = new TJIap.Param();
        param.product = TJ.DM.Product._90金币;
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameManager.Gold += 90;
            TJSDKBase.Instance.ShowToast("90金币购买成功");
            TJSDKBase.Instance.ShowToast("90金币购买成功");
        });
        param.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
        {
            TJSDKBase.Instance.ShowToast("90金币购买失败");
        });
        TJIap.Purchase(param);
    }

    public void Buy12()
    {
        TJIap.Param param = new TJIap.Param();
        param.product = TJ.DM.Product._210金币;
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameManager.Gold += 210;
            TJSDKBase.Instance.ShowToast("210金币购买成功");
        });
        param.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
        {
            TJSDKBase.Instance.ShowToast("210金币购买失败");
        });
        TJIap.Purchase(param);
    }

    public void Buy18()
    {
        TJIap.Param param = new TJIap.Param();
        param.product = TJ.DM.Product._360金币;
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameManager.Gold += 360;
            TJSDKBase.Instance.ShowToast("360金币购买成功");
            TJSDKBase.Instance.ShowToast("360金币购买成功");
        });
        param.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
        {
            TJSDKBase.Instance.ShowToast("360金币购买失败");
        });
        TJIap.Purchase(param);
    }

    public void BuyRemoveAd()
    {
        TJIap.Param p = new TJIap.Param()
        {
            product = TJ.DM.Product._移除广告,
        };
        p.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            GameManager.RemoveAD();
            TJSDKBase.Instance.ShowToast("购买成功");

            // This applies the same layout as the no-ad branch of OnEnable, so the panel changes
            // without being reopened.
            RectTransform bgRect = bg.rectTransform;
            bgRect.localPosition = Vector3.zero;
            bgRect.sizeDelta = new Vector2(5.87f, 6.8f);
            this.romaveAdGo.SetActive(false);

            TJAds.RemoveBanner(new TJAds.Param());
        });
        p.cbi.Add(TJ.DevKit.EventType.不发奖励, () => {
            TJSDKBase.Instance.ShowToast("购买失败");
        });
        TJIap.Purchase(p);
    }

    public void Close()
    {
        SceneManager.instance.CloseScene(SceneManager.SceneName.GoldShop);
    }
}
