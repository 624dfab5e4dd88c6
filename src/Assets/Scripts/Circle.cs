/*
 * Controls the circle the player moves. In hole mode, once the game has started, it follows the
 * pointer while the button or finger is held, keeping the offset from the point where the press
 * began. Each GameInitEvent resets its position and its TargetJoint2D.
 */
using UnityEngine;

public class Circle : MonoBehaviour
{
    private TargetJoint2D _tjoint;
    public TargetJoint2D Tjoint
    {
        get
        {
            // Caches the joint on first use, so later reads skip GetComponent.
            if (!_tjoint) _tjoint = GetComponent<TargetJoint2D>();
            return _tjoint;
        }
    }

    public Vector2 deltaPos;
    public Vector2 uiPos;
    public Vector2 pos;

    public RectTransform rect;
    public RectTransform canvasRect;
    public Camera UICamera;

    void OnEnable()
    {
        GameCtrl.GameInitEvent += Init;
    }

    void OnDisable()
    {
        GameCtrl.GameInitEvent -= Init;
    }

    void Init()
    {
        transform.position = Vector3.forward * 0.1f;
        Tjoint.target = Vector2.zero;
        Tjoint.frequency = 20;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        Tjoint.frequency = 20;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Tjoint.frequency = 20;
    }

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (GameCtrl.instance.gameMode == GameModel.hole)
        {
            if (!GameCtrl.Bo_GameStart)
            {
                return;
            }
            //手指或鼠标按下时记录偏移
            if (Input.GetMouseButtonDown(0))
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, UICamera, out uiPos);
                // Offset in canvas-local units. For example, a circle at (1,0) pressed at (0.5,0)
                // gives (0.5,0).
                deltaPos = rect.anchoredPosition - uiPos;
            }

            if (Input.GetMouseButton(0))
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, UICamera, out uiPos);
                pos = uiPos + deltaPos;
                // Continuing the example, dragging to (3.5,0) gives (4,0), which is clamped to
                // 3.6.
                pos.x = Mathf.Clamp(pos.x, -3.6f, 3.6f);
                pos.y = Mathf.Clamp(pos.y, -6.4f, 6.4f);
                rect.anchoredPosition = pos;
            }
        }
    }
}
