/*
 * Shows a radial countdown that drains from full to empty over GameGrobal.boomTime seconds each
 * time the object is enabled, then returns itself to the UI effect pool. While alive it sits on
 * followTarget and copies the camera's rotation every frame so it faces the view; Pause and
 * Interrupt act on the running fill tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoomTimeTip : MonoBehaviour
{
    public Image fgIMG;
    public Transform followTarget;

    Tween fillAmountTween;

    private void OnEnable()
    {
        fgIMG.fillAmount = 1f;
        // The linear ease keeps the drain proportional to time: with boomTime 3 the bar is at
        // two-thirds after one second.
        fillAmountTween = fgIMG.DOFillAmount(0f, GameGrobal.boomTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            GamePoolManager.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(transform);
        });
    }

    public void Interrupt()
    {
        if (fillAmountTween != null) { if (!fillAmountTween.IsComplete()) { fillAmountTween.Kill(false); } }
    }

    private void OnDisable()
    {
        fillAmountTween.Kill(false);
    }

    private void Update()
    {
        if (followTarget)
        {
            transform.position = followTarget.position;
        }
        if(transform.rotation != GameCamera.main.GetCamera().rotation)
        {
            transform.rotation = GameCamera.main.GetCamera().rotation;
        }
    }

    public void Pause(bool pause)
    {
        if (fillAmountTween != null && !fillAmountTween.IsComplete())
        {
            if (pause)
            {
                fillAmountTween.Pause();
            }
            else
            {
                fillAmountTween.Play();
            }
        }
    }
}
