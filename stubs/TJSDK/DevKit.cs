// Stand-in for the TJ SDK's core (TJ.DevKit): the SDK object, KBI, callbacks, channel, products.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TJ.DevKit
{
    public static class TJDK
    {
        private static GameObject go;

        public static GameObject GO
        {
            get
            {
                if (go == null)
                {
                    go = new GameObject("TJDK");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                }
                return go;
            }
        }

        public static T[] GetComponentsWithInit<T>()
        {
            return GO.GetComponents<T>();
        }
    }

    public class KBI<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T found;

        public static T instance
        {
            get
            {
                if (found == null)
                {
                    found = TJDK.GO.GetComponent<T>();
                    if (found == null && !typeof(T).IsAbstract)
                    {
                        found = TJDK.GO.AddComponent<T>();
                    }
                }
                return found;
            }
        }
    }

    public enum EventType
    {
        发放奖励,
        不发奖励,
        没有广告,
        关闭,
        曝光
    }

    public class CallbackInfo
    {
        private Dictionary<EventType, List<Action>> actions = new Dictionary<EventType, List<Action>>();

        public void Add(EventType type, Action action)
        {
            List<Action> list;
            if (!actions.TryGetValue(type, out list))
            {
                list = new List<Action>();
                actions[type] = list;
            }
            list.Add(action);
        }

        public void Set(EventType type, Action action)
        {
            actions[type] = new List<Action> { action };
        }

        public void Run(EventType type)
        {
            List<Action> list;
            if (!actions.TryGetValue(type, out list))
            {
                return;
            }
            foreach (Action action in list.ToArray())
            {
                try
                {
                    if (action != null)
                    {
                        action();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public CallbackInfo Clone()
        {
            CallbackInfo copy = new CallbackInfo();
            foreach (KeyValuePair<EventType, List<Action>> pair in actions)
            {
                copy.actions[pair.Key] = new List<Action>(pair.Value);
            }
            return copy;
        }
    }

    // a type, not a namespace: ZenleLor names it as APP.Manager with only `using TJ.DevKit`
    public static class APP
    {
        public class Manager : KBI<Manager>
        {
            public string channel = Environment.GetEnvironmentVariable("TJ_CHANNEL") ?? "";
        }
    }
}

namespace TJ.DevKit.Game.IAP
{
    public class Data
    {
        public string id;
        public string name;
    }
}

namespace TJ.DM
{
    using TJ.DevKit.Game.IAP;

    public static class Product
    {
        public static Data _60金币 { get { return new Data { id = "coin60", name = "60金币" }; } }
        public static Data _90金币 { get { return new Data { id = "coin90", name = "90金币" }; } }
        public static Data _210金币 { get { return new Data { id = "coin210", name = "210金币" }; } }
        public static Data _360金币 { get { return new Data { id = "coin360", name = "360金币" }; } }
        public static Data _移除广告 { get { return new Data { id = "removead", name = "移除广告" }; } }
    }
}
