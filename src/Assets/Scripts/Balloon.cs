/*
 * Drives the player's balloon. It reacts to GameCtrl's shared init and game-over events, and it
 * ends the round when something not tagged Circle touches it. Protect mode ends on physical
 * collisions and hole mode ends on trigger contact. Skin.enabled also acts as an alive flag:
 * GameOver hides the skin, so later contacts cannot fire the event again until Init shows it.
 * AddGold plays a short pop on the Diamond transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TJ.DevKit;
public class Balloon : MonoBehaviour {

    public static Balloon instance;
    public GameObject Explode;
    public SpriteRenderer Skin;
    public Transform Diamond;
    

    void Awake()
    {
        instance = this;
        CheckSkin();       
    }

    void OnEnable()
    {
        GameCtrl.GameOverEvent += GameOver;
        GameCtrl.GameInitEvent += Init;
    }

    void OnDisable()
    {
        GameCtrl.GameOverEvent -= GameOver;
        GameCtrl.GameInitEvent -= Init;
    }

    void Init()
    {
        GetComponent<PolygonCollider2D>().enabled = true;
        Skin.enabled = true;
        Explode.SetActive(false);
    }

    void GameOver()
    {
        Skin.enabled = false;
        StartCoroutine(IE_Explode());
    }

    /// <summary>
    /// Adds one gold, then scales Diamond from 0 to 1 over 0.2 s with an overshoot, holds it for
    /// 0.5 s and shrinks it back over 0.2 s.
    /// </summary>
    public void AddGold()
    {
        //播放金币动画
        GameManager.Gold += 1;

        Diamond.localScale = Vector3.zero;
        Diamond.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(()=> {
            Diamond.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetDelay(0.5f);
        });
    }
    /// <summary>
    /// 检测换肤
    /// </summary>
    public void CheckSkin()
    {
        // The animator state name is built from the skin ID, so skin 3 plays the state Balloon3.
        GetComponent<Animator>().Play("Balloon"+GameManager.BalloonSkinID);
    }
    IEnumerator IE_Explode()
    {
        Explode.SetActive(true);
        // The explosion shows for 0.125 s before the collider is turned off; Init turns the
        // collider back on for the next round.
        yield return new WaitForSeconds(0.125f);
        GetComponent<PolygonCollider2D>().enabled = false;
        Explode.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (!other.gameObject.CompareTag("Circle"))
        {
            // Without this check, contacts during the explosion would raise GameOverEvent a second
            // time.
            if (Skin.enabled)
            {
                if (GameCtrl.instance.gameMode == GameModel.protect)
                {
                    GameCtrl.GameOverEvent();
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            if (!collider.gameObject.CompareTag("Circle"))
            {
                if (Skin.enabled)
                {
                    Debug.Log("游戏结束");
                    GameCtrl.GameOverEvent();
                }
            }
        }
        
    }
}
