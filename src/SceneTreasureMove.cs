/*
 * Starts an endless idle movement for a scene treasure and kills it on Collect. FIXED creates no
 * tween. UP_DOWN moves along straight segments between the points, and MOVE_PATH along a smooth
 * Catmull-Rom curve through them, both at constant speed.
 */
using DG.Tweening;
using UnityEngine;

public class SceneTreasureMove : MonoBehaviour
{
    private Tween _moveTween;

    public void InitMoveType(ITEM_IDLE_TYPE type, Vector3[] path, float needTime)
    {
        switch (type)
        {
            case ITEM_IDLE_TYPE.FIXED:
                break;

            case ITEM_IDLE_TYPE.UP_DOWN:
                _moveTween = transform.DOPath(path, needTime, PathType.Linear, PathMode.Full3D, 1, Color.green);

                // A loop count of -1 loops forever, and Restart jumps back to the first point
                // after each pass.
                _moveTween.SetLoops(-1, LoopType.Restart);
                _moveTween.SetEase(Ease.Linear);
                break;

            case ITEM_IDLE_TYPE.MOVE_PATH:
                _moveTween = transform.DOPath(path, needTime, PathType.CatmullRom, PathMode.Full3D, 1, Color.green);
                _moveTween.SetLoops(-1, LoopType.Restart);
                _moveTween.SetEase(Ease.Linear);
                break;
        }
    }

    public void Collect()
    {
        _moveTween.Kill();
    }
}
