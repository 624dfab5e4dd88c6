/*
 * Moves this object upward at GameCtrl.RiseSpeed while
 * GameManager.HasEnterStageBeginLocalPositionFlag is set, and publishes the height risen since a
 * recorded start point as GameManager.LevelProgress. SetRiseProgressBeginPosition records that
 * start point, and the revive methods push the object down and restart the rise. The game-over
 * event, or other code clearing the flag, halts it.
 */
using UnityEngine;

public class RiseProgressControler : MonoSingleMode<RiseProgressControler>
{
    /// <summary>
    /// //气球出生时初始位置坐标 
    /// </summary>
    public Vector3 RiseProgressBeginPosition = Vector3.zero;

    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps the static event from calling a
        // disabled or destroyed instance.
        GameCtrl.GameOverEvent += StopProgress;
    }

    private void OnDisable()
    {
        GameCtrl.GameOverEvent -= StopProgress;
    }

    
    /// <summary>
    /// 当气球开始上升时调用，记录起点坐标
    /// </summary>
    public void SetRiseProgressBeginPosition()
    {
        //初始化进度值
        GameManager.LevelProgress = 0;

        //防止加速度向上
        this.transform.position = Vector3.zero;

        //水管初始位置设置
        RiseProgressBeginPosition = this.transform.localPosition;
    }

    /// <summary>
    /// 当气球开始轻微下降时调用，自动微调使下一落下时位置也调整
    /// </summary>
    public void ReviveReSetMoreHalfPositionProgress()
    {

        //水管初始位置设置
        this.transform.position -= new Vector3(0, 25, 0);
        // Drops the object 25 units in world space and sets the flag, so Update resumes the rise
        // from the lower point.
        GameManager.HasEnterStageBeginLocalPositionFlag = true;
    }


    /// <summary>
    /// Same as the method above but with a 12-unit drop. The start point is not recorded again, so
    /// progress falls by the size of the drop: 40 becomes 28 for an unrotated object under an
    /// unscaled parent.
    /// </summary>
    public void ReviveReSetLessHalfPositionProgress()
    {

        //水管初始位置设置
        this.transform.position -= new Vector3(0, 12, 0);
        GameManager.HasEnterStageBeginLocalPositionFlag = true;
    }

    /// <summary>
    /// 当游戏暂停时将游戏状态设置为假
    /// </summary>
    public void StopProgress()
    {
        GameManager.HasEnterStageBeginLocalPositionFlag = false;
    }



    // Use this for initialization
    void Start ()
    {
        //防止加速度向上
        this.transform.position = Vector3.zero;
    }
	/// <summary>
	/// 水管自适应进度值  
	/// </summary>
	void Update ()
    {
        
        if(GameManager.HasEnterStageBeginLocalPositionFlag)
        {
            //水管上升速度
            transform.Translate(Vector3.up * GameCtrl.RiseSpeed * Time.deltaTime);

            //当前位置的高度
            float currentY = transform.localPosition.y - RiseProgressBeginPosition.y;
            // With RiseSpeed 2, three seconds of rising move the object about 6 units, so
            // LevelProgress reads about 6.
            GameManager.LevelProgress =  currentY;
        }

    }
}
