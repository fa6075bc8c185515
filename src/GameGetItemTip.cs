/*
 * Animates a pooled pickup tip. NewTip makes its images opaque, picks a point on a circle around
 * the tip (angle argument 0 for coins, 180 otherwise) and moves there with separate X and Y
 * tweens, each eased by its own curve. Late in the X tween the images fade out, and when that
 * tween completes the tip is despawned to the UI effect pool. Update keeps the tip facing the
 * camera.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameGetItemTip : MonoBehaviour
{
    public AnimationCurve moveXCurve;
    public AnimationCurve moveYCurve;
    public float moveSpeed = 1f;
    public float upMoveDistace;
    public float fadeSpeed = 0.3f;
    public float radius = 5f;
    public Image[] imgs;

    private Tween _moveXTween;
    private Tween _moveYTween;


    private Transform tran;
    private bool setFade = false;

    void Awake() {
        tran = transform;
    }
    /// <summary>
    /// 生成提示
    /// </summary>
    public void NewTip(GetItemTipType type) {
        foreach (var item in imgs)
        {
            item.color = Color.white;
        }
        setFade = false;
        Vector3 currentPos = Helper.GetCircleFun(transform.position, radius, 30, type.Equals(GetItemTipType.Coin) ? 0 : 180);

        Vector3 vecX = new Vector3(currentPos.x, transform.position.y, transform.position.z) - transform.position;
        Vector3 vecY = new Vector3(transform.position.x, currentPos.y, transform.position.z) - transform.position;

        // Blendable moves add together, so the two tweens trace one curved path; speed-based
        // tweens treat moveSpeed as units per second.
        _moveXTween = transform.DOBlendableMoveBy(vecX.normalized * vecX.magnitude, moveSpeed, false).SetEase(moveXCurve).SetSpeedBased();
        _moveYTween = transform.DOBlendableMoveBy(vecY.normalized * vecY.magnitude, moveSpeed, false).SetEase(moveYCurve).SetSpeedBased();

        _moveXTween.OnUpdate(() => {
            // setFade makes the fade start once, after two thirds of the X movement.
            if (_moveXTween.ElapsedPercentage(true) > 0.67f && !setFade) {
                setFade = true;
                foreach (var item in imgs)
                {
                    item.DOFade(0, fadeSpeed).SetEase(Ease.Linear);
                }
            }
        });

        _moveXTween.OnComplete(()=> { 
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(tran);
        });
        return;
    }

    private void Update() {
        if (gameObject.activeSelf && tran.rotation != Camera.main.transform.rotation) {
            tran.rotation = Camera.main.transform.rotation;
        }
    }
}
