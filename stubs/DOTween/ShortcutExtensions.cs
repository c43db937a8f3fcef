// Stand-in for the DOTween plug-in (DG.Tweening): the DO* shortcuts on engine components that the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tween t = new Tween(target, () => target.localScale, v => target.localScale = v, punch, duration);
            t.punch = true;
            t.vibrato = vibrato;
            t.elasticity = elasticity;
            return t;
        }

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(new Tween(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration), mode);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(new Tween(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration), mode);
        }

        /// <summary>
        /// LocalAxisAdd here only adds the given angles to the start Euler angles. DOTween instead
        /// rotates around the transform's local axes, which gives a different result once more than
        /// one angle changes.
        /// </summary>
        static Tween Rotate(Tween t, RotateMode mode)
        {
            t.relative = mode == RotateMode.LocalAxisAdd;
            t.shortest = mode == RotateMode.Fast;
            return t;
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tween(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return new Tween(target, () => new Vector3(target.color.a, 0f, 0f), v =>
            {
                Color c = target.color;
                c.a = v.x;
                target.color = c;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tween(target, () => new Vector3(target.anchoredPosition.x, 0f, 0f),
                v => target.anchoredPosition = new Vector2(Snap(v.x, snapping), target.anchoredPosition.y), new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tween(target, () => new Vector3(target.anchoredPosition.y, 0f, 0f),
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Snap(v.x, snapping)), new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tween DOAnchorPos3DY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Tween(target, () => new Vector3(target.anchoredPosition3D.y, 0f, 0f), v =>
            {
                Vector3 p = target.anchoredPosition3D;
                p.y = Snap(v.x, snapping);
                target.anchoredPosition3D = p;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        static float Snap(float v, bool snapping)
        {
            return snapping ? (float)System.Math.Round(v) : v;
        }
    }
}
