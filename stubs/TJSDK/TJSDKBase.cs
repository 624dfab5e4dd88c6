// Stand-in for the TJ SDK's entry (TJSDKBase) and its analytics, ads and billing providers.
using System;
using System.Collections.Generic;
using UnityEngine;
using TJ.DevKit;
using BelviNia.Rate;
using EventType = TJ.DevKit.EventType;

public class TJSDKBase
{
    private static TJSDKBase instance;

    public static TJSDKBase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TJSDKBase();
            }
            return instance;
        }
    }

    public void Setup()
    {
        GameObject go = TJDK.GO;
        if (go.GetComponent<GsaStandIn>() == null)
        {
            go.AddComponent<GsaStandIn>();
        }
        if (go.GetComponent<AdsStandIn>() == null)
        {
            go.AddComponent<AdsStandIn>();
        }
        if (go.GetComponent<IapStandIn>() == null)
        {
            go.AddComponent<IapStandIn>();
        }
        bool adOpen;
        bool.TryParse(Environment.GetEnvironmentVariable("TJ_ADOPEN"), out adOpen);
        TJCfg.adOpen = adOpen;
    }

    public void AnalyzeEvent(string id, Dictionary<string, string> dic = null)
    {
        TJGsa.Param param = new TJGsa.Param { id = id };
        if (dic != null)
        {
            param.dic = dic;
        }
        TJGsa.Event(param);
    }

    public void AnalyzeStartLevel(string level)
    {
        TJGsa.LevelStart(new TJGsa.Param { id = level });
    }

    public void AnalyzeFinishLevel(string level)
    {
        TJGsa.LevelFinish(new TJGsa.Param { id = level });
    }

    public void AnalyzeFailLevel(string level)
    {
        TJGsa.LevelFail(new TJGsa.Param { id = level });
    }

    public void ShowToast(string text)
    {
        Debug.Log("[toast] " + text);
    }

    public void RateGame(RateApp.Channel channel)
    {
        Debug.Log("[rate] " + channel);
    }

    public bool IsIncentReady()
    {
        return TJAds.RewardReady();
    }
}

// analytics: prints each call
public class GsaStandIn : TJGsa.Api
{
    private static void Print(string kind, TJGsa.Param param)
    {
        Debug.Log("[analytics] " + kind + " " + param.id);
    }

    public override void Event(TJGsa.Param param) => Print("Event", param);
    public override void EventBegin(TJGsa.Param param) => Print("EventBegin", param);
    public override void EventEnd(TJGsa.Param param) => Print("EventEnd", param);
    public override void LevelStart(TJGsa.Param param) => Print("LevelStart", param);
    public override void LevelFinish(TJGsa.Param param) => Print("LevelFinish", param);
    public override void LevelFail(TJGsa.Param param) => Print("LevelFail", param);
    public override void Pay(TJGsa.Param param) => Print("Pay", param);
    public override void Buy(TJGsa.Param param) => Print("Buy", param);
    public override void Use(TJGsa.Param param) => Print("Use", param);
    public override void Bonus(TJGsa.Param param) => Print("Bonus", param);
}

// ads: ready only on a phone, where a blank ad plays at once
public class AdsStandIn : TJAds.Api
{
    public override bool ADReady(TJAds.Param param, TJAds.Type type)
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public override void ShowAD(TJAds.Param param, TJAds.Type type)
    {
        Debug.Log("[ads] " + type);
        param.cbi.Run(EventType.曝光);
        if (type == TJAds.Type.reward1 || type == TJAds.Type.reward2 || type == TJAds.Type.reward3)
        {
            param.cbi.Run(EventType.发放奖励);
        }
        param.cbi.Run(EventType.关闭);
    }

    public override void RemoveAD(TJAds.Param param, TJAds.Type type)
    {
        Debug.Log("[ads] remove " + type);
    }
}

// billing: nothing is ever paid, unless a test sets Paid
public class IapStandIn : TJIap.Api
{
    public static bool Paid;
    private static int orders;

    public override void Purchase(TJIap.Param param)
    {
        if (!Paid)
        {
            Debug.Log("[iap] unpaid");
            param.cbi.Run(EventType.不发奖励);
            return;
        }
        Debug.Log("[iap] paid");
        param.order.id = param.product.id + "." + (++orders);
        param.order.date = DateTime.Now;
        param.cbi.Run(EventType.发放奖励);
    }
}
