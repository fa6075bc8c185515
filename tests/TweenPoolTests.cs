using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The DOTween and PoolManager stand-ins over engine time.
public class TweenPoolTests
{
    [Fact]
    public void DOMoveMovesOverItsDurationThenCallsOnComplete()
    {
        EngineHost.Reset();
        Transform mover = new GameObject("mover").transform;
        int completed = 0;
        mover.DOMove(new Vector3(10f, 0f, 0f), 1f).SetEase(Ease.Linear).OnComplete(() => completed++);

        EngineHost.Run(0.5f);
        Assert.InRange(mover.position.x, 4.5f, 5.5f);
        Assert.Equal(0, completed);

        EngineHost.Run(0.6f);
        Assert.Equal(10f, mover.position.x, 3);
        Assert.Equal(1, completed);
        EngineHost.Run(1f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DespawnedInstanceIsSpawnedAgain()
    {
        EngineHost.Reset();
        Transform prefab = EngineHost.CreatePrefab("Coin", null).transform;
        SpawnPool.RegisterPrefab("Coin", prefab);
        SpawnPool pool = PoolManager.Pools["TestPool"];

        Transform first = pool.Spawn("Coin", new Vector3(1f, 2f, 3f), Quaternion.identity);
        Assert.True(first.gameObject.activeSelf);
        Assert.True(pool.IsSpawned(first));
        pool.Despawn(first);
        Assert.False(first.gameObject.activeSelf);
        Assert.False(pool.IsSpawned(first));

        Transform second = pool.Spawn("Coin", new Vector3(4f, 5f, 6f), Quaternion.identity);
        Assert.Same(first, second);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(new Vector3(4f, 5f, 6f), second.position);

        pool.Despawn(second, 1f);
        EngineHost.Run(0.5f);
        Assert.True(second.gameObject.activeSelf);
        EngineHost.Run(0.6f);
        Assert.False(second.gameObject.activeSelf);
    }
}
