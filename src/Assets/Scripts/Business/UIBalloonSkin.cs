/*
 * Shows one balloon skin in a selection strip. The skin's ID is its sibling index, which picks
 * both its sprite path and its PlayerPrefs ownership key. Any code that invokes the static Check
 * action refreshes the tint of every live skin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 挂在气球选择控制器 皮肤上。
/// </summary>
	public class UIBalloonSkin : MonoBehaviour, IPointerUpHandler {

		public static Action Check;

		public Image SkinImg;

		private int ID;

		void Awake () {
			Debug.Log("UIBalloonSkin--Awake");
			Check += CheckSkin;
			ID = transform.GetSiblingIndex();
			Debug.Log("ID:" + ID);
			SkinImg.sprite = SpriteManager.Load(string.Format("Balloon/{0}.png", ID));
			CheckSkin();
		}

		void OnDestroy () {
			Check -= CheckSkin;
		}
    	
    	// 离中心越远皮肤越小
    	void Update ()
    	{
    		// The scale is 1.3 raised to minus the absolute world x: x = 0 gives 1, and x = ±2
    		// gives about 0.59.
    		float scale = Mathf.Pow(1.3f, transform.position.x * (transform.position.x < 0 ? 1 : -1));
    		SkinImg.transform.localScale = Vector3.one * scale;
    	}

    	// 已拥有的皮肤正常显示，未拥有的变暗
    	private void CheckSkin ()
    	{
    		// Only the presence of the key matters, not its value. An unowned skin is drawn black
    		// at half alpha.
    		SkinImg.color = PlayerPrefs.HasKey("BalloonSkin" + ID) ? Color.white : new Color(0, 0, 0, 0.5f);
    	}

    	public void OnPointerUp (PointerEventData eventData)
    	{
    		Debug.Log("点击了" + ID);
    	}
    }
