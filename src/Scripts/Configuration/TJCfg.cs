/*
 * Static store for settings supplied from outside: ad weights per type, on/off states per module,
 * and a queue of actions held until configuration is ready. Readers get defaults when nothing was
 * set: 0.5 for an ad weight, and on for a module. WaitForData runs the queued actions once config
 * is true, or at once when no TJCfg.Api component exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TJ.DevKit;

/// <summary>
/// 配置、广告、模块开关配置、游戏外部内容配置
/// </summary>
public static class TJCfg {
   
    public static bool config = false;

    public static bool adOpen = false;

    //对应msg广告,key为广告类型，value为权重值
    private static Dictionary<string, float> adsRatios = new Dictionary<string, float>(); //三个广告游戏内展示权重

    //模块开关,key为模块类型，value为开关状态
    private static Dictionary<string, string> moduleStates = new Dictionary<string, string>(); //记录是否允许相应模块开启

    //等待返回队列，如果没有登陆则广告不展示。
    private static List<Action> waitForDataList = new List<Action>();

    /// <summary>
    /// 游戏自带广告
    /// </summary>
    public static float GetAdsRatio(string type)
    {
        if (adsRatios.ContainsKey(type)) {
            return adsRatios[type];
        }
        // 0.5 maps to a counter of 1 in TJAds.Ratio2Counter.
        return 0.5f;
    }

    /// <summary>
    /// 游戏自带广告
    /// </summary>
    public static void SetAdsRatio(string type, float ratio)
    {
        // Clamping keeps stored weights in 0..1, so Ratio2Counter sees the same range it would
        // clamp to anyway.
        adsRatios[type] = Mathf.Clamp01(ratio);
    }


    public static bool GetModuleState(ModuleType type)
    {
        return GetModuleState(type.ToString());
    }

    /// <summary>
    /// 模块开关设置
    /// </summary>
    public static bool GetModuleState(string type)
    {
        if (moduleStates.ContainsKey(type))
        {
            // Only the exact string "off" turns a module off. "OFF", an empty string or any other
            // text counts as on.
            return moduleStates[type] != "off";
        }
        return true;
    }

    public static void SetModuleState(string type, string state)
    {
        moduleStates[type] = state;
    }

    /// <summary>
    /// 等待配置文件完成
    /// </summary>
    public static void WaitForData(Action action)
    {
        // Passing null only tries a flush. The list is copied and cleared before anything runs, so
        // an action that queues another one does not disturb the loop, and an action that throws
        // is logged without stopping the rest. While config is false and a provider exists,
        // actions stay queued until a later call finds config true.
        lock (waitForDataList)
        {
            //添加一个传送过来的参数
            if (action != null)
            {
                waitForDataList.Add(action);
            }
            
            //获取实现TJCfg.Api的组件
            TJCfg.Api[] apis = TJDK.GetComponentsWithInit<TJCfg.Api>();

            //配置就绪或没有配置模块时，执行等待队列
            if (config || apis.Length < 1)
            {
                Action[] acts = waitForDataList.ToArray();
                waitForDataList.Clear();
                foreach (Action act in acts)
                {
                    try
                    {
                        act();
                    }catch(System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }          
        }
    }
    public class Api : KBI<TJCfg.Api>{

    }

    public enum ModuleType
    {
        hutui,
        wugan,
        lockscreen,
        gdt,
        yixin
    }
}
