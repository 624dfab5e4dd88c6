/*
 * Shows and hides the TJMain SDK's icon ad on two Images, with a static Instance set in Awake.
 * PushClick waits one second, plus two if the icon is not ready. If ads are open, IsNoAD() is
 * false and the icon is ready, it enables both images with the SDK sprite, records the show and
 * logs Ad_Push and ad_Push. PushIconClose stops that wait and, 0.1 s later (2.1 s if the icon was
 * hidden), hides both images and refreshes icon data, only while TJCfg.adOpen is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PushIconPanel : MonoBehaviour
{
    public Image icon_image;
	public Image icon_close;

    public static PushIconPanel Instance;
    void Awake()
    {
        Instance = this;
		if(!GameManager.IsNoAD())
		{
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }


    /// <summary>
    /// icon点击
    /// </summary>
	public void PushClick()
    {
        // Started by name so that PushIconClose can stop it with StopCoroutine using the same
        // name.
        StartCoroutine("PushMiniIconAdShow");
    }


	IEnumerator PushMiniIconAdShow()
    {
        yield return new WaitForSeconds(1f);
        if (!BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.isIconReady())
        {
            yield return new WaitForSeconds(2f);
        }

        if (TJCfg.adOpen && !GameManager.IsNoAD() && BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.isIconReady())
        {
            icon_image.enabled = true;
			icon_close.enabled = true;

            icon_image.sprite = BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.GetIconData().iconSprite;
            BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.ShowIconEvent();
            TJSDKBase.Instance.AnalyzeEvent("Ad_Push");
            TJSDKBase.Instance.AnalyzeEvent("ad_Push");
        }

    }
    public void PushIconClickUrl()
    {
       	BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.OpenIconUrl();
    }
    public void PushIconClose()
    {
		StopCoroutine("PushMiniIconAdShow");
        StartCoroutine("PushIconDelayClose");
    }
    IEnumerator PushIconDelayClose()
	{	
		yield return new WaitForSeconds(0.1f);
		if(icon_image.enabled == false)
		{
			yield return new WaitForSeconds(2f);
		}
		if(TJCfg.adOpen)
		{
			icon_image.enabled = false;
			icon_close.enabled = false;
			BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.FreshAdData(BelviNia.TJAndroid.TJMiniAd.ADTYPE.icon);
			BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.FreshIcon();
			icon_image.enabled = false;
			icon_close.enabled = false;
		}
	}
}
