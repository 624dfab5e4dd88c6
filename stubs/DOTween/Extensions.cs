// Stand-in for DOTween's extension methods (TweenSettingsExtensions, TweenExtensions, ShortcutExtensions and the UI module).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// None of the setters in this stub checks killed, so a killed tween still takes new
        /// settings here. DOTween's own setters return a tween that is no longer active unchanged.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.initialized)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.initialized)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null)
            {
                t.independent = isIndependentUpdate;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.paused = true;
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || t.killed)
            {
                return;
            }
            t.Rewind(includeDelay);
            t.paused = false;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (complete && t.loops >= 0)
            {
                t.Goto(t.FullTime);
            }
            t.killed = true;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed && !t.paused && !t.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k)
        {
            return a + (b - a) * k;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration,
                (a, b, k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.y, x =>
            {
                Vector3 p = target.localPosition;
                p.y = x;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = x;
                target.anchoredPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, x => target.color = x, endValue, duration,
                (a, b, k) => new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k)));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0f, 1f);
            return DOTween.Make(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, Lerp);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
