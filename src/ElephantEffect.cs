/*
 * Elephant effect component with no changes to BossEffect's behavior.
 */
using UnityEngine;

public class ElephantEffect : BossEffect {

}
