/*
 * Shows one balloon skin tile. The tile is greyed out and locked until the PlayerPrefs key
 * "BalloonSkin" plus its sibling index exists, and a click unlocks or selects that skin. Each tile
 * adds CheckSkin to the static CheckBalloonSkinTitleItem delegate in Awake and removes it in
 * OnDestroy, so invoking the delegate refreshes every live tile. Clicking an owned skin sets
 * GameManager.BalloonSkinID. Otherwise, with at least 60 gold, the click spends 60, writes the key
 * and selects the skin; with less gold nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 皮膚選擇界面
/// </summary>
using UnityEngine.EventSystems;

public class UIBalloonSkinTitleItem : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    /// <summary>
    /// 所有皮膚委託
    /// </summary>
    public static System.Action CheckBalloonSkinTitleItem;
    /// <summary>
    /// 皮膚Img
    /// </summary>
    public Image SkinImg;
    private int ID;
    /// <summary>
    /// 加鎖
    /// </summary>
    public Image LockImg;

    void Awake()
    {
        Debug.Log("UIBalloonSkin--Awake");
        CheckBalloonSkinTitleItem += CheckSkin;
        // The tile's place among its siblings is its skin ID and picks the sprite
        // Balloon/{ID}.png, so reordering tiles changes which skin each one shows and unlocks.
        ID = this.transform.GetSiblingIndex();

        Debug.Log("ID:" + ID);
        //圖片
        SkinImg.sprite = SpriteManager.Load(string.Format("Balloon/{0}.png", ID));


        //是否顯示
        CheckSkin();
    }
    void OnEnable()
    {
        //物件狀態(更新加鎖
        CheckSkin();
    }

    void OnDestroy()
    {
        CheckBalloonSkinTitleItem -= CheckSkin;
    }

    /// <summary>
    /// 檢視目前皮膚
    /// </summary>
    private void CheckSkin()
    {
        //黑白
        SkinImg.color = PlayerPrefs.HasKey("BalloonSkin" + ID) ? Color.white : new Color(0, 0, 0, 0.5f);

        //加解鎖
        if (PlayerPrefs.HasKey("BalloonSkin" + ID))
        {
            LockImg.gameObject.SetActive(false);
        }
        else
        {
            LockImg.gameObject.SetActive(true);
        }
    }

    #region -點選-
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("点击了" + this.transform.GetSiblingIndex());
        int id = this.transform.GetSiblingIndex();
        //点击切换
        if (PlayerPrefs.HasKey("BalloonSkin" + id))
        {
            //切换皮肤
            GameManager.BalloonSkinID = id;
        }
        else
        {
            //購買
            if (GameManager.Gold >= 60)
            {
                //進行購買
                GameManager.Gold -= 60;
                // Ownership is marked only by the key existing; the stored 0 is not read anywhere
                // here.
                PlayerPrefs.SetInt("BalloonSkin" + id, 0);
                GameManager.BalloonSkinID = id;

                //更新解鎖
                CheckSkin();
            }
            else
            {

            }
        }

    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
    }
    #endregion


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
