/*
 * Routes banner, normal and reward ad requests to the TJAds.Api components that TJDK provides.
 * ReadyAds keeps only the providers reporting ready, ShowAds orders them by a per-provider counter
 * kept in AdsDic, and QueueShowAd tries them in that order, moving to the next one whenever the
 * current one reports no ad. Each exposure raises the shown provider's counter by its AdsCounter
 * value, so providers with larger values come up less often. Rewards fall back from reward1 to
 * reward2 to reward3, banner and normal requests are dropped when freeAd is false, and off iOS and
 * Android only the reward path acts, by granting at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TJ.DevKit;
using EventType = TJ.DevKit.EventType;


public static class TJAds {
    /// <summary>
    /// Priority counters, keyed by "type:instanceID" through AdsCount.count. They last only for the
    /// session, and a missing key reads as 0.
    /// </summary>
    private static Dictionary<string, float> AdsDic = new Dictionary<string, float>();
   
    /// <summary>
    /// The provider that was last asked to show a banner, so RemoveBanner knows which one to ask.
    /// </summary>
    private static TJAds.Api lastBannerApi;

    /// <summary>
    /// 将概率转换为次数。比如概率：0.5 转换为 1
    /// </summary>
    /// <param name="type">广告类型</param>
    public static float CfgRatio2Counter(TJAds.Type type) {
        return Ratio2Counter(TJCfg.GetAdsRatio(type.ToString()));
    }

    /// <summary>
    /// 将概率转换为次数。比如概率：0.5 转换为 1
    /// </summary>
    /// <param name="ratio">广告概率</param>
    public static float Ratio2Counter(float ratio) {
        // After clamping, this returns r/(1-r): 0.5 gives 1, 0.75 gives 3 and 0 gives 0, while 1
        // gives -1, the value that ReadyAds maps to 999.
        ratio = Mathf.Clamp01(ratio);
        if(ratio < 1) {
            return 1 / (1 - ratio) - 1;
        }
        return -1;
    }
    
    // 根据广告类型选择准备好的广告
    private static List<AdsCount> ReadyAds(TJAds.Param param, TJAds.Type type) {
        TJAds.Api[] adses = TJDK.GetComponentsWithInit<TJAds.Api>();
        List<AdsCount> readies = new List<AdsCount>();
        foreach(TJAds.Api ads in adses) {
            var ready = ads.ADReady(param, type);
            Debug.LogWarning(ads.GetType() + " ready = " + ready);
            if(ready) {
                // 这里也可以用配置来获得一个次数
                AdsCount ac = new AdsCount(type.ToString(), ads);
                // A provider returning 0 is forced to -1 so it sorts first, and one returning -1
                // is parked at 999 so it sorts last; otherwise its stored count is kept. These
                // writes go to AdsDic and carry over to later calls.
                float counter = ads.AdsCounter(type);
                if(counter == 0) {
                    ac.count = -1;
                }
                if(counter == -1) { // -1为仅展示一次
                    ac.count = 999;
                }
                readies.Add(ac);
            }
        }
        return readies;
    }

    private static void ShowAds(TJAds.Param param, TJAds.Type type) {
        switch(type) {
            case TJAds.Type.banner:
            case TJAds.Type.normal:
                // Only banner and normal are gated here. When freeAd is false they return before
                // any provider is queried, and no callback runs.
                if(!freeAd) {
                    Debug.Log("freeAd = " + freeAd);
                    return;
                }
                break;
        }
        var readies = ReadyAds(param, type);
        // 增加次数修正为 -1
        readies.Sort((a, b) => {
            if(a.count > b.count) {
                return 1;
            } else if(a.count < b.count) {
                return -1;
            }
            return 0;
        });
        foreach(var i in readies) {
            Debug.LogWarning(i.ads.GetType() + " = " + i.count);
        }
        QueueShowAd(readies, param, type);
    }
    private static void QueueShowAd(List<AdsCount> readies, TJAds.Param param, TJAds.Type type) {
        // 队列播放，没有了再向后轮
        if(readies.Count > 0) {
            // Taking the head off the shared list lets a later fallback call resume with the next
            // provider.
            var api = readies[0];
            readies.RemoveAt(0);
            
            // 备份回调，否则增加次数的回调会循环
            CallbackInfo callback = param.cbi.Clone();

            // 设置曝光回调在关闭和点击回调之前，优化次数计算
            param.cbi.Add(EventType.曝光, () => {
                // A negative counter adds 999, so a show-once provider drops behind all the others
                // after one exposure.
                var counter = api.ads.AdsCounter(type);
                api.count += counter < 0 ? 999 : counter;
                Debug.LogWarning(api.ads.GetType() + " 曝光 counter = " + counter);
            });

            // 在没有广告，或者抛异常的时候，进入队列播放流程
            param.cbi.Set(EventType.没有广告, () => {
                // Restoring the copy taken before the exposure handler was added stops handlers
                // piling up, one per tried provider. The next ready provider is then tried with
                // the caller's original callbacks.
                param.cbi = callback;
                QueueShowAd(readies, param, type);
            });
            Debug.LogWarning(api.ads.GetType() + " show ad");
            // banner缓存，以备清除
            if(type == TJAds.Type.banner) {
                // The provider is cached before ShowAD, so RemoveBanner can reach it.
                lastBannerApi = api.ads;
            }

            // 队列里第一个展示广告
            api.ads.ShowAD(param, type);
        } else {
            // When the list is exhausted, or empty from the start, the 没有广告 callback runs. After
            // fallbacks, param.cbi is the restored copy, so this is the caller's own handler or,
            // for rewards, the step to the next reward type.
            Debug.LogWarning(type + " no ads");
            // 全都没有广告
            param.cbi.Run(EventType.没有广告);
        }
    }

    /// <summary>
    /// Per-request settings. cbi is changed while a request runs: handlers are added to it, and it
    /// can be replaced by a copy.
    /// </summary>
    public class Param {
        public string id;
        public TJAds.Place place;
        /// <summary>
        /// 运行时回调
        /// </summary>
        public CallbackInfo cbi = new CallbackInfo();
        /// <summary>
        /// 展示额外的广告
        /// </summary>
        public bool extraAd = true;
        /// <summary>
        /// 使用模板展示广告
        /// </summary>
        public bool template = true;
    }
    /// <summary>
    /// Base class for ad providers. Its ADReady default returns false, so a provider that does not
    /// override ADReady is never chosen.
    /// </summary>
    public class Api : KBI<TJAds.Api> {
        /// <summary>
        /// 动态次数方法，此方法仅作为优先级参考
        /// </summary>
        /// <param name="type">广告类型</param>
        public virtual float AdsCounter(TJAds.Type type) {
            return 1;
        }

        public virtual bool ADReady(TJAds.Param param, TJAds.Type type) {
            return false;
        }

        public virtual void ShowAD(TJAds.Param param, TJAds.Type type) {

        }
        public virtual void RemoveAD(TJAds.Param param, TJAds.Type type) {

        }
    }
    /// <summary>
    /// count is kept in AdsDic rather than in the object, so every AdsCount made for the same type
    /// and provider shares one value.
    /// </summary>
    private class AdsCount {
        private string type;
        public TJAds.Api ads;

        public AdsCount(string type, TJAds.Api ads) {
            this.type = type;
            this.ads = ads;
        }
        public float count {
            get {
                string t = type + ":" + ads.GetInstanceID();
                if(AdsDic.ContainsKey(t)) {
                    return AdsDic[t];
                }
                return 0;
            }
            set {
                string t = type + ":" + ads.GetInstanceID();
                AdsDic[t] = value;
            }
        }
    }
    public enum Type {
        /// <summary>
        /// 条幅，封顶，手机页
        /// </summary>
        banner,
        /// <summary>
        /// 封面
        /// </summary>
        normal,
        /// <summary>
        /// 激励
        /// </summary>
        reward1,
        /// <summary>
        /// 激励
        /// </summary>
        reward2,
        /// <summary>
        /// 激励
        /// </summary>
        reward3
    }
    public enum Place { // coincide with gravity
        LEFT = 3,
        RIGHT = 5,
        CENTER = 17,
        TOP = 48,
        BOTTOM = 80,
        GameScene
    }

    /// <summary>
    /// 展示banner广告
    /// </summary>
    public static void ShowBanner() {
        ShowBanner(new TJAds.Param());
    }
    /// <summary>
    /// 展示banner广告
    /// </summary>
    /// <param name="param">广告参数</param>
    public static void ShowBanner(TJAds.Param param) {
        Debug.LogWarning("TJAds.ShowBanner");
        switch(Application.platform) {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            // The previous banner is removed and lastBannerApi cleared before the new request is
            // queued.
            RemoveBanner(param);
            ShowAds(param, TJAds.Type.banner);
                break;
        }
    }
    /// <summary>
    /// 移除banner广告
    /// </summary>
    public static void RemoveBanner() {
        // Place.BOTTOM + 1 is 81, the same value as Place.GameScene.
        RemoveBanner(new TJAds.Param() {place = Place.BOTTOM + 1});
    }
    /// <summary>
    /// 移除banner广告
    /// </summary>
    /// <param name="param">广告参数</param>
    public static void RemoveBanner(TJAds.Param param) {
        Debug.LogWarning("TJAds.RemoveBanner");
        if(lastBannerApi != null) {
            lastBannerApi.RemoveAD(param, TJAds.Type.banner);
            lastBannerApi = null;
        }
    }

    public static bool NormalReady() {
        return NormalReady(new TJAds.Param());
    }
    public static bool NormalReady(TJAds.Param param) {
        // This only checks readiness, but through ReadyAds it still writes priority entries into
        // AdsDic.
        return ReadyAds(param, TJAds.Type.normal).Count > 0;
    }
    public static void ShowNormal() {
        ShowNormal(new TJAds.Param());
    }
    public static void ShowNormal(TJAds.Param param) {
        Debug.LogWarning("TJAds.ShowNormal");
        switch(Application.platform) {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            ShowAds(param, TJAds.Type.normal);
                break;
        }
    }

    public static bool RewardReady() {
        return RewardReady(new TJAds.Param());
    }
    public static bool RewardReady(TJAds.Param param) {
        // The checks short-circuit: reward2 and reward3 are queried only if the earlier types have
        // no ready provider.
        return ReadyAds(param, TJAds.Type.reward1).Count > 0
            || ReadyAds(param, TJAds.Type.reward2).Count > 0
            || ReadyAds(param, TJAds.Type.reward3).Count > 0
            ;
    }
    public static void ShowReward() {
        ShowReward(new TJAds.Param());
    }
    public static void ShowReward(TJAds.Param param) {
        Debug.LogWarning("TJAds.ShowReward");
        switch(Application.platform) {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            // The clone is taken before the extra close handler and the fallback chain are added.
            // So when all three reward types fail, only the caller's own 没有广告 handler runs.
            CallbackInfo callback = param.cbi.Clone();
            if(param.extraAd) {
                    param.cbi.Add(EventType.关闭, () => {
                        ShowNormal();
                    });
                }
                param.cbi.Set(EventType.没有广告, () => {
                    param.cbi.Set(EventType.没有广告, () => {
                        param.cbi.Set(EventType.没有广告, () => {
                            callback.Run(EventType.没有广告);
                        });
                        ShowAds(param, TJAds.Type.reward3);
                    });
                    ShowAds(param, TJAds.Type.reward2);
                });
                ShowAds(param, TJAds.Type.reward1);
                break;
            default:
                // Outside iOS and Android the reward is granted at once, without any ad.
                param.cbi.Run(EventType.发放奖励);
                break;
        }
    }

    /// <summary>
    /// 登录后是否免广告显示
    /// </summary>
    public static bool freeAd {
        get {
            // The value is stored as "True" or "False" text, and a missing key means true.
            // bool.Parse would throw on any other text under this key.
            return bool.Parse(PlayerPrefs.GetString("TJAds.freeAd", bool.TrueString));
        }
        set {
            PlayerPrefs.SetString("TJAds.freeAd", value.ToString());
        }
    }

    public static void OnWakeUp() {
        // Runs every action registered under key 0 by RegisterWakeUpAction.
        wakeUpActions.Run(0);
    }
    public static void RegisterWakeUpAction(System.Action action) {
        wakeUpActions.Add(0, action);
    }
    private static CallbackInfo wakeUpActions = new CallbackInfo();
}
