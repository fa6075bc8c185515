/*
 * Bonuses of the current battle, from the props bought in the menu (GameSave.itemsPurchase, in the
 * order of Data.propsList): the first adds its function in seconds to every round's time, the
 * second makes each coin picked up count its function times (1 shows the Coin tip, 2 the Coin2 tip).
 * A prop serves one battle: the battle that takes its bonus uses it up.
 */
using UnityEngine;

public class BallBuff : Singleton<BallBuff>
{
    public float roundTimeAdd = 0f;
    public float addtiveCoin = 1f;

    void Awake()
    {
        int[] bought = Singleton<GameSave>.main.itemsPurchase;
        if (bought.Length > 0 && bought[0] == 1)
        {
            roundTimeAdd = Singleton<Data>.main.propsList[0].function;
            bought[0] = 0;
        }
        if (bought.Length > 1 && bought[1] == 1)
        {
            addtiveCoin = Singleton<Data>.main.propsList[1].function;
            bought[1] = 0;
        }
    }
}
