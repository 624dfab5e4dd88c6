/*
 * Base for panels that fade through a CanvasGroup. OpenScene sets alpha to 0, activates the object
 * and fades it in over 0.2 s; CloseScene fades it out and then deactivates it. SetUpdate(true)
 * lets the fades run even when Time.timeScale is 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class SceneCtrl : MonoBehaviour, ICanvasRaycastFilter
{
    [HideInInspector]
    public CanvasGroup cg;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Pointer hits are rejected unless alpha is exactly 1, so clicks pass through while a fade
        // is running.
        return CG.alpha == 1.0f;
    }

    public CanvasGroup CG
    {
        get
        {
            if (cg == null)
            {
                cg = GetComponent<CanvasGroup>();
            }
            if (cg == null)
            {
                cg = gameObject.AddComponent<CanvasGroup>();
            }
            return cg;
        }
    }

    public virtual void OpenScene()
    {
        // Killing the tween stops a running close fade, whose OnComplete would otherwise
        // deactivate the panel just reopened.
        CG.DOKill();
        CG.alpha = 0;
        gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
    }

    public virtual void CloseScene()
    {
        CG.DOFade(0, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
