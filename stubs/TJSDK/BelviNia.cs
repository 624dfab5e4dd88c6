// Stand-in for the TJ SDK's promotions (TJMiniAd, H5Mgr, WXMiniDemo), tools (TJTools) and store rating (RateApp).
using System.Collections.Generic;
using UnityEngine;

namespace BelviNia.TJAndroid.TJMiniAd
{
    public enum SHOWSTYLE
    {
        floating,
        icon
    }

    public enum ADTYPE
    {
        icon,
        insert,
        promo
    }

    public class MiniAdData
    {
        public Sprite iconSprite;
        public string url;
        public SHOWSTYLE showStyle;
    }

    // promotions are ready only on a phone; each load gets a new version in its url
    public class TJMain
    {
        private static TJMain instance;
        private Dictionary<string, MiniAdData> datas = new Dictionary<string, MiniAdData>();
        private int loads;

        public static TJMain Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TJMain();
                }
                return instance;
            }
        }

        private static bool OnPhone
        {
            get
            {
                return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            }
        }

        private MiniAdData Load(string key, SHOWSTYLE style)
        {
            MiniAdData data;
            if (!datas.TryGetValue(key, out data))
            {
                loads++;
                data = new MiniAdData { iconSprite = new Sprite(), url = "http://promo.tj/" + key + "/" + loads, showStyle = style };
                datas[key] = data;
            }
            return data;
        }

        public bool isIconReady()
        {
            return OnPhone;
        }

        public bool isInsertReady()
        {
            return OnPhone;
        }

        public bool isPromoReady(string name)
        {
            return OnPhone;
        }

        public MiniAdData GetIconData()
        {
            return Load("icon", SHOWSTYLE.icon);
        }

        public MiniAdData GetInsertData()
        {
            return Load("insert", SHOWSTYLE.floating);
        }

        public MiniAdData GetPromoData(string name)
        {
            return Load("promo/" + name, SHOWSTYLE.floating);
        }

        public void ShowIconEvent()
        {
            Debug.Log("[miniad] 展示 " + GetIconData().url);
        }

        public void ShowInsertEvent()
        {
            Debug.Log("[miniad] 展示 " + GetInsertData().url);
        }

        public void ShowPromoEvent(string name)
        {
            Debug.Log("[miniad] 展示 " + GetPromoData(name).url);
        }

        public void OpenIconUrl()
        {
            Debug.Log("[open] " + GetIconData().url);
        }

        public void OpenInsertUrl()
        {
            Debug.Log("[open] " + GetInsertData().url);
        }

        public void FreshAdData(ADTYPE type)
        {
            foreach (string key in new List<string>(datas.Keys))
            {
                if (key == type.ToString() || key.StartsWith(type + "/"))
                {
                    datas.Remove(key);
                }
            }
        }

        public void FreshIcon()
        {
            FreshAdData(ADTYPE.icon);
        }

        public void FreshInsert()
        {
            FreshAdData(ADTYPE.insert);
        }
    }
}

namespace BelviNia.TJAndroid.Tools
{
    public class TJTools
    {
        private static TJTools instance;

        public static TJTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TJTools();
                }
                return instance;
            }
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}

namespace BelviNia.Rate
{
    public class RateApp
    {
        public enum Channel
        {
            taptap, haoyou, baidu, oppo, vivo, lenovo, xiaomi, qihoo, m4399, meizu, huawei, jiuyou, yyb
        }
    }
}

public class H5Mgr
{
    private static H5Mgr instance;

    public static H5Mgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new H5Mgr();
            }
            return instance;
        }
    }

    public void SetUp()
    {
        Debug.Log("[h5] SetUp");
    }
}

public class WXMiniDemo
{
    private static WXMiniDemo instance;
    public bool iconShown;

    public static WXMiniDemo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WXMiniDemo();
            }
            return instance;
        }
    }

    public void ShowIcon()
    {
        iconShown = true;
        Debug.Log("[wx] icon shown");
    }

    public void HideIcon()
    {
        iconShown = false;
        Debug.Log("[wx] icon hidden");
    }
}
