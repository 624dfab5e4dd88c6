/*
 * Drives a tile that, once touched by the object tagged Circle, spins around it, slides toward it
 * and shrinks, then destroys itself on arrival. OnTriggerEnter2D sets isMove and FixedUpdate
 * performs the motion; while the tile is not moving it keeps its starting scale and base speed.
 * SetProp renames the tile SUPER and starts a looping colour tween, and a SUPER tile calls
 * GameHoleManager.instance.PropSuper when touched. In hole mode the tile removes itself from its
 * HoleStageManager's whiteMeshs on arrival.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class WhiteMesh : MonoBehaviour //无限模式的白色图块
{
    private Enemy enemy;
    private Transform circle;
    private SpriteRenderer spriteRenderer;
    private HoleStageManager holeStage;

    private bool isMove;
    private float speed = 0.5f;
    private float scaleSpeed = 3f;
    private float rotSpeed = 20f;

    private Vector3 scale;
    private float distance;
    private Tweener propAnim;

    private void Awake()
    {
        scale = transform.localScale;
        spriteRenderer = GetComponent<SpriteRenderer>();
        //防止为null
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            try
            {
                // The parent chain may be missing when the tile is not under a stage; the catch
                // then leaves holeStage null, which the removal check on arrival allows for.
                holeStage = transform.parent.parent.GetComponent<HoleStageManager>();
            }
            catch
            {
                Debug.Log("实例化发射障碍物");
            }
        }
        // The tween is built once and paused with auto-kill off so SetProp can restart it;
        // OnDestroy kills it.
        propAnim = spriteRenderer.DOColor(Color.black, 0.2f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false).Pause();
    }

    private void OnEnable()
    {
        circle = GameObject.FindGameObjectWithTag("Circle").transform;
        enemy = GetComponent<Enemy>();
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (isMove)
        {
            // Pull speed grows by 6 per second of fixed time, so the lerp toward the centre keeps
            // accelerating.
            speed += Time.fixedDeltaTime * 6;

            transform.RotateAround(circle.transform.position, circle.forward, rotSpeed);
            transform.position = Vector2.Lerp(transform.position, circle.position, Time.fixedDeltaTime * speed);
            transform.localScale = Vector2.Lerp(transform.localScale, scale * 0.1f, Time.fixedDeltaTime * scaleSpeed);

            // 0.09 is a squared distance, so arrival means coming within 0.3 units of the centre.
            if ((transform.position - circle.position).sqrMagnitude <= 0.09f)
            {
                DestroyImmediate(transform.gameObject);
                if (holeStage != null && holeStage.whiteMeshs.Contains(this))
                    holeStage.whiteMeshs.Remove(this);
                return;
            }
        }
        else
        {
            if (transform.localScale != scale)
            {
                transform.localScale = scale;
            }
            speed = 0.5f;
        }
    }

    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Obstacle-style enemies are never pulled in.
        if (enemy.Style == GameCtrl.EnemyStyle.Obstacle)
        {
            return;
        }
        if (other.CompareTag("Circle"))
        {
            other.isTrigger = true;
            isMove = true;
            if (transform.name.Contains("SUPER"))
            {
                GameHoleManager.instance.PropSuper();
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
    }

    /// <summary>
    /// 给白色图块设置道具
    /// </summary>
    public void SetProp()
    {
        Debug.Log("设置道具");
        transform.name = "SUPER";
        //设置反复颜色渐变动画
        propAnim.Restart(true);
    }

    private void OnDestroy()
    {
        propAnim.Kill();
    }
}
