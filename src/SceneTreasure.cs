/*
 * Handles a collectable item in the scene. It spins continuously, glows if it is a snowflake or
 * treasure, drifts toward the ball once inside the ball's magnet trigger, and applies its reward
 * when the snow ball touches it. Coins add gold scaled by the coin buff, snowflakes restore blood,
 * and treasures fire one of several power-ups and despawn after 5 seconds. SetTreasureInfo must be
 * called first, because collection reports to the GameItemPoint it stores.
 */
using System.Collections;
using UnityEngine;

public class SceneTreasure : MonoBehaviour, DoTimeEvent
{
    public ItemType itemType;
    public TreasureType treasureType;
    public GameObject treasureGlowEffect;


    /// <summary>
    /// Owner point that is told about collection; it is null until SetTreasureInfo runs.
    /// </summary>
    GameItemPoint _pointParent;

    public int addCoinValue;

    /// <summary>
    /// Makes the magnet pull start only once per setup, even though OnTriggerStay fires on every
    /// physics step.
    /// </summary>
    bool isMagnetTime;

    bool isPause;
    float rotateSpeed = 200f;

    float timeScale = 1f;

    void InitInfo()
    {
        isPause = false;
        StartCoroutine("Rotate");
        if(itemType.Equals(ItemType.Snowflake) || itemType.Equals(ItemType.Treasure))
        {
            treasureGlowEffect.SetActive(true);
        }
        // Each item starts at a random whole-degree yaw so items don't spin in step.
        transform.localEulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
        isMagnetTime = false;
    }

    public void SetTreasureInfo(GameItemPoint point)
    {
        _pointParent = point;
        InitInfo();
    }

    IEnumerator Rotate()
    {
        while (true)
        {
            if(!isPause)
            {
                // Rotation is frame-rate independent: 200 degrees per second at timeScale 1, and
                // 400 at timeScale 2.
                transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime * timeScale, Space.World);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Snow Ball"))
        {
            // The owner point is told first, whatever the item type.
            _pointParent.Collect();
            StopCoroutine("Rotate");
            StopCoroutine("MagnetMoveToBall");
            if (itemType.Equals(ItemType.Coin))
            {
                if (!GameGrobal.isGuide)
                {
                    // The multiplier is cast to int, so 1.5 counts as 1; addCoinValue 5 with
                    // multiplier 2 adds 10. In the guide the gold save is skipped, but the UI
                    // still counts the coins.
                    GameSave.main.gold += (addCoinValue * (int)BallBuff.main.addtiveCoin);
                }
                GameSceneUI.main.SetCurrentCoin(addCoinValue * (int)BallBuff.main.addtiveCoin);

                // Only multipliers 1 and 2 show a tip; other values show none.
                if(((int)BallBuff.main.addtiveCoin).Equals(1))
                {
                    GameSceneUI.main.NetTip(GetItemTipType.Coin);
                }
                else if(((int)BallBuff.main.addtiveCoin).Equals(2))
                {
                    GameSceneUI.main.NetTip(GetItemTipType.Coin2);
                }
                SoundManager.main.PlaySound("ball get coin", 0.03f);

                if(GameGrobal.isGuide)
                {
                    GameManager.main.NextGuide();
                }
            }
            else if (itemType.Equals(ItemType.Snowflake))
            {
                SoundManager.main.PlaySound("ball get blood", 0.03f);
                treasureGlowEffect.SetActive(false);
                GameManager.main.ballInformation.SetBlood(20, string.Empty);
                GameSceneUI.main.NetTip(GetItemTipType.Blood);
            }
            else if (itemType.Equals(ItemType.Treasure))
            {
                treasureGlowEffect.SetActive(false);
                if (treasureType.Equals(TreasureType.Sword))
                {
                    SwordManager.main.NewSword();
                }
                else if (treasureType.Equals(TreasureType.Invincible))
                {
                    GameManager.main.ballInformation.ballEffect.Invincible();
                }
                else if (treasureType.Equals(TreasureType.Freeze))
                {
                    GamePoolManager.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn("FreezeItem", transform.position, Quaternion.identity);
                }
                else if (treasureType.Equals(TreasureType.Missile))
                {
                    MissileManager.main.LaunchMissile();
                }
                else if (treasureType.Equals(TreasureType.IceRain))
                {
                    IceRainManager.main.Create();
                }
                else if (treasureType.Equals(TreasureType.Boom))
                {
                    GamePoolManager.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn("Boom", Helper.GetRaycastPoint(transform.position, Vector3.down,9), Quaternion.Euler(new Vector3(0f, 180f, 0f)));
                }
                // Only treasures are despawned here, after a 5-second delay.
                GamePoolManager.main.GetPool(GamePoolManager.PoolType.ItemPool).Despawn(transform, 5f);
            }
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Ball Magnet"))
        {
            if (isMagnetTime) return;
            isMagnetTime = true;
            // Started by name so that StopCoroutine("MagnetMoveToBall") in OnTriggerEnter and
            // Interrupt can end it.
            StartCoroutine("MagnetMoveToBall");
        }
    }

    IEnumerator MagnetMoveToBall()
    {
        while(true)
        {
            if (!isPause)
            {
                // Lerp with Time.deltaTime * 8 closes a share of the gap on each step; at 0.016
                // that is 12.8 percent, so the item eases in.
                transform.position = Vector3.Lerp(transform.position, GameManager.main.ballInformation.GetPosition(), Time.deltaTime * 8f);
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }

    #region interface

    #region 暫停
    public void Pause(bool pause)
    {
        isPause = pause;
    }
    #endregion

    #region 中斷
    public void Interrupt()
    {
        // Interrupt stops the motion but leaves the item spawned.
        StopCoroutine("Rotate");
        StopCoroutine("MagnetMoveToBall");
    }
    #endregion

    #region GameSpeed
    public void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
    }
    #endregion
    #endregion
}
