/*
 * Handles the rate-the-game prompt and its 100-gold reward. Two PlayerPrefs flags record whether
 * the player chose to rate and whether the reward was granted. CommitGame sets the first flag,
 * opens the channel's rating page and starts a 300-second timer that grants the reward. If that
 * timer does not finish, Start grants the reward on a later launch. CommitShow opens the panel,
 * and the other handlers close it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TJ;
using BelviNia.Rate;
using Newtonsoft.Json;
public class Commit : MonoBehaviour {

    public static Commit instance;
    public GameObject CommitPanel;

    /// <summary>
    /// Stored as 1 or 0; an unset key reads as false.
    /// </summary>
    public static bool HasCommit {
        get { return PlayerPrefs.GetInt ("HasCommit", 0) == 1; }
        set {
            if (value)
                PlayerPrefs.SetInt ("HasCommit", 1);
            else
                PlayerPrefs.SetInt ("HasCommit", 0);
        }
    }
    public static bool HasGetReward {
        get { return PlayerPrefs.GetInt ("HasGetReward", 0) == 1; }
        set {
            if (value)
                PlayerPrefs.SetInt ("HasGetReward", 1);
            else
                PlayerPrefs.SetInt ("HasGetReward", 0);
        }
    }
    void Awake()
    {
        instance = this;
    }
    void Start () {

        // Covers a player who rated but whose timed reward did not finish, for example because the
        // app closed within the 300 s wait.
        if(HasCommit &&  !HasGetReward)
        {
            GameManager.Gold += 100;
            TJSDKBase.Instance.ShowToast("恭喜您获得了评价奖励");
            HasGetReward = true;
        }
	}
	
	void Update () {
		
	}

    public void CommitGame()
    {
        Debug.Log("立即评论");
        StartCoroutine(GetReward());
        HasCommit = true;
        CommitPanel.SetActive(false);
        // Maps the channel string to a rating target. baidu2 uses the baidu target and wandoujia
        // uses the jiuyou one. An unlisted channel opens no rating page, but the flag, the timer
        // and the analytics events still go through.
        switch (ZenleLor.channel) {
            case "taptap":
                TJSDKBase.Instance.RateGame(RateApp.Channel.taptap);
                break;
            case "haoyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.haoyou);
                break;
            case "baidu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.baidu);
                break;
            case "baidu2":
                TJSDKBase.Instance.RateGame(RateApp.Channel.baidu);
                break;
            case "oppo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.oppo);
                break;
            case "vivo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.vivo);
                break;
            case "lenovo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.lenovo);
                break;
            case "xiaomi":
                TJSDKBase.Instance.RateGame(RateApp.Channel.xiaomi);
                break;
            case "qihoo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.qihoo);
                break;
            case "4399":
                TJSDKBase.Instance.RateGame(RateApp.Channel.m4399);
                break;
            case "meizu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.meizu);
                break;
            case "huawei":
                TJSDKBase.Instance.RateGame(RateApp.Channel.huawei);
                break;
            case "jiuyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.jiuyou);
                break;
            case "wandoujia":
                TJSDKBase.Instance.RateGame(RateApp.Channel.jiuyou);
                break;
            case "yyb":
                TJSDKBase.Instance.RateGame(RateApp.Channel.yyb);
                break;
                
        } 
        TJSDKBase.Instance.AnalyzeEvent("qpj_click", null);
        TJSDKBase.Instance.AnalyzeEvent("evaluate", null);
        
    }

    public void CanncelCommit()
    {
        Debug.Log("暂不评论");
        CommitPanel.SetActive(false);
        TJSDKBase.Instance.AnalyzeEvent("pjjj_click", null);
        TJSDKBase.Instance.AnalyzeEvent("refuse", null);
    }

    public void CommitShow()
    {
        // The panel opens only when TJCfg.adOpen is set, GameManager.IsNoAD() is false and the
        // player has not rated; the analytics event is sent either way.
        if (TJCfg.adOpen && !GameManager.IsNoAD() && !HasCommit)
        {
            CommitPanel.SetActive(true);
        }
       
        TJSDKBase.Instance.AnalyzeEvent("dmzpj_click", null);
    }

    public void CommitCannel()
    {
        Debug.Log("评论功能隐藏");
        CommitPanel.SetActive(false);
    }

    /// <summary>
    /// Runs as a coroutine on this component, so it stops if the object is destroyed or deactivated
    /// during the 300 s wait. HasCommit is already saved by then, which lets Start grant the reward
    /// later.
    /// </summary>
    public IEnumerator GetReward()
    {
        
        yield return new WaitForSeconds(300f);

        Debug.Log("获得到奖励");
        GameManager.Gold += 100;
        TJSDKBase.Instance.ShowToast("恭喜您获得了评价奖励");
        HasGetReward = true;

    }
}
