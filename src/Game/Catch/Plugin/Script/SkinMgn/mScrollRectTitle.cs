/*
 * Pages a horizontal ScrollRect with the same rounding as the skin shop's pager, but reports each
 * new page to TitleScene.CheckBtn through the CurrentPage setter. Each child of the content counts
 * as one page. 0.1 s after enable, it jumps to page GameManager.BalloonSkinID. Update, PointDown
 * and PointUp are empty here, so snapping happens only when CheckPage is called from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class mScrollRectTitle : MonoBehaviour
{
    private ScrollRect mSR;
    //分页数
    private int Page;
    //页数索引
    private int _currentpage;
    private bool bo_checkSR;
    //动画
    private Tweener mTweener;

    //当前页数
    private int CurrentPage
    {
        get
        {
            return _currentpage;
        }
        set
        {
            _currentpage = value;
            if (TitleScene.instance != null)
            {
                TitleScene.instance.CheckBtn(value);
            }
        }
    }
    //半页的偏移量
    private float Offset
    {
        get
        {
            // With 3 pages, PageOffset is 0.5 and this half-page is 0.25.
            return 1f / (2 * (Page - 1));
        }
    }
    //每一页的偏移量
    private float PageOffset
    {
        get
        {
            return 1f / (Page - 1);
        }
    }

    private void Awake()
    {
        //获取
        mSR = GetComponent<ScrollRect>();
        //页数
        Page = mSR.content.childCount;
    }

    private void OnEnable()
    {
        StartCoroutine(MyFunction.DelayDo(() =>
        {
            //当前页数
            CurrentPage = GameManager.BalloonSkinID;
            //ScrollRect移动到当前页
            mSR.enabled = false;
            mSR.horizontalNormalizedPosition = CurrentPage * PageOffset;
            mSR.enabled = true;
        }, 0.1f));
    }

    private void Update()
    {
 
    }
    //鼠标按下
    public void PointDown()
    {
   
    }
    //鼠标抬起
    public void PointUp()
    {

    }


    /// <summary>
    /// 检测ScrootRect中心页
    /// </summary>
    public void CheckPage()
    {
        //ScrollRect中心点偏移量
        float nowNormalizedPosition = mSR.horizontalNormalizedPosition;
        //ScrollRect滑动速度
        float speed = mSR.velocity.x;
        mSR.velocity = Vector2.zero;//速度归零

        // With 3 pages, 0.6 / 0.25 = 2.4 gives 2, so page 1; 0.8 gives 3, rounded up to 4, so page
        // 2.
        int newPage = (int)(nowNormalizedPosition / Offset);
        newPage = newPage % 2 != 0 ? newPage + 1 : newPage;

        int targetPage = newPage / 2;
        // A flick faster than 5, matching the side the view has moved to, changes an unchanged
        // page by one step; the clamp then keeps the result within 0 to Page - 1.
        if (targetPage == CurrentPage)
        {
            //如果抬起鼠标检测的页数相同，则根据拖拽方向决定页数
            if (speed < -5 && nowNormalizedPosition > CurrentPage * PageOffset)
            {//向左拖拽
                targetPage = CurrentPage + 1;
            }
            else if (speed > 5 && nowNormalizedPosition < CurrentPage * PageOffset)
            {//向右拖拽
                targetPage = CurrentPage - 1;
            }
        }
        //控制在合法页数范围内
        targetPage = Mathf.Clamp(targetPage, 0, Page - 1);

        //从当前NormalizedPosition移动到目标NormalizedPosition的动画
        mTweener = DOTween.To(() => nowNormalizedPosition, x => nowNormalizedPosition = x, targetPage * PageOffset, 0.3f)
            .OnStart(() => { CurrentPage = targetPage; })//动画开始立即记录现在的页数
            .OnUpdate(() => mSR.horizontalNormalizedPosition = nowNormalizedPosition);//动画进行中更新ScrollRect的水平偏移量
    }
}
