/*
 * Manages UI screens that are children of MainCanvas, each found by its SceneName and driven
 * through its SceneCtrl. SceneList is a stack of open screens: OpenScene pushes and layers a
 * screen, CloseScene removes one entry, CloseAll closes and clears them all, and ChangeTo closes
 * everything and then opens one screen. A transparent full-screen Image blocks input briefly after
 * every open and throughout the fade in IE_ChangeScene, which tweens the Image's alpha to cover
 * the swap.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//UI左下角为原点，屏幕右为X轴正方向,由下而上Y轴正方向。
public class SceneManager : MonoBehaviour //加载场景管理器
{
    public enum SceneName
    {
        Game,
        Title,
        Revive,
        SkinShop,
        Explanation,
        GoldShop,
        Gift,
        SelectLevelPanel,
        SelectCrazyPanel,
        /// <summary>
        /// none must stay last: its value is the screen count that sizes Scenes, and it is what the
        /// stack properties return when no screen is available. Every entry before it needs a
        /// same-named child of MainCanvas with a SceneCtrl, or Awake throws.
        /// </summary>
        none
    }

    public static SceneName NextScene;
    public static SceneName LastChangeScene;

    public static List<SceneName> SceneList = new List<SceneName>(); //场景栈，类似撤销功能的原理，进入不同场景时记录下它的类型添加到列表中，退回上个界面先读取最后一个界面SceneList.Count-1,再弹出栈顶。

    public static SceneName CurrentScene   //read only property
    {
        get
        {
            if (SceneList.Count == 0)
            {
                return SceneName.none;
            }
            return SceneList[SceneList.Count - 1];//当前界面查询
        }
    }

    public static SceneName LastScene   //read only property
    {
        get
        {
            // A previous screen exists only when the stack has at least two entries.
            if (SceneList.Count <= 1)
            {
                return SceneName.none;
            }
            return SceneList[SceneList.Count - 2]; //上一个界面
        }
    }

    public static SceneManager instance;

    /// <summary>
    /// 移动中心
    /// </summary>
    public Transform URAnchor;

    /// <summary>
    /// 主画布
    /// </summary>
    public Transform MainCanvas;

    /// <summary>
    /// 界面
    /// </summary>
    [HideInInspector]
    public SceneCtrl[] Scenes;

    private GameObject ForbidClickObj;
    
    void Awake()
    {
        instance = this;

        //读取画布里所有的scene
        Scenes = new SceneCtrl[(int)SceneName.none];

        for (int i = 0; i < (int)SceneName.none; i++)
        {
            Scenes[i] = MainCanvas.Find(((SceneName)i).ToString()).GetComponent<SceneCtrl>();
        }

        //根据画布信息配置屏幕底层属性
        MainCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(URAnchor.position.x, URAnchor.position.y) * 2;//sizeDelta远离锚框的距

        //添加禁止点击屏障在每种界面之下(遮罩？)
        ForbidClickObj = new GameObject();
        ForbidClickObj.name = "ForbidClick";
        // Alpha 0 keeps the blocker invisible while its Image still catches clicks; IE_ChangeScene
        // raises this alpha to fade the screen out.
        ForbidClickObj.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        ForbidClickObj.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height) / 100;  //设componetRectTransform组件的尺寸为屏幕分辨率
        ForbidClickObj.transform.SetParent(MainCanvas);//转换给MainCanvas的子物体
        ForbidClickObj.transform.SetAsLastSibling();//放到MainCanvas子物体所在同级的最后一个，即排在所有MainCanvas子物体的最后一位的位置
        // Screens get z values of 0, -2, -4 and so on by stack depth, so the blocker at -9.5 lies
        // beyond the first five stacked screens.
        DateSetting.SetLocalPositionZ(ForbidClickObj.transform, -9.5f);
        ForbidClickObj.SetActive(false);//关闭脚本
    }

    /// <summary>
    /// 切换场景/界面，退出上一个界面栈，退出列表，进入下个界面加入列表
    /// </summary>
    /// <param name="scenename">下个界面</param>
    /// <param name="_action">回调处理</param>
    public void ChangeTo(SceneName scenename, System.Action _action = null)
    {
        // Records the screen that was on top before the switch, or none if the stack was empty.
        LastChangeScene = CurrentScene;
        CloseAll();
        OpenScene(scenename);

        if (_action != null)
            _action();
    }

    /// <summary>
    /// Blocks input, fades the blocker's alpha to 1 over 0.4 s and swaps screens at 0.5 s. It then
    /// fades the alpha back to 0 over 0.5 s after a 0.1 s delay and unblocks input when that tween
    /// completes.
    /// </summary>
    IEnumerator IE_ChangeScene(SceneName scenename, System.Action _action = null)
    {
        ForbidClick(true);

        float _t = 0;
        //渐变到黑屏
        DOTween.To(() => _t, x => _t = x, 1, 0.4f).OnUpdate(() => { ForbidClickObj.GetComponent<Image>().SetImageA(_t); });

        yield return new WaitForSeconds(0.5f);
        LastChangeScene = CurrentScene;
        CloseAll();
        OpenScene(scenename);

        if (_action != null)
            _action();


        //渐变到不可见
        DOTween.To(() => _t, x => _t = x, 0, 0.5f).SetEase(Ease.Linear).SetDelay(0.1f).OnUpdate(() => { ForbidClickObj.GetComponent<Image>().SetImageA(_t); })
                .OnComplete(() => { ForbidClick(false); });//是否可以点击
    }

    /// <summary>
    /// 打开场景（解析栈列表，设置画布顺序、添加禁止点击屏障，等待0.2秒打开脚本处理点击事件）
    /// </summary>
    /// <param name="scenename"></param>
    public void OpenScene(SceneName scenename)
    {
        SceneList.Add(scenename); //添加界面枚举到集合里,并以元素个数作z轴负值
        // For example, the first open screen gets z 0, the second -2 and the third -4.
        DateSetting.SetPositionZ(Scenes[(int)scenename].transform, -SceneList.Count * 2 + 2);//将画布往z负方向拉伸，产生深度感
        // childCount - 2 places the screen just before the last child, which is the blocker after
        // Awake, so the blocker stays above every screen.
        Scenes[(int)scenename].transform.SetSiblingIndex(MainCanvas.childCount - 2);//设置遍历顺序，从第一个画布挨个绘制到最后一个，覆盖的遍历在后

        StartCoroutine(CantClick(0.2f)); 

        Scenes[(int)scenename].OpenScene(); //打开脚本处理具体界面
    }

    IEnumerator CantClick(float t)
    {
        // Skips the short block while the fade blocker is visible, so that CantClick does not
        // re-enable clicks partway through IE_ChangeScene's fade.
        if (ForbidClickObj.GetComponent<Image>().color.a > 0)
            yield break;
        ForbidClick(true);
        yield return new WaitForSeconds(t);
        ForbidClick(false);
    }


    /// <summary>
    /// 禁止点击
    /// </summary>
    /// <param name="isforbid"></param>
    public void ForbidClick(bool isforbid)
    {
        ForbidClickObj.SetActive(isforbid);
    }

    /// <summary>
    /// 关闭打开的scene
    /// </summary>
    /// <param name="scenename"></param>
    public void CloseScene(SceneName scenename)
    {
        // Closing a screen that is not open does nothing; List.Remove drops only the first
        // occurrence if the same screen was pushed twice.
        if (!SceneList.Contains(scenename))
        {
            return;
        }

        Scenes[(int)scenename].CloseScene();
        SceneList.Remove(scenename);
    }


    /// <summary>
    /// 关闭所有打开的scene
    /// </summary>
    public void CloseAll()
    {
        // Each entry's CloseScene runs before the list is cleared, so a screen pushed twice is
        // closed twice.
        foreach (SceneName _scr in SceneList)
        {
            Scenes[(int)_scr].CloseScene();
        }
        SceneList.Clear();
    }
}
