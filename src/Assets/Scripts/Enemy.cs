/*
 * Gives each falling object its starting physics according to Style. Sleep and Obstacle bodies
 * lose gravity and drift down at GameCtrl.RiseSpeed. A sleeping body wakes once its velocity
 * changes or it passes WakeHeight; it then gets its gravity back and moves under EnemyGroup. On
 * game over, bodies are frozen or slowed to a stop. Any body below y = -15 is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy : MonoBehaviour {

    public GameCtrl.EnemyStyle Style;
    public float SleepAngularVelocity;
    public float StartAngularVelocity;
    private float StartGravity;
    public Vector2 Force;
    public float WakeHeight = -100;
    public float ForceHeight = -100;

    private Rigidbody2D _rb2d;
    private Tweener gameOverTween;
    private Rigidbody2D RB2D
    {
        get
        {
            if (!_rb2d) _rb2d = GetComponent<Rigidbody2D>();
            return _rb2d;
        }
    }
    void Awake()
    {
        // Reads GameCtrl.instance, so GameCtrl's Awake must have run first.
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            if (!GetComponent<WhiteMesh>())
            {
                this.gameObject.AddComponent<WhiteMesh>();
            }
            if(Style == GameCtrl.EnemyStyle.Obstacle)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.2f);
            }
        }
    }

    void OnEnable()
    {
        GameCtrl.GameOverEvent += GameOver;
        StartGravity = RB2D.gravityScale;
        CheckStyle();
    }

    void OnDisable()
    {
        GameCtrl.GameOverEvent -= GameOver;
    }

    void OnDestroy()
    {
        gameOverTween.Kill();
    }

    void Update()
    {
        if (Style == GameCtrl.EnemyStyle.Sleep)
        {
            // -100 marks ForceHeight as unset. WakeHeight has no such check, but with its -100
            // default the body is destroyed at -15 before it could pass it.
            if(ForceHeight != -100)
            {
                if(transform.position.y < ForceHeight)
                {
                    RB2D.angularVelocity = StartAngularVelocity;
                    RB2D.velocity = Force;
                }
            }
            // Any velocity other than the drift wakes the body. This includes a collision, the
            // ForceHeight push or a later change of RiseSpeed.
            if (RB2D.velocity != new Vector2(0, -GameCtrl.RiseSpeed) || transform.position.y < WakeHeight)
            {
                Style = GameCtrl.EnemyStyle.Awake;
                RB2D.gravityScale = StartGravity;
                // Reparenting puts the body under EnemyGroup, which GameCtrl destroys on each
                // init.
                transform.SetParent(GameCtrl.EnemyGroup);
            }
        }
        if (transform.position.y < -15)
        {
            Destroy(gameObject);
        }
    }
    void GameOver()
    {
        // Zero-gravity bodies, meaning sleepers and obstacles, are simply frozen.
        if (RB2D.gravityScale == 0)
        {
            RB2D.bodyType = RigidbodyType2D.Static;
            return;
        }
        float value = 1.0f;
        // The tweened value is a dummy that drives a one-second OnUpdate loop. Each update scales
        // gravity and both velocities by 0.95, so after 60 updates they are near 5% of their start
        // (0.95^60 ≈ 0.046).
        gameOverTween = DOTween.To(() => value, (x) => value = x, 0, 1).OnUpdate(() => {
            RB2D.gravityScale *= 0.95f;
            RB2D.velocity *= 0.95f;
            RB2D.angularVelocity *= 0.95f;
        });
    }
    void CheckStyle()
    {
        switch (Style)
        {
            case GameCtrl.EnemyStyle.Sleep:
                RB2D.gravityScale = 0;
                RB2D.angularVelocity = SleepAngularVelocity;
                RB2D.velocity = new Vector2(0, -GameCtrl.RiseSpeed);
                break;
            case GameCtrl.EnemyStyle.Obstacle:
                RB2D.gravityScale = 0;
                RB2D.velocity = new Vector2(0, -GameCtrl.RiseSpeed);
                break;

        }
    }
}
