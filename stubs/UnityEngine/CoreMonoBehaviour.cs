// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal bool finished;
        // When the routine began its current wait: waits that fall due in one frame resume in that order.
        internal long waitOrder;
        private static long waits;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            this.routine = routine;
            stack.Push(routine);
        }

        // Whether what the routine last yielded lets it go on in this phase of the frame.
        internal bool Ready(bool endOfFrame)
        {
            switch (waitingFor)
            {
                case null:
                    return !endOfFrame;
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= resumeTime;
                case Coroutine inner:
                    return !endOfFrame && inner.finished;
                case AsyncOperation operation:
                    return !endOfFrame && operation.isDone;
                case WWW www:
                    return !endOfFrame && www.isDone;
                default:
                    return !endOfFrame;
            }
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                    more = false;
                    stack.Clear();
                }
                if (!more)
                {
                    if (stack.Count > 0)
                    {
                        stack.Pop();
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = yielded;
                waitOrder = ++waits;
                if (yielded is WaitForSeconds wait)
                {
                    resumeTime = Time.time + wait.seconds;
                }
                return;
            }
            finished = true;
            EngineHost.coroutines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;

        private sealed class PendingInvoke
        {
            public string methodName;
            public float time;
            public float repeatRate;
        }

        private readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[m.GetParameters().Length]), methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new PendingInvoke { methodName = methodName, time = Time.time + time, repeatRate = -1f });
            EngineHost.invokers.Add(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new PendingInvoke { methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
            EngineHost.invokers.Add(this);
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Exists(i => i.methodName == methodName);
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.methodName == methodName);
        }

        // Calls the invokes that are due; false once none is left.
        internal bool RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (destroyed || !invokes.Contains(i) || Time.time < i.time)
                {
                    continue;
                }
                if (i.repeatRate > 0f)
                {
                    i.time += i.repeatRate;
                }
                else
                {
                    invokes.Remove(i);
                }
                EngineHost.CallByName(this, i.methodName);
            }
            return !destroyed && invokes.Count > 0;
        }
    }
}
