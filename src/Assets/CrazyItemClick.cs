/*
 * Drives one button in the crazy-mode level grid. Start and every OnEnable repaint it from its
 * unlock flag. Clicking an unlocked item switches to crazy mode, resets the level index, stores
 * this item's index and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class CrazyItemClick : MonoBehaviour {
	public Text LevelItemNameText;
	public int LevelItemIndex;

	// Use this for initialization
	void Start () {
		RefeshLevelItemLockState();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable(){
		RefeshLevelItemLockState();
	}

	public void SetLevelItemName(int name){
		LevelItemNameText.text = name.ToString();
	}

	/// <summary>
	/// Only the exact string "1" counts as unlocked. Any other value, including null, shows
	/// SelectCrazyScene's lock sprite and hides child 0.
	/// </summary>
	public void RefeshLevelItemLockState(){
		if(GameManager.GetCrazyUnlockLevel(LevelItemIndex) == "1")
		{
			this.GetComponent<Image> ().sprite = SelectCrazyScene.Instance.UnLockImage;
			this.transform.GetChild(0).gameObject.SetActive(true);
		}else{
			this.GetComponent<Image> ().sprite = SelectCrazyScene.Instance.LockImage ;
			this.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	public void OnLevelItemClick(){
		if(GameManager.GetCrazyUnlockLevel(LevelItemIndex) == "1"){
			Debug.Log("已解锁关卡");
			GameManager.CurrentGameMode=GameManager.LevelModeEnum.CrzayMode;
			LevelsConfig.mInstance.ResetLevelIndex();
			GameManager.CurrentSelectLevelIndex=LevelItemIndex;
			SceneManager.instance.ChangeTo(SceneManager.SceneName.Game);
			Debug.Log("点击了"+LevelItemIndex+"关");
		}else{
			Debug.Log("没有解锁关卡");
		}
		// Sent on every click, locked or not; index 7 gives "crazy_level7".
		TJSDKBase.Instance.AnalyzeEvent("crazy_level" + LevelItemIndex);
	}
}
