/*
 * Monkey boss location; it adds nothing to BossLocation's behaviour.
 */
using UnityEngine;

public class MonkeyLocation : BossLocation
{

}
