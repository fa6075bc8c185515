// Stand-in for the Unity engine (UnityEngine): the legacy Animation component and AnimationState.
using System.Collections.Generic;

namespace UnityEngine
{
    // The playing state of one clip (wrap mode Once: it stops and rewinds when it reaches its end).
    public sealed class AnimationState
    {
        internal string name;
        internal float clipLength;
        internal float time;
        internal bool playing;
        internal bool playAutomatically;
        internal List<ClipEvent> events = new List<ClipEvent>();
        internal int nextEvent;

        public float length
        {
            get { return clipLength; }
        }

        public float normalizedTime
        {
            get { return clipLength > 0f ? time / clipLength : 0f; }
            set { SetTime(value * clipLength); }
        }

        // Moving back lets the events after the new time fire again; moving forward fires the passed events on the next update.
        internal void SetTime(float value)
        {
            if (value < time)
            {
                nextEvent = 0;
                while (nextEvent < events.Count && events[nextEvent].time < value)
                {
                    nextEvent++;
                }
            }
            time = value;
        }
    }

    // Holds the clips the host registered (RegisterClip); Play runs one, timed by the frame's delta time, and sends its
    // events by name (GameObject.SendMessage) to the object as the clip's time passes them. Nothing is drawn.
    public sealed class Animation : Behaviour
    {
        private List<AnimationState> states = new List<AnimationState>();
        // Last state the engine reported; not meant to be copied by Instantiate.
        [System.NonSerialized]
        private bool live;

        // The clip's state, or null when the component has no clip of that name.
        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        // Plays the clip, stopping the others; a clip that is already playing goes on without rewinding, as in Unity.
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in states)
            {
                if (other != state && other.playing)
                {
                    other.playing = false;
                    other.SetTime(0f);
                }
            }
            if (!state.playing)
            {
                state.playing = true;
                state.SetTime(0f);
            }
            return true;
        }

        // Sampling poses the object at the states' current times; nothing is drawn, so there is nothing to apply.
        public void Sample()
        {
        }

        // For the host: registers, on the Animation of target (added when it has none), a clip of that length and its events;
        // playAutomatically plays it whenever the component comes alive. Instantiate copies it.
        // Example: Animation.RegisterClip(panel, "Combo Get Score", 1.2f, false, (1.2f, "Disable"));
        public static void RegisterClip(GameObject target, string clipName, float length, bool playAutomatically, params (float time, string method)[] events)
        {
            Animation animation = target.GetComponent<Animation>() ?? target.AddComponent<Animation>();
            AnimationState state = animation.Find(clipName);
            if (state == null)
            {
                state = new AnimationState { name = clipName };
                animation.states.Add(state);
            }
            state.clipLength = length;
            state.playAutomatically = playAutomatically;
            List<ClipEvent> list = new List<ClipEvent>(state.events);
            foreach ((float time, string method) e in events)
            {
                list.Add(new ClipEvent { time = e.time, method = e.method });
            }
            state.events = ClipEvent.Sorted(list);
            if (playAutomatically && animation.live)
            {
                animation.Play(clipName);
            }
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState state in states)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }

        internal override void EngineActiveChanged(bool live)
        {
            if (this.live && !live)
            {
                foreach (AnimationState state in states)
                {
                    state.playing = false;
                    state.SetTime(0f);
                }
            }
            else if (!this.live && live)
            {
                foreach (AnimationState state in states)
                {
                    if (state.playAutomatically)
                    {
                        Play(state.name);
                        break;
                    }
                }
            }
            this.live = live;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            foreach (AnimationState state in states.ToArray())
            {
                if (!state.playing)
                {
                    continue;
                }
                state.time += deltaTime;
                float reached = Mathf.Min(state.time + 1e-4f, state.clipLength);
                while (state.playing && state.nextEvent < state.events.Count && state.events[state.nextEvent].time <= reached)
                {
                    ClipEvent e = state.events[state.nextEvent++];
                    gameObject.SendMessage(e.method, null, SendMessageOptions.DontRequireReceiver);
                }
                if (state.playing && state.time + 1e-4f >= state.clipLength)
                {
                    state.playing = false;
                    state.SetTime(0f);
                }
            }
        }
    }
}
