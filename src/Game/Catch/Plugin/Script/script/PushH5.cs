/*
 * Keeps a static Instance set in Awake and a coroutine that shows the "wawaji" promo through the
 * TJMain ad SDK. The coroutine waits one second, then waits once more if TJCfg.adOpen is still
 * false. If ads are open and the promo is ready, it shows the promo, calls H5Mgr.Instance.SetUp
 * and logs the show style; a promo that is not ready only logs an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PushH5 : MonoBehaviour
{
    public static PushH5 Instance;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
    }

    public void PushH5Show()
    {
    }

    IEnumerator DelayPushH5Show()
    {
        yield return new WaitForSeconds(1);
        // The second wait gives TJCfg.adOpen one more second to turn true before it is checked.
        if (!TJCfg.adOpen)
        {
            yield return new WaitForSeconds(1);
        }
        //Push窗口
        if (TJCfg.adOpen)
        {
            if (BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.isPromoReady("wawaji") == true)
            {
                Debug.Log("Promo 准备好");
                BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.ShowPromoEvent("wawaji");
                H5Mgr.Instance.SetUp();

                if (BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.GetPromoData("wawaji").showStyle == BelviNia.TJAndroid.TJMiniAd.SHOWSTYLE.floating)
                {
                    Debug.Log("wawaji floating");
                }
                else if (BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.GetPromoData("wawaji").showStyle == BelviNia.TJAndroid.TJMiniAd.SHOWSTYLE.icon)
                {
                    Debug.Log("wawaji icon");
                }
            }
            else
            {
                Debug.LogError("Promo 没有准备好");
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
