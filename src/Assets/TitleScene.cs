/*
 * Runs the title and game-over menu. It sets the result title and score, keeps the best score, and
 * shows a rewarded-ad gold button with a daily count and a cooldown. Menu buttons route to scenes
 * and set GameCtrl.RiseSpeed, GameManager.HasPassLevel and CurrentGameMode for the chosen mode. An
 * active Objs[1] marks the after-game view, and OnDisable re-activates Objs[1] so every later
 * showing takes that path. Builds using the hole model add a score panel, a BESTSCORE PlayerPrefs
 * entry, and a ball animation that delays entering challenge mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TJ.DevKit;

public class TitleScene : SceneCtrl
{
	public Text GameTitle;
	public GameObject[] Objs;

	public Sprite[] BgmSprite;

	public GameObject ShopBtn;
	public GameObject ShareBtn;
	public GameObject TitleMenu;
	public GameObject TitleScrollRect;
	public static bool IsRecordBreaking;

	public GameObject freeGoldBtn;
	public static TitleScene instance = null;

	private void Awake ()
	{
		// Caches the ball's starting anchor, so OnEnable can move it back after
		// ChallengeModeBtnClick has animated it away.
		instance = this;
		if (GameCtrl.instance.gameMode == GameModel.hole) {
			this.ballAnimPos = this.ballAnimObj.anchoredPosition;
			if (PlayerPrefs.HasKey ("BESTSCORE")) {
				this.bestScore = PlayerPrefs.GetInt ("BESTSCORE");
			} else {
				this.bestScore = 0;
			}
			this.bestScoreTxt.text = "最高分:\n<size=50>" + this.bestScore.ToString () + "</size>";
		}
		ShareBtn.SetActive (false);
		ShopBtn.SetActive (false);
	}

	private void ShowGoldTip ()
	{
	}

	public Text titelScoreTxt;
	public Text bestScoreTxt;
	public RectTransform ballAnimObj;
	public SpriteRenderer ballSprite;
	Vector2 ballAnimPos;
	public int bestScore;

	public GameObject BtnObj;
	public GameObject PriceObj;
	public Text BtnText;
	private bool _own;
	private int _id;

	public void CheckBtn (int id)
	{
	}

	public void Select ()
	{
	}

	public GameObject WatchAdBtn;
	public Text WatchAdText;
	public Text LeftTimeText;

	public void WatchAdBtnClick ()
	{
		// Integer Random.Range gives 10..19 coins. The amount is drawn before the ad, so the gold
		// added and the toast use the same number.
		int addCoin = UnityEngine.Random.Range (10, 20);

		// The count is tested here and again inside the reward callback, so the grant uses the
		// count at the moment the reward fires.
		if (GameManager.WatchTitleAdCountEveryDay <= 5) {
			var param = new TJAds.Param ();
			param.cbi.Add (TJ.DevKit.EventType.发放奖励, () => {
				if (GameManager.WatchTitleAdCountEveryDay <= 5) {
					GameManager.Gold += addCoin;
					// Only the wheel model raises the daily count and starts the TimeManage
					// cooldown; other models add gold without counting the view.
					if (GameCtrl.instance.gameMode == GameModel.wheel) {
						GameManager.WatchTitleAdCountEveryDay++;
						TimeManage.SignTitleNow ();
						TimeManage.SetTitleMinuteTargetTime ();
						RefeshWatchAdShow ();
						if (GameManager.WatchTitleAdCountEveryDay >= 5) {
							WatchAdBtn.SetActive (false);
						} else {
							WatchAdBtnShow ();
						}
					}
					TJSDKBase.Instance.ShowToast ("恭喜您获得" + addCoin + "金币");
					TJSDKBase.Instance.AnalyzeEvent ("Free_Reward");
				}
			});
			// When no ad is available, only a toast is shown and no gold or count changes.
			param.cbi.Add (TJ.DevKit.EventType.没有广告, () => {
				TJSDKBase.Instance.ShowToast ("没有广告 无法获取金币");
			});
			TJAds.ShowReward (param);
		}
	}

	public void WatchAdBtnShow ()
	{
		WatchAdBtn.gameObject.SetActive (false);
	}

	public void RefeshWatchAdShow ()
	{
		// When TimeManage reports a new receive period, the daily count goes back to 0 before
		// visibility is decided.
		if (TimeManage.CheckTitleReceiveEnable ()) {
			GameManager.WatchTitleAdCountEveryDay = 0;
		}
		if (GameManager.WatchTitleAdCountEveryDay < 5) {
			WatchAdBtnShow ();
		} else {
			WatchAdBtn.gameObject.SetActive (false);
		}
		WatchAdText.text = string.Empty;
	}

	public void CheckEnableWatchAdBtn ()
	{
		// Runs every frame from Update. While a cooldown remains and fewer than 5 ads were
		// watched, the button is disabled and the remaining seconds are shown between two fixed
		// strings.
		if (TimeManage.TitleLeftTime () > 0 && GameManager.WatchTitleAdCountEveryDay < 5) {
			LeftTimeText.gameObject.SetActive (true);
			WatchAdBtn.GetComponent<Button> ().interactable = false;
			LeftTimeText.text = "还剩" + TimeManage.TitleLeftTime () + "秒";
		} else {
			WatchAdBtn.GetComponent<Button> ().interactable = true;
			LeftTimeText.gameObject.SetActive (false);
		}
	}

	private void Update ()
	{
		this.CheckEnableWatchAdBtn ();
	}

	private void OnEnable ()
	{
		// Crazy and level modes pick their title from HasPassLevel, while endless mode always
		// shows the game-over title.
		if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.CrzayMode) {
			if (!GameManager.HasPassLevel) {
				GameTitle.text = "游戏结束";
			} else {
				GameTitle.text = "下一关已经解锁";
			}
		}
		if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.LevelMode) {
			if (!GameManager.HasPassLevel) {
				GameTitle.text = "游戏结束";
			} else {
				GameTitle.text = "下一关已经解锁";
			}
		}
		if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.EndLessMode) {
			GameTitle.text = "游戏结束";
		}

		// Computed before ScoreRecord is raised below; otherwise a new record would already equal
		// the score and read as false.
		if (GameManager.Score > GameManager.ScoreRecord) {
			IsRecordBreaking = true;
		} else {
			IsRecordBreaking = false;
		}

		// The record is kept only in the after-game view.
		if (this.Objs [1].activeSelf) {
			if (GameManager.Score > GameManager.ScoreRecord) {
				GameManager.ScoreRecord = GameManager.Score;
			}
		}

		RefeshWatchAdShow ();

		// The after-game view shows the scroll list and the comment prompt, and plays an
		// interstitial unless GameManager.IsNoAD says ads are off.
		if (this.Objs [1].activeSelf) {
			Debug.Log ("游戏结束，显示插屏");
			TitleMenu.transform.localPosition = new Vector2 (0f, -0.66f);
			TitleScrollRect.gameObject.SetActive (true);

			Commit.instance.CommitShow ();
			if (!GameManager.IsNoAD ()) {
				TJAds.ShowNormal (new TJAds.Param ());
			}

			PushIconPanel.Instance.PushClick ();
			WXMiniDemo.Instance.ShowIcon ();
		}

		if (!this.Objs [1].activeSelf) {
			TitleMenu.transform.localPosition = new Vector2 (0f, -0.66f);
			this.WatchAdBtn.gameObject.SetActive (false);
			TitleScrollRect.gameObject.SetActive (false);
			PushIconPanel.Instance.PushClick ();
			WXMiniDemo.Instance.ShowIcon ();
		}

		// In the hole model a new best is written to PlayerPrefs and saved at once, and the ball
		// is reset to its cached anchor.
		if (GameCtrl.instance.gameMode == GameModel.hole) {
			this.titelScoreTxt.text = "得分:\n<size=50>" + GameManager.Score.ToString () + "</size>";
			if (GameManager.Score > this.bestScore) {
				this.bestScore = GameManager.Score;
				PlayerPrefs.SetInt ("BESTSCORE", this.bestScore);
				PlayerPrefs.Save ();
				this.bestScoreTxt.text = "最高分:\n<size=50>" + this.bestScore.ToString () + "</size>";
			}
			this.ballSprite.enabled = false;
			this.ballAnimObj.gameObject.SetActive (true);
			this.ballAnimObj.anchoredPosition = this.ballAnimPos;

			Debug.Log ("首页激励按钮 屏蔽：" + TJCfg.adOpen);
			// With TJCfg.adOpen false, the free-gold button still shows for the channel strings
			// listed below and is hidden for every other channel.
			if (TJCfg.adOpen) {
				this.freeGoldBtn.SetActive (true);
			} else {
				switch (ZenleLor.channel) {
				case "jinli":
				case "baidu":
				case "oppo":
				case "lenovo":
				case "xiaomi":
				case "4399":
				case "meizu":
				case "uc":
				case "qihoo":
					{
						this.freeGoldBtn.SetActive (true);
						break;
					}

				default:
					this.freeGoldBtn.SetActive (false);
					break;
				}
			}
		}

		Debug.Log ("----TitleScene--------OnEnable--------");
	}

	private void OnDisable ()
	{
		// The icons are closed only when leaving the plain title view.
		if (!this.Objs [1].activeSelf) {
			PushIconPanel.Instance.PushIconClose ();
			WXMiniDemo.Instance.HideIcon ();
		}
		// Resets the panels, so the next OnEnable runs the after-game path.
		Objs [0].SetActive (false);
		Objs [1].SetActive (true);
	}

	// 进入无尽模式
	public void ChangeToGame ()
	{
		// Does the same as EndLessModeBtnClick.
		GameCtrl.RiseSpeed = 2.2f;
		GameManager.HasPassLevel = false;
		GameManager.CurrentGameMode = GameManager.LevelModeEnum.EndLessMode;
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Game);
		TJSDKBase.Instance.AnalyzeEvent ("endless_pattern");
	}

	//进入商店
	public void OpenSkinShop ()
	{
		SceneManager.instance.OpenScene (SceneManager.SceneName.SkinShop);
		PushIconPanel.Instance.PushIconClose ();
		WXMiniDemo.Instance.HideIcon ();
	}

	public void OpenExplanation (){
		SceneManager.instance.OpenScene (SceneManager.SceneName.Explanation);
		PushIconPanel.Instance.PushIconClose ();
		WXMiniDemo.Instance.HideIcon ();
		TJSDKBase.Instance.AnalyzeEvent ("new_menu");
	}

	public void OpenGoldShop (){
		SceneManager.instance.OpenScene (SceneManager.SceneName.GoldShop);
		TJSDKBase.Instance.AnalyzeEvent ("shop_menu");
	}

	public void OpenGift ()
	{
		SceneManager.instance.OpenScene (SceneManager.SceneName.Gift);
		PushIconPanel.Instance.PushIconClose ();
		WXMiniDemo.Instance.HideIcon ();
		TJSDKBase.Instance.AnalyzeEvent ("gift_menu");
	}

	//声音开关
	public void BgmSwitch ()
	{
		// BgmSprite[0] is the on icon and [1] the off icon; the "BgmBtn" child is looked up by
		// name on every toggle.
		AudioManager.MusicSwitch = !AudioManager.MusicSwitch;
		if (AudioManager.MusicSwitch) {
			transform.Find ("BgmBtn").GetComponent<Image> ().sprite = BgmSprite [0];
		} else {
			transform.Find ("BgmBtn").GetComponent<Image> ().sprite = BgmSprite [1];
		}
		Debug.Log ("声音是否打开" + AudioManager.MusicSwitch);
	}

	public void ShareGame ()
	{
		Debug.Log ("开始分享");
		TJSDKBase.Instance.AnalyzeEvent ("link_menu");
	}

	public void EndLessModeBtnClick ()
	{
		GameCtrl.RiseSpeed = 2.2f;
		GameManager.HasPassLevel = false;
		GameManager.CurrentGameMode = GameManager.LevelModeEnum.EndLessMode;
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Game);
		TJSDKBase.Instance.AnalyzeEvent ("endless_pattern");
	}

	public void LevelModeBtnClick ()
	{
		// Level and crazy buttons only open a selection panel. The item click sets the game mode
		// later, and crazy mode runs at 4 instead of 2.2.
		GameCtrl.RiseSpeed = 2.2f;
		GameManager.HasPassLevel = false;
		SceneManager.instance.OpenScene (SceneManager.SceneName.SelectLevelPanel);
		TJSDKBase.Instance.AnalyzeEvent ("level_pattern");
	}

	public void CrazyModeBtnClick ()
	{
		GameCtrl.RiseSpeed = 4f;
		GameManager.HasPassLevel = false;
		SceneManager.instance.OpenScene (SceneManager.SceneName.SelectCrazyPanel);
		TJSDKBase.Instance.AnalyzeEvent ("crazy_pattern");
	}

	public void ChallengeModeBtnClick ()
	{
		GameCtrl.RiseSpeed = 2.2f;
		// Resets the hole counters and picks a target stage count from 1..3, because integer Range
		// excludes 4.
		if (GameCtrl.instance.gameMode == GameModel.hole) {
			GameHoleManager.continueStageNum = 0;
			GameHoleManager.TargetStageNum = UnityEngine.Random.Range (1, 4);
			GameHoleManager.getCoins = 0;
			GameHoleManager.getStars = 0;
			GameManager.CurrentSelectLevelIndex = GameManager.GetCurrentSelectLevelIndexPrefs ();
		}

		if (GameCtrl.instance.gameMode == GameModel.hole) {
			// In the hole model the mode setup waits for a 2-second ball tween to y -3.304. The
			// analytics below run at once, using the index already loaded above.
			this.ballAnimObj.DOAnchorPosY (-3.304f, 2f).OnComplete (() => {
				this.ballAnimObj.gameObject.SetActive (false);
				this.ballSprite.enabled = true;
				GameManager.HasPassLevel = false;
				GameManager.HasPlayParticle = false;
				GameManager.CurrentGameMode = GameManager.LevelModeEnum.ChallengeMode;
				GameManager.LevelProgress = 0;
				RiseProgressControler.mInstance.SetRiseProgressBeginPosition ();
				LevelsConfig.mInstance.ResetLevelIndex ();
				GameManager.CurrentSelectLevelIndex = GameManager.GetCurrentSelectLevelIndexPrefs ();
				SceneManager.instance.ChangeTo (SceneManager.SceneName.Game);
				GameManager.HasEnterStageBeginLocalPositionFlag = true;
				GameManager.FirstEnterChallengeLevelFlag = true;
			});
		} else {
			GameManager.HasPassLevel = false;
			GameManager.HasPlayParticle = false;
			GameManager.CurrentGameMode = GameManager.LevelModeEnum.ChallengeMode;
			GameManager.LevelProgress = 0;
			RiseProgressControler.mInstance.SetRiseProgressBeginPosition ();
			LevelsConfig.mInstance.ResetLevelIndex ();
			GameManager.CurrentSelectLevelIndex = GameManager.GetCurrentSelectLevelIndexPrefs ();
			SceneManager.instance.ChangeTo (SceneManager.SceneName.Game);
			GameManager.HasEnterStageBeginLocalPositionFlag = true;
			GameManager.FirstEnterChallengeLevelFlag = true;
		}
		TJSDKBase.Instance.AnalyzeEvent ("challenge_pattern");
		// Both models have CurrentSelectLevelIndex set before this point, so the challenge level
		// name, e.g. "ChallengeLevel2", matches the level entered.
		TJSDKBase.Instance.AnalyzeStartLevel ("ChallengeLevel" + GameManager.CurrentSelectLevelIndex);
		if (GameCtrl.instance.gameMode == GameModel.hole) {
			TJSDKBase.Instance.AnalyzeStartLevel ("Level" + GameManager.CurrentSelectLevelIndex);
			TJSDKBase.Instance.AnalyzeEvent ("Game_Star");
		}
	}
}
