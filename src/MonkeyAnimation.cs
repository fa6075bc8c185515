/*
 * Monkey animation component that adds nothing to BossAnimation's behavior.
 */
using UnityEngine;

public class MonkeyAnimation : BossAnimation {

}
