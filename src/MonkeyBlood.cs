/*
 * On death, runs the base death handling, then plays the "monkey died" sound.
 */
using UnityEngine;

public class MonkeyBlood : BossBlood {
    public override void Died()
    {
        base.Died();
        Singleton<SoundManager>.main.PlaySound("monkey died", 0.03f, false);
    }
}
