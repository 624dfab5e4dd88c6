/*
 * Forwards purchase, query and consume requests to the first TJIap.Api component that TJDK
 * provides; when there is none, the call does nothing more. Purchase also attaches a 发放奖励 handler.
 * When the provider reports the reward, that handler increments a purchase counter kept in
 * PlayerPrefs and sends an analytics event through TJGsa.
 */
using System;
using TJ.DevKit;
using TJ.DevKit.Game.IAP;
using UnityEngine;
using EventType = TJ.DevKit.EventType;

/// <summary>
/// 内购
/// </summary>
public static class TJIap {
    public class Param {
        /// <summary>
        /// 回调
        /// </summary>
        public CallbackInfo cbi = new CallbackInfo();
        /// <summary>
        /// 购买参数
        /// </summary>
        public Data product = new Data();
        /// <summary>
        /// 返回结果
        /// </summary>
        public TJIap.Order order = new TJIap.Order();
    }
    public class Order {
        /// <summary>
        /// 订单id，购买成功后会有此id
        /// </summary>
        public string id;
        /// <summary>
        /// 购买日期时间
        /// </summary>
        public DateTime date;
    }

    public class Api : KBI<TJIap.Api> {
        public virtual void Purchase(TJIap.Param param) {
        }
        public virtual void Consume(TJIap.Param param) {
        }
        public virtual void QueryAll(TJIap.Param param) {
        }
   }

    /// <summary>
    /// Reads 0 when never written. It counts purchases whose reward callback fired, not purchase
    /// attempts.
    /// </summary>
    private static int PurchaseCount {
		get {
			return PlayerPrefs.GetInt("TJIap.PurchaseCount");
		}
		set {
			PlayerPrefs.SetInt("TJIap.PurchaseCount", value);
		}
	}

    /// <summary>
    /// 启动支付
    /// </summary>
    /// <param name="param">购买参数</param>
    public static void Purchase(TJIap.Param param) {
        Action purchase = null;
        purchase += () => {
            {
                TJGsa.Param t = new TJGsa.Param();
                // 统计ID，用于分组，不同id统计不会混淆
                t.id = "TJIap.Purchase";
                // 对象属性
                t.dic["PurchaseCount"] = "" + (PurchaseCount += 1);
                // Times are rounded up from seconds since startup: 125.2 gives 126 seconds and 3
                // minutes. The count above is incremented before it is formatted, so the first
                // purchase reports 1.
                t.dic["PurchaseTime.Seconds"] = "" + (Mathf.CeilToInt(Time.realtimeSinceStartup));
                t.dic["PurchaseTime.Minutes"] = "" + (Mathf.CeilToInt(Time.realtimeSinceStartup / 60));
                TJGsa.Event(t);
            }
        };
        param.cbi.Add(EventType.发放奖励, purchase);
        TJIap.Api[] apis = TJDK.GetComponentsWithInit<TJIap.Api>();
        if(apis.Length > 0) {
            // Only the first provider handles the purchase, and any others are ignored.
            apis[0].Purchase(param);
        }
    }
    /// <summary>
    /// 查询已购买信息
    /// </summary>
    public static void QueryAll(TJIap.Param param) {
        TJIap.Api[] apis = TJDK.GetComponentsWithInit<TJIap.Api>();
        if(apis.Length > 0) {
            apis[0].QueryAll(param);
        }
    }
    /// <summary>
    /// 消耗已购买的商品
    /// </summary>
    public static void Consume(TJIap.Param param) {
        TJIap.Api[] apis = TJDK.GetComponentsWithInit<TJIap.Api>();
        if(apis.Length > 0) {
            apis[0].Consume(param);
        }
    }
}
