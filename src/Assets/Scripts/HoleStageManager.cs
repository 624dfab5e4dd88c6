/*
 * Attached to each spawned stage. It counts the stage in the static continueStageNum and places a
 * prop on one random white mesh of the target stage. Once its background scrolls below its own
 * height, it checks once whether the stage was cleared and, if so, awards score, coins and a star.
 * AddWhiteMesh fills whiteMeshs from the editor context menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HoleStageManager : MonoBehaviour
{
	public Transform bgTrans;

	private Stage stage;

	private bool isDestroy;

	public List<WhiteMesh> whiteMeshs = new List<WhiteMesh>();

	private void Awake()
	{
		this.bgTrans = transform.Find("BG");
		this.stage = GetComponent<Stage>();
	}

	private void Start()
	{
		GameHoleManager.continueStageNum++;
		if (GameHoleManager.continueStageNum == GameHoleManager.TargetStageNum && this.whiteMeshs.Count > 0)
		{
			// The int overload of Range excludes the upper bound, so index is always a valid list
			// position.
			int index = UnityEngine.Random.Range(0, this.whiteMeshs.Count);
			Debug.Log("道具：" + index);
			if (this.whiteMeshs[index] != null)
			{
				this.whiteMeshs[index].SetProp();
			}
		}
	}

	private void Update()
	{
		// Skips Stage0(Clone), and isDestroy latches so the check runs once; with a Height of 20
		// it fires when y drops below -30.
		if (transform.name != "Stage0(Clone)" && !this.isDestroy && this.bgTrans.localPosition.y < -this.stage.Height - 10f)
		{
			this.isDestroy = true;
			if (this.IsClear())
			{
				Debug.Log("全部清除");
				GameCtrl.instance.score += 100f;
				GameHoleManager.getCoins += 2;
				GameHoleManager.getStars++;
				GameHoleManager.instance.LevelClearScore();
			}
		}
	}

	[ContextMenu("AddWhiteMesh")]
	public void AddWhiteMesh()
	{
		this.whiteMeshs.Clear();
		Transform enemyGroup = transform.Find("EnemyGroup");
		Enemy[] enemies = enemyGroup.GetComponentsInChildren<Enemy>();
		Debug.Log("敌人数量：" + enemies.Length);
		for (int i = 0; i < enemies.Length; i++)
		{
			// Obstacles get no WhiteMesh, so they never count toward clearing.
			if (enemies[i].Style != GameCtrl.EnemyStyle.Obstacle)
			{
				WhiteMesh whiteMesh = enemies[i].gameObject.AddComponent<WhiteMesh>();
				this.whiteMeshs.Add(whiteMesh);
			}
		}
	}

	/// <summary>
	/// Returns true only when whiteMeshs holds no entries, since leftCount is just the list's
	/// Count.
	/// </summary>
	public bool IsClear()
	{
		int leftCount = 0;
		if (this.whiteMeshs.Count > 0)
		{
			Debug.Log("总数：" + this.whiteMeshs.Count);
			leftCount = this.whiteMeshs.Count;
			Debug.Log("剩余数量：" + leftCount);
		}
		return leftCount == 0;
	}
}
