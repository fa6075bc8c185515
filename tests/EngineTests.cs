using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in's rules that every job rests on, through the game's own DoInvoke.
public class EngineTests
{
    public class Counter : MonoBehaviour
    {
        public int fired;
        public float resumedAt = -1f;

        void Fire()
        {
            fired++;
        }

        public IEnumerator WaitThenMark(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            resumedAt = Time.time;
        }
    }

    private static Counter NewCounter()
    {
        EngineHost.Reset();
        return new GameObject("counter").AddComponent<Counter>();
    }

    [Fact]
    public void DoInvokePausedKeepsItsRemainingTimeInEngineTime()
    {
        Counter counter = NewCounter();
        DoInvoke invoke = new DoInvoke(counter, "Fire", 1f, true);
        EngineHost.Run(0.5f);
        invoke.Pause(true);
        EngineHost.Run(2f);
        Assert.Equal(0, counter.fired);
        invoke.Pause(false);
        EngineHost.Run(0.4f);
        Assert.Equal(0, counter.fired);
        EngineHost.Run(0.2f);
        Assert.Equal(1, counter.fired);
    }

    [Fact]
    public void CoroutineWaitsItsSecondsOfScaledTime()
    {
        Counter counter = NewCounter();
        counter.StartCoroutine(counter.WaitThenMark(1f));
        Time.timeScale = 0.5f;
        EngineHost.Run(1.9f);
        Assert.True(counter.resumedAt < 0f);
        EngineHost.Run(0.2f);
        Assert.InRange(counter.resumedAt, 1f, 1.05f);
    }
}
