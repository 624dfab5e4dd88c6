/*
 * Scrolls one stage segment down the screen and chains the next segment when it runs out. Start
 * fits the background to the screen. If the game is already running, Start also numbers and tints
 * the stage; otherwise it waits on GameCtrl.GameStartEvent to show the enemies. Update moves BG by
 * GameCtrl.RiseSpeed each frame. Once BG passes -Height, the current stage asks LevelsConfig and
 * GameCtrl for the next segment, and the stage is destroyed further down. The Stage36 segment ends
 * the level in a narrow band near -19. OnEnable and OnDisable pair up the static event
 * subscriptions.
 */
using System;
using UnityEngine;


public class Stage : MonoBehaviour
{ 
    public float Height;
	public SpriteRenderer BG;
    public GameObject EnemyGroup;
	public TextMesh StageNum;
	public HoleStageManager holeStage;

	void Awake() {
		if (this.GetComponent<HoleStageManager> ()) {
			holeStage = this.GetComponent<HoleStageManager> ();
		}
	}

    void Start()  //显示关卡号，调整背景色
    {
		if (StageNum != null) {
			StageNum.transform.position = new Vector3 (StageNum.transform.position.x, StageNum.transform.position.y, 1);
		}
			
		// Widens BG only on screens wider than 3.6 units: URAnchor.x = 4.5 scales it by 4.5 / 3.6
		// = 1.25, while any smaller x leaves it at factor 1.
		DateSetting.SetLocalScaleX (BG.transform, BG.transform.localScale.x * Math.Max (1, SceneManager.instance.URAnchor.position.x / 3.6f));

        if (GameCtrl.Bo_GameStart)
        {
			// Arms a one-time gold reward that Update pays out once BG drops below -15.
			AddGold = true;
            GameCtrl.StageNum++;
			if (this.transform.name == "Stage36(Clone)" || this.transform.name == "Stage36") {
				this.StageNum.text = "恭喜过关";
			} else if (StageNum != null) {
				this.StageNum.text = GameCtrl.StageNum.ToString ();
			}
			if (StageNum != null) {
				this.StageNum.transform.SetParent (BG.transform);
			}

			// Integer Random.Range excludes its upper bound, so each colour channel falls in
			// 92..224 and the tint is always opaque.
			this.BG.color = new Color32((byte)UnityEngine.Random.Range(92, 225), (byte)UnityEngine.Random.Range(92, 225), (byte)UnityEngine.Random.Range(92, 225), 255);
        }
        else
        {
			// Before the game starts, BG is lowered by however far URAnchor.y exceeds 6.4: at 7.0
			// it moves down 0.6, and shorter screens get no shift.
			DateSetting.SetLocalPositionY(
				this.BG.transform,
				this.BG.transform.localPosition.y - Math.Max(0, SceneManager.instance.URAnchor.position.y - 6.4f));
           
            GameCtrl.GameStartEvent += GameStart; 
        } 
    }

    bool AddGold;
	private Vector3 StageBeginLocalPosition;
	private Vector3 StageEnterGameLocalPosition;

	/// <summary>
	/// Every enable of a stage other than Stage0 counts one more crossing in
	/// GameManager.CrossCount.
	/// </summary>
	void OnEnable(){
		if(this.transform.name == "Stage0(Clone)" || this.transform.name == "Stage0"){
		}else{
			GameManager.CrossCount++;
			Debug.Log("CrossCount:"+GameManager.CrossCount);
		}
		StageEnterGameLocalPosition = BG.transform.localPosition;
		// The stage's own local position is the reference for the 25-unit progress check in
		// Update.
		StageBeginLocalPosition = this.transform.localPosition;
		Debug.Log(this.transform.name+":" + this.transform.localPosition);
		// GameInitEvent destroys this stage through Recovery, so a new game starts with no
		// leftover segments.
		GameCtrl.GameInitEvent += Recovery;
	}

	void OnDisable(){
		GameCtrl.GameInitEvent -= Recovery;
		GameCtrl.GameStartEvent -= GameStart;
	}

    void Update()
    {
        if (!GameCtrl.Bo_GameStart)
        {
            return;
        }
			
		if(this.transform.name == "Stage0(Clone)" || this.transform.name == "Stage0"){
		}else{
			if (this == GameCtrl.CurrentStage){
				if(GameManager.CrossCount < 0){
					GameManager.CrossCount=0;
				}
				if(LevelsConfig.CurrentLevelIndex==1){
					// Only on level index 1 and only for the current stage: once BG is 25 units
					// from the recorded stage position, progress tracking begins. The global flag
					// keeps this to a single trigger.
					if (Mathf.Abs(this.BG.transform.localPosition.y-StageBeginLocalPosition.y) >=25 && !GameManager.HasEnterStageBeginLocalPositionFlag)
					{
						GameManager.HasEnterStageBeginLocalPositionFlag = true;
						RiseProgressControler.mInstance.SetRiseProgressBeginPosition();
						Debug.Log("开始统计进度");
					}
				}
			}
		}
		if (AddGold)
        {
			if (BG.transform.localPosition.y<-15)
			{
				Balloon.instance.AddGold();
				AddGold = false;
			}
        }

		// The step is frame-rate independent: at RiseSpeed 2.2 and 60 fps, BG moves about 0.037
		// units per frame.
		BG.transform.Translate (Vector3.down * GameCtrl.RiseSpeed * Time.deltaTime);

		// Only GameCtrl.CurrentStage requests the next segment. GetLevel results -1, -2 and -3 are
		// treated as end markers, and any other value is a stage ID passed to CreatStage.
		if (BG.transform.localPosition.y < -this.Height && this == GameCtrl.CurrentStage)
        {
			if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.EndLessMode)
			{
				GameCtrl.instance.CreatStage(GameCtrl.instance.GetRandomStageID());
			}
			if(GameManager.CurrentGameMode==GameManager.LevelModeEnum.ChallengeMode )
			{
				//挑战模式
				if(GameCtrl.instance.GetRiseSpeed()<=0)
				{
					return;
				}
				Debug.Log("处在挑战模式");
				int tempID=0;
				tempID=LevelsConfig.mInstance.GetLevel(GameManager.CurrentSelectLevelIndex);
				// Stopping the speed in the -3 and -1 branches makes the positive-speed tests fail
				// on later frames, so each panel is shown once.
				if(tempID == -3 && GameCtrl.instance.GetRiseSpeed()>0){
					GameCtrl.instance.StopGameSpeed();
					GameScene.instance.ChallengePassAllLevelPanelShow();
					Debug.Log("挑战模式通过所有关了");
					return;
				}else
					if(tempID==-2)
					{
						Debug.Log("挑战模式通过了所有的关卡");
						return;
					}else
						if(tempID==-1)
						{
							if(GameCtrl.instance.GetRiseSpeed()>0){
								GameCtrl.instance.StopGameSpeed();
								GameScene.instance.ChallengePassLevelPanelShow();
								Debug.Log("挑战模式过关了");
							}
						}else 
						{
							GameCtrl.instance.CreatStage(tempID);
						}
			}
			//选关模式
			if(GameManager.CurrentGameMode==GameManager.LevelModeEnum.LevelMode)
			{ 
				int tempID=0;
				tempID=LevelsConfig.mInstance.GetLevel(GameManager.CurrentSelectLevelIndex);
				if(tempID == -2){
					Debug.Log("通过了所有的关卡");
				}
				else if(tempID==-1)
				{
					Debug.Log("过关了");
				}else 
				{
					GameCtrl.instance.CreatStage(tempID);
				}
			}
			//疯狂模式
			if(GameManager.CurrentGameMode==GameManager.LevelModeEnum.CrzayMode)
			{ 
				int tempID=0;
				tempID=LevelsConfig.mInstance.GetLevel(GameManager.CurrentSelectLevelIndex);
				if(tempID==-1)
				{
					Debug.Log("过关了");
				}else 
				{
					GameCtrl.instance.CreatStage(tempID);
				}
			}
        }
		else if (BG.transform.localPosition.y < -this.Height - 20)
        {
			Debug.Log("------场景结束-销毁场景----");
			Destroy(gameObject);
        }
		// The pass band is BG y strictly between -20 and -18. In level or crazy mode, Stage36
		// inside it unlocks the next index, stops the game and destroys itself; clearing level 4
		// unlocks level 5.
		if(BG.transform.localPosition.y < -18){
			if(BG.transform.localPosition.y > -20){
				if(this.transform.name == "Stage36(Clone)" || this.transform.name == "Stage36"){
					GameManager.HasPassLevel=true;
					// HasPlayParticle makes the challenge celebration play once while Stage36
					// stays inside the band.
					if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.ChallengeMode && GameManager.HasPlayParticle == false)
					{
						Debug.Log("PlayParticlePlay");
						GameManager.HasPlayParticle=true;
						ParticleSystemControler.mInstance.Play();
					}
					if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.LevelMode && GameManager.HasPassLevel == true)
					{
						Debug.Log("------场景结束-----");
						GameManager.SetUnlockLevel(GameManager.CurrentSelectLevelIndex+1);
						GameCtrl.Bo_GameStart = false;
						Destroy(gameObject);
						GameCtrl.instance.PassLevel();
					}
					if (GameManager.CurrentGameMode == GameManager.LevelModeEnum.CrzayMode && GameManager.HasPassLevel == true)
					{
						Debug.Log("------场景结束-----");
						GameManager.SetCrazyUnlockLevel(GameManager.CurrentSelectLevelIndex+1);
						GameCtrl.Bo_GameStart = false;
						Destroy(gameObject);
						GameCtrl.instance.PassLevel();
					}
				}
			}
		}
		if(this.transform.name == "Stage36(Clone)" || this.transform.name == "Stage36"){
			// Outside the band the flag is cleared, so the particles can play again the next time
			// Stage36 enters it.
			if(BG.transform.localPosition.y > -18 || BG.transform.localPosition.y < -20){
				GameManager.HasPlayParticle=false;
			}
		}
    }


    void Recovery()
    {
        Destroy(gameObject);
    }

    void GameStart()
    {
        EnemyGroup.SetActive(true);
    }
}
