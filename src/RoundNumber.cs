/*
 * Moves a pooled round number label down in two steps and returns it to the UI effect pool after
 * the second.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RoundNumber : MonoBehaviour {

    public float moveValue;
    public float moveSpeed;

    public Text numberLabel;

    private Tween moveTween;
    private RectTransform rectTransform;
    private int moveCount;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        moveCount = 0;
    }

    public void Init(string number) {
        numberLabel.text = number;
    }

    public void StartMove() {
        moveCount++;
        // Relative moves grow with the call count: with moveValue 100, the first call moves 100
        // down and the second moves 200 more, 300 in all. moveSpeed is units per second.
        moveTween = rectTransform.DOAnchorPosY(-moveValue * moveCount, moveSpeed).SetEase(Ease.Linear).SetSpeedBased().SetRelative(true);
        moveTween.OnComplete(() => { 
            if(moveCount >= 2) {
                moveCount = 0;
                Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(transform);
                Singleton<GameSceneUI>.main.roundNumbers.Remove(this);
            }
        });
    }
}
