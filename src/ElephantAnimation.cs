/*
 * Elephant animation component that adds nothing to BossAnimation's behavior.
 */
using UnityEngine;

public class ElephantAnimation : BossAnimation {

}
