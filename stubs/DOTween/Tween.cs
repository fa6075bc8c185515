// Stand-in for DOTween (DG.Tweening): tweens, their settings and the hidden runner that advances them over engine time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
    }

    public enum LoopType
    {
        Restart,
    }

    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    public enum PathMode
    {
        Full3D,
    }

    public enum RotateMode
    {
        WorldAxisAdd,
        LocalAxisAdd,
    }

    // A running animation. It starts on the first runner update after it was made (so settings chained
    // on creation apply), waits its delay, then reads its start value and plays its loops.
    public abstract class Tween
    {
        public float timeScale = 1f;

        internal Object target;
        internal object owner;
        internal float duration;
        internal float delay;
        internal float delayElapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool speedBased;
        internal bool relative;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal float position;
        internal int completedLoops;

        // Reads the start value (and, when speed-based, turns the speed into a duration).
        internal abstract void Startup();

        // Sets the target to the value at eased progress e (0 = start, 1 = end of one loop).
        internal abstract void Apply(float e);

        internal void Advance(float dt)
        {
            if (!active) return;
            if (!ReferenceEquals(target, null) && target == null)
            {
                KillTween(false);
                return;
            }
            if (!playing || complete) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started) Start();
            position += dt;
            while (position >= duration && !complete)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    position = duration;
                    complete = true;
                }
                else
                {
                    position = duration > 0f ? position - duration : 0f;
                    if (duration <= 0f) break;
                }
            }
            Apply(EasedProgress());
            Call(onUpdate);
            if (complete && active)
            {
                playing = false;
                Call(onComplete);
                KillTween(false);
            }
        }

        private void Start()
        {
            started = true;
            Startup();
            if (speedBased) duration = duration > 0f ? Distance() / duration : 0f;
        }

        // How far one loop goes, for speed-based tweens.
        internal abstract float Distance();

        private float EasedProgress()
        {
            float p = duration > 0f ? position / duration : 1f;
            if (easeCurve != null) return easeCurve.Evaluate(p);
            if (ease == Ease.OutQuad) return -p * (p - 2f);
            return p;
        }

        internal void KillTween(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && !complete)
            {
                if (!started) Start();
                complete = true;
                playing = false;
                if (loops >= 0) completedLoops = loops;
                position = duration;
                Apply(EasedProgress());
                Call(onComplete);
            }
            active = false;
            Call(onKill);
        }

        internal float Elapsed(bool includeLoops)
        {
            if (!started || duration <= 0f) return complete ? 1f : 0f;
            if (!includeLoops) return position / duration;
            if (loops < 0) return 0f;
            int counted = position >= duration ? completedLoops - 1 : completedLoops;
            return (counted * duration + position) / (duration * loops);
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of a value held as a Vector3 (floats use x): read at start-up, written every update.
    internal sealed class ValueTweener : Tweener
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Action startup;
        private readonly Vector3 endValue;
        private readonly bool snapping;
        private Vector3 start;
        private Vector3 change;

        internal ValueTweener(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping = false, Action startup = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.snapping = snapping;
            this.startup = startup;
            DOTweenComponent.Add(this);
        }

        internal override void Startup()
        {
            startup?.Invoke();
            start = getter();
            change = (relative ? start + endValue : endValue) - start;
        }

        internal override float Distance()
        {
            return change.magnitude;
        }

        internal override void Apply(float e)
        {
            Vector3 v = start + change * e;
            if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            setter(v);
        }
    }

    // Moves a transform's position along a path that starts where the transform is at start-up;
    // progress is spread evenly over the path's length.
    internal sealed class PathTweener : Tweener
    {
        private const int CurveSteps = 20;
        private readonly Transform transform;
        private readonly Vector3[] waypoints;
        private readonly PathType pathType;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType)
        {
            target = transform;
            this.transform = transform;
            this.waypoints = waypoints;
            this.duration = duration;
            this.pathType = pathType;
            DOTweenComponent.Add(this);
        }

        internal override void Startup()
        {
            List<Vector3> wps = new List<Vector3>();
            wps.Add(transform.position);
            foreach (Vector3 w in waypoints) wps.Add(relative ? transform.position + w : w);
            points.Clear();
            points.Add(wps[0]);
            for (int i = 0; i + 1 < wps.Count; i++)
            {
                if (pathType == PathType.Linear)
                {
                    points.Add(wps[i + 1]);
                    continue;
                }
                Vector3 p0 = wps[i > 0 ? i - 1 : i];
                Vector3 p1 = wps[i];
                Vector3 p2 = wps[i + 1];
                Vector3 p3 = wps[i + 2 < wps.Count ? i + 2 : i + 1];
                for (int s = 1; s <= CurveSteps; s++)
                {
                    float t = (float)s / CurveSteps;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    points.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                }
            }
            Measure();
        }

        private void Measure()
        {
            lengths.Clear();
            float total = 0f;
            lengths.Add(0f);
            for (int i = 1; i < points.Count; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(total);
            }
        }

        internal override float Distance()
        {
            return lengths[lengths.Count - 1];
        }

        internal override void Apply(float e)
        {
            float total = Distance();
            float d = Mathf.Clamp01(e) * total;
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < d) i++;
            if (points.Count == 1 || total <= 0f)
            {
                transform.position = points[points.Count - 1];
                return;
            }
            float seg = lengths[i] - lengths[i - 1];
            float f = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
            transform.position = Vector3.Lerp(points[i - 1], points[i], f);
        }
    }

    // The hidden object that advances every tween once a frame, in its Update, by Time.deltaTime x tween.timeScale.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static IEnumerable<Tween> Owned(object owner)
        {
            return tweens.FindAll(t => t.active && t.owner == owner);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                t.Advance(dt * t.timeScale);
            }
            tweens.RemoveAll(t => !t.active);
        }

        private void OnDestroy()
        {
            if (instance != this) return;
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }
    }
}
