/*
 * Monkey effect component with no changes to BossEffect's behavior.
 */
using UnityEngine;

public class MonkeyEffect : BossEffect {

}
