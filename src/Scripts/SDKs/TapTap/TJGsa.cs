/*
 * Sends analytics calls to every TJGsa.Api component that TJDK provides. Each static method
 * fetches the providers again and calls the matching virtual method on each one inside its own
 * try/catch, so a provider that throws is logged and the others still get the event; with no
 * providers, nothing happens. Api's methods are empty by default, so a provider reports only the
 * kinds it overrides. Param carries an id that groups the event, plus optional amounts and
 * free-form string pairs.
 */
using System;
using System.Collections.Generic;
using TJ.DevKit;
using UnityEngine;

/// <summary>
/// 关键事件的统计，数据体需要携带id参数
/// id用于标识作为何种流程统计
/// </summary>
public static class TJGsa {
    public class Param
    {
        public string id;
        //现金量
        public float cash;
        //金币量
        public float coin;
        //数量，保证为整数
        public int amount;  
        public float price;

        //可变参数列表
        public Dictionary<string, string> dic = new Dictionary<string, string>();
    }

    public class Api : KBI<TJGsa.Api>
    {
        public virtual void Event(TJGsa.Param param)
        {

        }
        public virtual void EventBegin(TJGsa.Param param)
        {

        }
        public virtual void EventEnd(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 关卡开始统计
        /// </summary>
        public virtual void LevelStart(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 关卡结束统计
        /// </summary>
        public virtual void LevelFinish(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 关卡挑战失败统计
        /// </summary>
        public virtual void LevelFail(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 统计充值付费点
        /// </summary>
        public virtual void Pay(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 统计购买
        /// </summary>
        public virtual void Buy(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 统计使用道具
        /// </summary>
        public virtual void Use(TJGsa.Param param)
        {

        }

        /// <summary>
        /// 统计奖励获得与来源
        /// </summary>
        public virtual void Bonus(TJGsa.Param param)
        {

        }
    }


    /// <summary>
    /// Shorthand for an event with only an id: cash, coin, amount and price stay 0, and dic stays
    /// empty.
    /// </summary>
    public static void Event(string id)
    {
        Event(new Param() { id = id });
    }

    /// <summary>
    /// 事件统计
    /// </summary>
    public static void Event(TJGsa.Param param)
    {
        // The provider list is fetched on every call rather than cached here.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            // A separate try for each provider keeps one failing provider from blocking delivery
            // to the others, and the exception is logged with its stack trace.
            try
            {
                api.Event(param);
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 开始时间的统计，需要搭配结束方法使用
    /// </summary>
    public static void EventBegin(TJGsa.Param param)
    {
        // This only forwards the call; matching a begin to its end is left to each provider.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.EventBegin(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 结束时间的统计，需要搭配开始方法使用
    /// </summary>
    public static void EventEnd(TJGsa.Param param)
    {
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.EventEnd(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 关卡统计开始
    /// </summary>
    public static void LevelStart(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's LevelStart.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.LevelStart(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 关卡统计结束
    /// </summary>
    public static void LevelFinish(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's LevelFinish.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.LevelFinish(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 关卡统计失败
    /// </summary>
    public static void LevelFail(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's LevelFail.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.LevelFail(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 充值统计
    /// </summary>
    public static void Pay(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's Pay.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.Pay(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 购买统计
    /// </summary>
    public static void Buy(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's Buy.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.Buy(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 消费统计
    /// </summary>
    public static void Use(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's Use.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.Use(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// 奖励统计
    /// </summary>
    public static void Bonus(TJGsa.Param param)
    {
        // Same pattern as Event, forwarding to each provider's Bonus.
        TJGsa.Api[] apis = TJDK.GetComponentsWithInit<TJGsa.Api>();
        foreach (TJGsa.Api api in apis)
        {
            try
            {
                api.Bonus(param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
