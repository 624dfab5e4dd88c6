/*
 * Shows a strip of level markers, with the selected level at 1.6x scale in white and the others in
 * grey, and slides the strip to line up the selected marker. Awake builds the starting state
 * without animation. Each OnEnable calls NextLevel, which greys the previously highlighted marker
 * and tweens to the current one when the selection has changed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelActiveUI : MonoBehaviour
{
	public Image[] levelImgs;

	public Text[] levelTxts;

	public RectTransform rectTrans;

	/// <summary>
	/// A value of -1 means nothing is highlighted yet; Awake leaves it at -1, so the first OnEnable
	/// runs the highlight tween again for the same index.
	/// </summary>
	public int lastlevel = -1;

	private void Awake()
	{
		GameManager.CurrentSelectLevelIndex = GameManager.GetCurrentSelectLevelIndexPrefs();
		this.rectTrans = GetComponent<RectTransform>();
		// Replaces the array with the Text found under each image, so levelImgs and levelTxts
		// always have the same length.
		this.levelTxts = new Text[this.levelImgs.Length];
		for (int i = 0; i < this.levelImgs.Length; i++)
		{
			this.levelTxts[i] = this.levelImgs[i].GetComponentInChildren<Text>();
			this.levelTxts[i].text = (i + 1).ToString();
			if (i == GameManager.CurrentSelectLevelIndex)
			{
				this.levelImgs[i].transform.localScale = Vector3.one * 1.6f;
				this.levelImgs[i].color = Color.white;
				this.levelTxts[i].color = Color.white;
			}
			else
			{
				this.levelImgs[i].transform.localScale = Vector3.one;
				this.levelImgs[i].color = new Color32(186, 186, 186, 255);
				this.levelTxts[i].color = new Color32(186, 186, 186, 255);
			}
		}
		// Markers sit 0.6 apart; for index 2, x = -0.22 - 1.2 = -1.42.
		float x = -0.22f - 0.6f * GameManager.CurrentSelectLevelIndex;
		this.rectTrans.anchoredPosition = new Vector2(x, this.rectTrans.anchoredPosition.y);
	}

	private void OnEnable()
	{
		this.NextLevel();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void NextLevel()
	{
		int currentSelectLevelIndex = GameManager.CurrentSelectLevelIndex;
		Debug.Log(currentSelectLevelIndex + "解锁关卡" + this.lastlevel);
		// An unchanged or negative index returns early, with no tween and no colour change.
		if (this.lastlevel != currentSelectLevelIndex && currentSelectLevelIndex >= 0)
		{
			if (this.lastlevel >= 0)
			{
				this.levelImgs[this.lastlevel].transform.localScale = Vector3.one;
				this.levelImgs[this.lastlevel].color = new Color32(186, 186, 186, 255);
				this.levelTxts[this.lastlevel].color = new Color32(186, 186, 186, 255);
			}
			this.lastlevel = currentSelectLevelIndex;
		}
		else
		{
			return;
		}
		float endValue = -0.22f - 0.6f * currentSelectLevelIndex;
		this.rectTrans.DOAnchorPosX(endValue, 0.3f);
		this.levelImgs[currentSelectLevelIndex].transform.DOScale(1.6f, 0.3f);
		this.levelImgs[currentSelectLevelIndex].color = Color.white;
		this.levelTxts[currentSelectLevelIndex].color = Color.white;
	}
}
