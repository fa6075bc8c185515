// Stand-in for DOTween (DG.Tweening): the settings chained on a tween and the calls that control it.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        // The curve's value at the tween's progress (0..1) is the eased progress.
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        // loops -1 plays forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        // The duration becomes a speed: units (or degrees) per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started) t.speedBased = isSpeedBased;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started) t.delay = delay;
            return t;
        }

        // The end value is taken as an offset from the start value.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (!t.started) t.relative = isRelative;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        // Called once, when the last loop ends.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Called when the tween is killed: by Kill, at its end, or when its target is destroyed.
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.KillTween(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.complete) t.playing = true;
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.playing;
        }

        public static bool IsComplete(this Tween t)
        {
            return t.complete;
        }

        // 0..1 since the start (after the delay); includeLoops false gives the place within the current loop.
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            return t.Elapsed(includeLoops);
        }

        // 0..1 within the current loop (loops only restart, so never backward).
        public static float ElapsedDirectionalPercentage(this Tween t)
        {
            return t.Elapsed(false);
        }
    }
}
