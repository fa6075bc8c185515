// Stand-in for the Unity engine (UnityEngine): Animator (parameters, speed, registered clip events) and AnimatorStateInfo.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    // One event of a clip: the method sent to the animated object when the clip has played that many seconds.
    internal sealed class ClipEvent
    {
        internal float time;
        internal string method;

        internal static List<ClipEvent> Sorted(IEnumerable<ClipEvent> events)
        {
            // Stable, so events at the same time keep their order of registration.
            List<ClipEvent> sorted = new List<ClipEvent>();
            foreach (ClipEvent e in events)
            {
                int at = sorted.Count;
                while (at > 0 && sorted[at - 1].time > e.time)
                {
                    at--;
                }
                sorted.Insert(at, e);
            }
            return sorted;
        }
    }

    // Keeps its parameters; nothing is drawn. Clip events registered under a state / trigger / bool name (RegisterEvents) play
    // when that trigger is set or that bool becomes true; those under "" play whenever the Animator comes alive (its default
    // state). One such clip runs at a time, timed by the frame's delta time × speed, and its events go by name, as
    // GameObject.SendMessage, to the Animator's object.
    public sealed class Animator : Behaviour
    {
        private float playSpeed = 1f;
        private bool rootMotion;
        private bool inPlayback;
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, List<ClipEvent>> clipEvents = new Dictionary<string, List<ClipEvent>>();
        private string playing;
        private float playingTime;
        private int nextEvent;
        private int generation;
        // Last state the engine reported; not meant to be copied by Instantiate.
        [System.NonSerialized]
        private bool live;

        public float speed
        {
            get { return playSpeed; }
            set { playSpeed = value; }
        }

        public bool applyRootMotion
        {
            get { return rootMotion; }
            set { rootMotion = value; }
        }

        public void SetTrigger(string name)
        {
            Begin(name);
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            bools.TryGetValue(name, out old);
            bools[name] = value;
            if (value && !old)
            {
                Begin(name);
            }
            else if (!value && playing == name)
            {
                playing = null;
            }
        }

        public bool GetBool(string name)
        {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }

        // Recorder playback: the Animator plays back recorded frames instead of running, so its clips stand still.
        public void StartPlayback()
        {
            inPlayback = true;
        }

        public void StopPlayback()
        {
            inPlayback = false;
        }

        // For the host: registers, on the Animator of target (added when it has none), the events of the clip that the
        // state / trigger / bool named stateOrParameter plays ("" = the default state). Instantiate copies them.
        // Example: Animator.RegisterEvents(eggPrefab, "LayEgg", (0.8f, "LayEgg"), (1.5f, "EndOfAnimation"));
        public static void RegisterEvents(GameObject target, string stateOrParameter, params (float time, string method)[] events)
        {
            Animator animator = target.GetComponent<Animator>() ?? target.AddComponent<Animator>();
            string key = stateOrParameter ?? "";
            List<ClipEvent> list;
            if (!animator.clipEvents.TryGetValue(key, out list))
            {
                list = new List<ClipEvent>();
            }
            foreach ((float time, string method) e in events)
            {
                list.Add(new ClipEvent { time = e.time, method = e.method });
            }
            animator.clipEvents[key] = ClipEvent.Sorted(list);
            if (key == "" && animator.live && animator.playing == null)
            {
                animator.Begin(key);
            }
        }

        private void Begin(string key)
        {
            if (!clipEvents.ContainsKey(key))
            {
                return;
            }
            playing = key;
            playingTime = 0f;
            nextEvent = 0;
            generation++;
        }

        // Disabling the Animator (or its object) resets it, as in Unity: parameters cleared, back to the default state.
        internal override void EngineActiveChanged(bool live)
        {
            if (this.live && !live)
            {
                bools.Clear();
                playing = null;
            }
            else if (!this.live && live)
            {
                Begin("");
            }
            this.live = live;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (playing == null || inPlayback)
            {
                return;
            }
            playingTime += deltaTime * playSpeed;
            int started = generation;
            while (playing != null && generation == started)
            {
                List<ClipEvent> list = clipEvents[playing];
                if (nextEvent >= list.Count)
                {
                    playing = null;
                    break;
                }
                if (list[nextEvent].time > playingTime + 1e-4f)
                {
                    break;
                }
                ClipEvent e = list[nextEvent++];
                gameObject.SendMessage(e.method, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
