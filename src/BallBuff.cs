/*
 * Bonuses of the current battle: roundTimeAdd seconds are added to every round's time, and each
 * coin picked up counts addtiveCoin times (1 shows the Coin tip, 2 the Coin2 tip).
 */
using UnityEngine;

public class BallBuff : Singleton<BallBuff>
{
    public float roundTimeAdd = 0f;
    public float addtiveCoin = 1f;
}
