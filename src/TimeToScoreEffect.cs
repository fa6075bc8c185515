/*
 * Moves the effect linearly to a destination over moveNeedTime, then returns it to the effect pool
 * 0.8 seconds after it arrives.
 */
using UnityEngine;
using DG.Tweening;

public class TimeToScoreEffect : MonoBehaviour {

    public float moveNeedTime;
    private Tween _moveTween;
    public void Move(Vector3 destination)
    {
         _moveTween =transform.DOMove(destination, moveNeedTime);
        
        _moveTween.SetEase(Ease.Linear).OnComplete(()=> 
        {
            Helper.WaitTimeCall(0.8f, () => { Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Despawn(transform); });  
        
        });
    }
}
