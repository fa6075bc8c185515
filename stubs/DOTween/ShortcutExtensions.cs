// Stand-in for DOTween (DG.Tweening): the shortcut methods that make tweens of transforms and UI values.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.position.x, 0f, 0f),
                v => { Vector3 p = target.position; p.x = v.x; target.position = p; },
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.position.y, 0f, 0f),
                v => { Vector3 p = target.position; p.y = v.x; target.position = p; },
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        // Moves by byValue, adding each update's step to the position, so that several such tweens add up.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return new ValueTweener(target, () => Vector3.zero,
                v => { target.position += v - applied; applied = v; },
                byValue, duration, snapping, () => applied = Vector3.zero);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // The Add modes turn the transform by endValue (Euler degrees) from where it stood at start-up:
        // about world axes for WorldAxisAdd, about its own axes for LocalAxisAdd.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // Any mode but WorldAxisAdd, Fast and FastBeyond360 included, turns the transform by
            // endValue about its own axes in this stub, whereas DOTween turns it to endValue as
            // absolute Euler angles in those two modes.
            Quaternion start = Quaternion.identity;
            return new ValueTweener(target, () => Vector3.zero,
                v => target.rotation = mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(v) * start : start * Quaternion.Euler(v),
                endValue, duration, false, () => start = target.rotation);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // As in DORotate, every mode but WorldAxisAdd adds endValue about the local axes here,
            // unlike DOTween's Fast and FastBeyond360, which go to endValue as absolute local
            // Euler angles.
            Quaternion start = Quaternion.identity;
            return new ValueTweener(target, () => Vector3.zero,
                v => target.localRotation = mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(v) * start : start * Quaternion.Euler(v),
                endValue, duration, false, () => start = target.localRotation);
        }

        // Moves through the points in order, from where the transform is when the tween starts.
        // PathMode, resolution and gizmoColor only matter to the editor's drawing and the look-at options.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, (Vector3[])path.Clone(), duration, pathType);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.anchoredPosition.x, 0f, 0f),
                v => { Vector2 p = target.anchoredPosition; p.x = v.x; target.anchoredPosition = p; },
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.anchoredPosition.y, 0f, 0f),
                v => { Vector2 p = target.anchoredPosition; p.y = v.x; target.anchoredPosition = p; },
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener(target, () => new Vector3(target.color.a, 0f, 0f),
                v => { Color c = target.color; c.a = v.x; target.color = c; },
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener(target, () => new Vector3(target.fillAmount, 0f, 0f),
                v => target.fillAmount = v.x,
                new Vector3(Mathf.Clamp01(endValue), 0f, 0f), duration);
        }
    }
}
