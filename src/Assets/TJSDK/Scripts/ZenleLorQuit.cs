/*
 * Exposes the channel held by the APP.Manager instance, and quits the game through an IQuit
 * component on TJDK.GO if there is one, otherwise through TJTools.Instance.QuitGame.
 */
using UnityEngine;
using TJ.DevKit;
using BelviNia.TJAndroid.Tools;


public static class ZenleLor {
    public interface IQuit {
        void Quit();
    }
    public static string channel {
        get {
            return KBI<APP.Manager>.instance.channel;
        }
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    public static void Quit() {
        var q = TJDK.GO.GetComponent<IQuit>();
        if(q != null) {
            q.Quit();
        } else {
            TJTools.Instance.QuitGame();
        }
    }
}
