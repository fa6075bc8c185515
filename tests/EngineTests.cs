/*
 * Checks the timing and touch rules that game components follow when driven by EngineHost. Each
 * test resets EngineHost and then advances its clock by a given number of seconds with Run.
 * Counter gives DoInvoke and animation events a method whose calls can be counted. Finger records
 * the start point and the number of moves that its FB_UIFinger base reports.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in's rules that every job rests on, through the game's own DoInvoke.
public class EngineTests
{
    public class Counter : MonoBehaviour
    {
        /// <summary>
        /// Counts calls to the private Fire, which is reached only by its name as a string.
        /// </summary>
        public int fired;

        void Fire()
        {
            fired++;
        }
    }

    private static Counter NewCounter()
    {
        // Resetting first keeps objects and clock time from an earlier test out of this one.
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
        // Paused time does not count: 0.5 before the pause plus 0.4 after it is 0.9, which is
        // still short of the 1 second delay.
        EngineHost.Run(0.4f);
        Assert.Equal(0, counter.fired);
        // This run takes the total to 1.1, so the call fires exactly once.
        EngineHost.Run(0.2f);
        Assert.Equal(1, counter.fired);
    }

    [Fact]
    public void DoInvokeKilledOrCanceledWhilePausedFiresNoMore()
    {
        Counter counter = NewCounter();
        DoInvoke repeat = new DoInvoke(counter, "Fire", 0.5f, 0.5f, true);
        // The first call is due at 0.5 and the next at 1.0, so Kill at 0.6 leaves the count at 1.
        EngineHost.Run(0.6f);
        repeat.Kill();
        EngineHost.Run(2f);
        Assert.Equal(1, counter.fired);

        DoInvoke once = new DoInvoke(counter, "Fire", 1f, true);
        EngineHost.Run(0.5f);
        once.Pause(true);
        // Cancelling while paused must hold even after the unpause that follows.
        once.CancelInvoke();
        once.Pause(false);
        EngineHost.Run(2f);
        Assert.Equal(1, counter.fired);
    }

    [Fact]
    public void ParticleAnimatorPauseFreezesTheClipAndUnpauseRunsIt()
    {
        Counter counter = NewCounter();
        // The clip calls Fire at its 1 second mark. Only 0.1 seconds pass before the pause, then 1
        // second more after TogglePause, which reaches 1.1.
        Animator.RegisterEvents(counter.gameObject, "", (1f, "Fire"));
        ParticleAnimator particle = counter.gameObject.AddComponent<ParticleAnimator>();
        EngineHost.Run(0.1f);
        particle.Pause(true);
        EngineHost.Run(2f);
        int frozen = counter.fired;
        particle.TogglePause();
        EngineHost.Run(1f);
        Assert.Equal((0, 1), (frozen, counter.fired));
    }

    public class Finger : FB_UIFinger
    {
        public Vector2 start;
        public int moves;

        public override void FingerStart() { start = fingerStartPoint; }

        public override void FingerMove() { base.FingerMove(); moves++; }
    }

    [Fact]
    public void UIFingerStartsFromItsOwnTouch_AndALiftedFingerEndsIt()
    {
        EngineHost.Reset();
        Finger finger = new GameObject("pad", typeof(RectTransform), typeof(Finger)).GetComponent<Finger>();
        finger.fingerMoveSensitivity = 20;
        Touch other = new Touch { fingerId = 0, position = new Vector2(500f, 500f), phase = TouchPhase.Moved };
        // Finger 0 comes first in the list but only moves, so the start point must come from
        // finger 1, the touch that began.
        Input.SetTouches(other, new Touch { fingerId = 1, position = new Vector2(10f, 10f), phase = TouchPhase.Began });
        EngineHost.Run(0.04f);
        Assert.Equal(new Vector2(10f, 10f), finger.start);
        // Finger 1 is lifted; finger 0 goes on moving, then no finger is left.
        other.position = new Vector2(500f, 600f);
        // Finger 0 moves 100 units, well past the sensitivity of 20, yet moves must stay 0 because
        // it is not the finger this pad follows.
        Input.SetTouches(other);
        EngineHost.Run(0.04f);
        Input.SetTouches();
        EngineHost.Run(0.04f);
        Assert.Equal(0, finger.moves);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HelperAngleFingerAndScreenShot()
    {
        EngineHost.Reset();
        Transform target = new GameObject("target").transform;
        Assert.Equal(Helper.Angle(target, Vector3.forward, Vector3.right), Helper.Angle(Vector3.forward, Vector3.right));
        Assert.NotEqual(0f, Helper.Angle(Vector3.forward, Vector3.right));

        RectTransform area = new GameObject("area", typeof(RectTransform)).GetComponent<RectTransform>();
        RectTransform removed = new GameObject("removed", typeof(RectTransform)).GetComponent<RectTransform>();
        removed.sizeDelta = new Vector2(20f, 20f);
        Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(5f, 5f), phase = TouchPhase.Began });
        // The 20 by 20 removed rectangle takes in a touch at (5,5), giving -1, but not one at
        // (30,30), giving that finger's id.
        Assert.Equal(-1, Helper.GetFingerID(area, removed, null, null));
        Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(30f, 30f), phase = TouchPhase.Began });
        Assert.Equal(3, Helper.GetFingerID(area, removed, null, null));
        Input.SetTouches();

        Camera camera = new GameObject("camera", typeof(Camera)).GetComponent<Camera>();
        Sprite shot = Helper.ScreenShot(camera, new Rect(10f, 20f, 100f, 50f));
        // The sprite keeps the requested width and height but starts at the origin, so the 10,20
        // offset is not part of its rect.
        Assert.Equal(new Rect(0f, 0f, 100f, 50f), shot.rect);
    }
}
