/*
 * Elephant body component with no changes to BossBody's behavior.
 */
using UnityEngine;

public class ElephantBody : BossBody {

}
