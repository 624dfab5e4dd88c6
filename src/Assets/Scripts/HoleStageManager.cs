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
		this.bgTrans = base.transform.Find("BG").transform;
		this.stage = base.GetComponent<Stage>();
	}

	private void Start()
	{
		GameHoleManager.continueStageNum++;
		if (GameHoleManager.continueStageNum == GameHoleManager.TargetStageNum && this.whiteMeshs.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, this.whiteMeshs.Count);
			UnityEngine.Debug.Log("道具：" + index);
			if (this.whiteMeshs[index] != null)
			{
				this.whiteMeshs[index].SetProp();
			}
		}
	}

	private void Update()
	{
		if (base.transform.name != "Stage0(Clone)" && !this.isDestroy && this.bgTrans.transform.localPosition.y < -this.stage.Height - 10f)
		{
			this.isDestroy = true;
			if (this.IsClear())
			{
				UnityEngine.Debug.Log("全部清除");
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
		Transform transform = base.transform.Find("EnemyGroup");
		Enemy[] componentsInChildren = transform.GetComponentsInChildren<Enemy>();
		UnityEngine.Debug.Log("敌人数量：" + componentsInChildren.Length);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].Style != GameCtrl.EnemyStyle.Obstacle)
			{
				WhiteMesh whiteMesh = componentsInChildren[i].gameObject.AddComponent<WhiteMesh>();
				this.whiteMeshs.Add(whiteMesh);
			}
		}
	}

	public bool IsClear()
	{
		int num = 0;
		if (this.whiteMeshs.Count > 0)
		{
			UnityEngine.Debug.Log("总数：" + this.whiteMeshs.Count);
			num = this.whiteMeshs.Count;
			UnityEngine.Debug.Log("剩余数量：" + num);
		}
		return num == 0;
	}
}
