/*
 * Elephant movement uses BossMoveNormalAttack unchanged, including its run/walk switching.
 */
using UnityEngine;

public class ElephantMove : BossMoveNormalAttack
{
}
