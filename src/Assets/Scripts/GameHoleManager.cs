/*
 * Runs the hole game's enlarged-hole power-up and its in-level HUD. A paid button or a prop call
 * widens the circle's collider and plays a side animation, Update counts the power-up time down,
 * and a blinking fade warning then restores the normal circle. Awake sets the static instance so
 * stage objects can call in, and the static coin, star and stage counters gather level results
 * that the finish panel later reads. Awake must run before any other method, because it caches the
 * child components and builds the reusable warning tween that the other methods restart or pause.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameHoleManager : MonoBehaviour
{
	public Transform sideAnimTrans;

	public CanvasGroup canvasGroupSide;

	public Button superBtn;

	private Image superTimeImg;

	public Text scoreText;

	public Animation circleAnim;

	private CircleCollider2D circleCollider;

	private Image sideImg;

	public Color sideColor;

	/// <summary>
	/// superTimeMax is the full power-up length in seconds; superTime counts down from it while
	/// isSuperTime is set and is reset to the max on every start and close.
	/// </summary>
	public float superTimeMax = 4f;

	public float superTime = 4f;

	/// <summary>
	/// Seconds the button's fill image takes to drain; the button stays non-interactable for that
	/// whole time.
	/// </summary>
	public float superHoleCD = 10f;

	public bool isSuperTime;

	/// <summary>
	/// isSuperHole stays true through both the countdown and the warning blink, and is cleared only
	/// when the warning completes or the object is disabled; isSuperTime covers the countdown
	/// alone.
	/// </summary>
	public bool isSuperHole;

	/// <summary>
	/// HoleStageManager.Start increments continueStageNum for each stage, and the stage whose count
	/// equals TargetStageNum gets a prop.
	/// </summary>
	public static int continueStageNum = 0;

	public static int TargetStageNum;

	public Tweener sideWarningAnim;

	public static int getCoins = 0;

	public static int getStars = 0;

	public CanvasGroup clearScreenCG;

	private Text clearScreenTxt;

	public CanvasGroup failPanel;

	public Image pauseImg;

	public static GameHoleManager instance = null;

	private void Awake()
	{
		instance = this;
		// Overwrites any inspector value with the CanvasGroup found on sideAnimTrans.
		this.canvasGroupSide = this.sideAnimTrans.GetComponent<CanvasGroup>();
		this.superTimeImg = this.superBtn.transform.Find("TimeImg").GetComponent<Image>();
		this.sideImg = this.circleAnim.transform.Find("Side").GetComponent<Image>();
		this.circleCollider = this.circleAnim.transform.GetComponent<CircleCollider2D>();
		this.clearScreenTxt = this.clearScreenCG.transform.GetComponent<Text>();
		// Read before any power-up changes the side colour, so the reset paths can restore it.
		this.sideColor = this.GetSideColor();
		// Fades from opaque to clear over 0.3 s and restarts 4 times, giving about 1.2 s of
		// blinking; only after the last loop does it return the circle to CircleAnim, radius 0.75
		// and the saved colour.
		this.sideWarningAnim = this.canvasGroupSide.DOFade(0f, 0.3f).SetLoops(4, LoopType.Restart).OnComplete(delegate()
		{
			this.isSuperHole = false;
			this.sideAnimTrans.gameObject.SetActive(false);
			this.circleAnim.Play("CircleAnim");
			this.circleCollider.radius = 0.75f;
			this.sideImg.color = this.sideColor;
		});
		// With auto-kill off the tween stays alive after it completes, so PlaySuperTimeWarning can
		// Restart it again and again.
		this.sideWarningAnim.SetAutoKill(false);
		this.sideWarningAnim.Pause();
		this.superBtn.onClick.AddListener(this.SuperBtnClick);
	}

	private void Update()
	{
		if (this.isSuperTime)
		{
			// Time.deltaTime is scaled, so HoleGamePause's timeScale of 0 freezes the countdown.
			this.superTime -= Time.deltaTime;
			if (this.superTime <= 0f)
			{
				this.CloseSuperHole();
			}
		}
	}

	public void PlaySuperHole()
	{
		this.canvasGroupSide.alpha = 1f;
		this.sideAnimTrans.gameObject.SetActive(true);
		this.circleAnim.CrossFade("AnimSide");
		// The radius of 1.6 against the normal 0.75 roughly doubles the catch area.
		this.circleCollider.radius = 1.6f;
		this.isSuperTime = true;
		this.isSuperHole = true;
	}

	public void CloseSuperHole()
	{
		this.isSuperTime = false;
		this.superTime = this.superTimeMax;
		// The hole stays enlarged until the warning's OnComplete runs.
		this.PlaySuperTimeWarning();
	}

	public void PlaySuperTimeWarning()
	{
		this.canvasGroupSide.alpha = 1f;
		this.sideWarningAnim.Restart(true);
	}

	public void SuperBtnClick()
	{
		Debug.Log("金币数量：" + GameManager.Gold);
		// Costs 10 gold; with 9 or fewer the method returns and nothing changes.
		if (GameManager.Gold >= 10)
		{
			GameManager.Gold -= 10;
		}
		else
		{
			return;
		}
		// Pausing a running warning keeps its OnComplete from shrinking the hole just after the
		// new power-up starts.
		if (this.sideWarningAnim.IsPlaying())
		{
			this.sideWarningAnim.Pause();
		}
		this.superTime = this.superTimeMax;
		this.PlaySuperHole();
		this.superBtn.interactable = false;
		this.superTimeImg.gameObject.SetActive(true);
		this.superTimeImg.fillAmount = 1f;
		// The 10 s cooldown runs separately from the 4 s power-up, so the button stays locked for
		// a while after the hole shrinks again.
		this.superTimeImg.DOFillAmount(0f, this.superHoleCD).SetEase(Ease.Linear).OnComplete(delegate()
		{
			this.superBtn.interactable = true;
			this.superTimeImg.gameObject.SetActive(false);
		});
		TJSDKBase.Instance.AnalyzeEvent("Use_Skill", null);
	}

	/// <summary>
	/// Same power-up as the button, but with no gold cost and no cooldown.
	/// </summary>
	public void PropSuper()
	{
		if (this.sideWarningAnim.IsPlaying())
		{
			this.sideWarningAnim.Pause();
		}
		this.superTime = this.superTimeMax;
		this.PlaySuperHole();
	}

	public Color GetSideColor()
	{
		return this.sideImg.color;
	}

	/// <summary>
	/// Disabling the object mid-power-up resets the hole at once, using the same steps as the
	/// warning's completion.
	/// </summary>
	private void OnDisable()
	{
		if (this.sideWarningAnim.IsPlaying())
		{
			this.sideWarningAnim.Pause();
		}
		this.isSuperHole = false;
		this.sideAnimTrans.gameObject.SetActive(false);
		this.circleAnim.Play("CircleAnim");
		this.circleCollider.radius = 0.75f;
		this.sideImg.color = this.sideColor;
	}

	/// <summary>
	/// The score text grows to 0.022 over 0.3 s and is followed by a 0.5 s hold. The fade inserted
	/// at 1 s runs from 1.0 to 1.5 s, so the shrink to 0.01, appended after it, runs from 1.5 to
	/// 1.8 s.
	/// </summary>
	public void LevelClearScore()
	{
		this.clearScreenCG.gameObject.SetActive(true);
		this.clearScreenCG.alpha = 1f;
		Sequence sequence = DOTween.Sequence();
		sequence.Append(this.scoreText.transform.DOScale(0.022f, 0.3f));
		sequence.AppendInterval(0.5f);
		sequence.Insert(1f, this.clearScreenCG.DOFade(0f, 0.5f));
		sequence.Append(this.scoreText.transform.DOScale(0.01f, 0.3f));
		sequence.OnComplete(delegate()
		{
			this.scoreText.transform.localScale = Vector3.one * 0.01f;
		});
	}

	public void HoleGamePause()
	{
		// A timeScale of 0 also halts scaled tweens and the superTime countdown.
		Time.timeScale = 0f;
		this.pauseImg.color = new Color32(217, 62, 77, 255);
	}

	public void HoleGameReStart()
	{
		this.pauseImg.color = Color.white;
		Time.timeScale = 1f;
		GameScene.instance.PauseRestartClick();
	}

	public void HoleGameHomeClick()
	{
		this.pauseImg.color = Color.white;
		Time.timeScale = 1f;
		GameScene.instance.PauseHomeBtnClick();
	}

	/// <summary>
	/// Resuming only restores time and the pause icon's colour, with no scene call.
	/// </summary>
	public void HoleContinueClick()
	{
		this.pauseImg.color = Color.white;
		Time.timeScale = 1f;
	}

	public void DisplayFailPanel()
	{
		this.failPanel.gameObject.SetActive(true);
		this.failPanel.alpha = 0f;
		this.failPanel.DOFade(1f, 0.5f);
	}

	/// <summary>
	/// Offers three times this level's coins: on Android through a rewarded ad whose callback
	/// grants the coins and hides the button, and on other non-iPhone platforms directly. The tween
	/// target is computed from Gold when the grant runs.
	/// </summary>
	public void RewardBtnClick(Button rewardBtn)
    {
        if (TJSDKBase.Instance.IsIncentReady())
        {
            Debug.Log("金币奖励x3广告准备完毕");
        }
        else
        {
            Debug.Log("金币奖励x3 无广告");
        }


        switch (Application.platform)
        {
            // On iPhone nothing is granted.
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                var param = new TJAds.Param();
                param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                      {
                          Debug.Log("安卓 金币奖励x3");
                          DOTween.To(() => GameManager.Gold, (x) => GameManager.Gold = x, GameManager.Gold + getCoins * 3, 0.5f);
                          rewardBtn.gameObject.SetActive(false);
                      });
                param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                     {
                         TJSDKBase.Instance.ShowToast("暂无广告，请稍后尝试");
                     });
                param.extraAd = false;
                TJAds.ShowReward(param);
                break;
            default:
                Debug.Log("编辑器 金币奖励x3");
                DOTween.To(() => GameManager.Gold, (x) => GameManager.Gold = x, GameManager.Gold + getCoins * 3, 0.5f);
                break;
        }
    }
}
