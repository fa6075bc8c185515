/*
 * The snowball, on the ball prefab beside its two parts: ballMove drives its Rigidbody from the
 * controls, ballEffect keeps its invincibility. It keeps the ball's blood: a loss is taken only when
 * the ball is not invincible, not shielded by a skill (CantBeenAttack) and not just hit (BeenAttack
 * lasts beenAttackTime seconds after each hit, as an animal touching the ball hits it every physics
 * step); a gain is capped at maxiBlood. The blood shows on the game HUD. At no blood the ball dies:
 * state Died, stopped, and the game is over (GameSceneUI.GameOver offers the revive). Revive brings
 * it back with full blood and clears the field: the enemies are killed in slow time (GameManager's
 * revive kill, which pops the time scale pushed here). ReviveCancel ends the ball's game.
 */
using UnityEngine;

public class BallInformation : MonoBehaviour
{
    public int maxiBlood = 100;
    public int currentBlood = 100;
    public float beenAttackTime = 1f;
    public float reviveTimeScale = 0.1f;

    [HideInInspector]
    public BallMove ballMove;
    [HideInInspector]
    public BallEffect ballEffect;

    void Awake()
    {
        ballMove = GetComponent<BallMove>();
        ballEffect = GetComponent<BallEffect>();
        currentBlood = maxiBlood;
    }

    void Start()
    {
        ShowBlood();
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    // The point of the ground under the ball.
    public Vector3 GetGroundPosition()
    {
        return Helper.GetRaycastPoint(transform.position, Vector3.down, 9);
    }

    public void SetBlood(int value, string hurtSound = "")
    {
        BallState state = Singleton<BallState>.main;
        if (state.ContainState(BallStateType.Died))
        {
            return;
        }
        if (value < 0)
        {
            if (state.ContainState(BallStateType.Invincible) || state.ContainState(BallStateType.CantBeenAttack) ||
                state.ContainState(BallStateType.BeenAttack))
            {
                return;
            }
            state.AddState(BallStateType.BeenAttack);
            Invoke("BeenAttackOver", beenAttackTime);
            if (!string.IsNullOrEmpty(hurtSound))
            {
                Singleton<SoundManager>.main.PlaySound(hurtSound);
            }
        }
        currentBlood = Mathf.Clamp(currentBlood + value, 0, maxiBlood);
        ShowBlood();
        if (currentBlood <= 0)
        {
            Died();
        }
    }

    void BeenAttackOver()
    {
        Singleton<BallState>.main.RemoveState(BallStateType.BeenAttack);
    }

    void Died()
    {
        Singleton<BallState>.main.AddState(BallStateType.Died);
        ballMove.Stop();
        Singleton<GameSceneUI>.main.GameOver();
    }

    public void Revive()
    {
        CancelInvoke("BeenAttackOver");
        BallState state = Singleton<BallState>.main;
        state.RemoveState(BallStateType.BeenAttack);
        state.RemoveState(BallStateType.Died);
        currentBlood = maxiBlood;
        ShowBlood();
        Singleton<RoundTip>.main.Tip(RoundTipType.Revive);
        GameManager gameManager = Singleton<GameManager>.main;
        gameManager.isReviveTime = true;
        gameManager.PushTimeScale(reviveTimeScale, true);
        gameManager.KillCurrentAllEnemy(false);
    }

    // The revive is refused or the game ends otherwise: the ball is out for good.
    public void ReviveCancel()
    {
        CancelInvoke("BeenAttackOver");
        ballEffect.RemoveInvincible();
        ballMove.Stop();
        Singleton<BallState>.main.AddState(BallStateType.Died);
    }

    // Shows the ball's tails (kept hidden under the ball until the opening show is over).
    public void TailingVisible()
    {
        foreach (BallTailing tailing in GetComponentsInChildren<BallTailing>(true))
        {
            tailing.gameObject.SetActive(true);
        }
    }

    void ShowBlood()
    {
        float percentage = (float)currentBlood / maxiBlood;
        Singleton<GameSceneUI>.main.bloodIMG.fillAmount = percentage;
        Singleton<GameSceneUI>.main.bloodText.text = currentBlood.ToString();
        Singleton<PlayerBloodLittleBarCube>.main.BloodPercentage(percentage);
    }
}
