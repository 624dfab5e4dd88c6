/*
 * Fills in the end-of-level panel each time it is enabled, for a finished or a failed level as
 * panelType chooses. Both paths update and save the best score, add 4 bonus coins to
 * GameHoleManager.getCoins and tween Gold up by that tally. The finish path also shows stars and
 * the coin count and decides whether the reward-ad button appears. The fail path shows an
 * interstitial ad on every second failure.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HoleFinishPanel : MonoBehaviour
{
	public PanelType panelType = PanelType.finish;

	public Text bestScoreTxt;

	public Text currentLevelTxt;

	public Text rewardCoinTxt;

	public Image[] stars;

	public GameObject rewardBtnObj;

	/// <summary>
	/// A per-component counter that goes back to 0 once it reaches 2.
	/// </summary>
	private int failTimes;

	private void OnEnable()
	{
		if (this.panelType == PanelType.finish)
		{
			this.bestScoreTxt.text = "历史最高分  " + TitleScene.instance.bestScore;
			if (GameManager.Score > TitleScene.instance.bestScore)
			{
				TitleScene.instance.bestScore = GameManager.Score;
				PlayerPrefs.SetInt("BESTSCORE", TitleScene.instance.bestScore);
				PlayerPrefs.Save();
				TitleScene.instance.bestScoreTxt.text = "最高分:\n<size=50>" + TitleScene.instance.bestScore + "</size>";
				this.bestScoreTxt.text = "历史最高分  " + TitleScene.instance.bestScore;
			}
			this.currentLevelTxt.text = "关卡<color=#22B7B0>" + (GameManager.CurrentSelectLevelIndex + 1) + "</color>通过";
			// The bonus is added before the coins are displayed and paid, so the shown amount
			// includes it.
			GameHoleManager.getCoins += 4;
			Debug.Log("星星数：" + GameHoleManager.getStars + "金币数：" + GameHoleManager.getCoins);
			// Lights the first getStars images; with getStars at 2 and three images, images 0 and
			// 1 are enabled and image 2 is hidden.
			for (int i = 0; i < this.stars.Length; i++)
			{
				if (i + 1 <= GameHoleManager.getStars)
				{
					this.stars[i].enabled = true;
				}
				else
				{
					this.stars[i].enabled = false;
				}
			}
			this.rewardCoinTxt.text = GameHoleManager.getCoins.ToString();
			DOTween.To(() => GameManager.Gold, delegate(int x)
			{
				GameManager.Gold = x;
			}, GameManager.Gold + GameHoleManager.getCoins, 0.5f);
			Debug.Log("广告屏蔽：" + TJCfg.adOpen);
			if (TJCfg.adOpen)
			{
				this.rewardBtnObj.SetActive(true);
			}
			else
			{
				// With adOpen false, the button still appears for the listed channel names; the
				// return skips the hide below.
				switch (ZenleLor.channel)
				{
					case "jinli":
					case "baidu":
					case "oppo":
					case "lenovo":
					case "xiaomi":
					case "4399":
					case "meizu":
					case "uc":
					case "qihoo":
						this.rewardBtnObj.SetActive(true);
						return;
				}
				this.rewardBtnObj.SetActive(false);
			}
		}
		else
		{
			this.bestScoreTxt.text = "历史最高分  " + TitleScene.instance.bestScore;
			if (GameManager.Score > TitleScene.instance.bestScore)
			{
				TitleScene.instance.bestScore = GameManager.Score;
				PlayerPrefs.SetInt("BESTSCORE", TitleScene.instance.bestScore);
				PlayerPrefs.Save();
				TitleScene.instance.bestScoreTxt.text = "最高分:\n<size=50>" + TitleScene.instance.bestScore + "</size>";
				this.bestScoreTxt.text = "历史最高分  " + TitleScene.instance.bestScore;
			}
			GameHoleManager.getCoins += 4;
			Debug.Log("星星数：" + GameHoleManager.getStars + "金币数：" + GameHoleManager.getCoins);
			DOTween.To(() => GameManager.Gold, delegate(int x)
			{
				GameManager.Gold = x;
			}, GameManager.Gold + GameHoleManager.getCoins, 0.5f);
			// The first failure shows no ad; the second resets the counter and shows one unless
			// IsNoAD is true.
			this.failTimes++;
			if (this.failTimes >= 2)
			{
				this.failTimes = 0;
				if (!GameManager.IsNoAD())
				{
					TJAds.ShowNormal(new TJAds.Param());
				}
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public enum PanelType
	{
		finish,
		fail
	}
}
