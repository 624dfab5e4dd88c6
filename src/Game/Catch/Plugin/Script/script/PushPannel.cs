/*
 * Shows and hides the TJMain SDK's insert ad on two Images, with a static Instance set in Awake.
 * PushInertClick waits, then shows the SDK's insert sprite and records the show only if ads are
 * open, IsNoAD() is false and the insert is ready. PushInertClose does not stop that coroutine.
 * After 0.1 s, or 2.1 s if the image was hidden, it hides both images and refreshes insert data
 * whether or not ads are open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PushPannel : MonoBehaviour
{
    public static PushPannel Instance;
    public Image Insert_image;	//疯狂加载
	public Image Insert_close;
	
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }


    /// <summary>
    /// 疯狂加载点击
    /// </summary>
    public void PushInertClick()
    {
        StartCoroutine("PushMiniInsertAdShow");
    }


    IEnumerator PushMiniInsertAdShow()
    {
        yield return new WaitForSeconds(1f);
        if (!BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.isInsertReady())
        {
            yield return new WaitForSeconds(2f);
        }
        // The waits add up: 1 s, plus 2 s if the insert is not ready, plus 1 s if ads are not yet
        // open, so up to 4 s before the final check.
        if (!TJCfg.adOpen)
        {
            yield return new WaitForSeconds(1f);
        }
        if (TJCfg.adOpen && !GameManager.IsNoAD() && BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.isInsertReady())
        {
            Insert_image.enabled = true;
			Insert_close.enabled = true;
            Insert_image.sprite = BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.GetInsertData().iconSprite;
            BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.ShowInsertEvent();
        }
    }

    public void PushInertClickUrl()
    {
        BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.OpenInsertUrl();
    }
    public void PushInertClose()
    {
        StartCoroutine("PushInertDelayClose");
    }	
    IEnumerator PushInertDelayClose()
	{	
		yield return new WaitForSeconds(0.1f);
		if(Insert_image.enabled == false)
		{
			yield return new WaitForSeconds(2f);
		}
		Insert_image.enabled = false;
		Insert_close.enabled = false;
		BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.FreshAdData(BelviNia.TJAndroid.TJMiniAd.ADTYPE.insert);
		BelviNia.TJAndroid.TJMiniAd.TJMain.Instance.FreshInsert();
		Insert_image.enabled = false;
		Insert_close.enabled = false;
	}
}
