/*
 * Elephant blood component with no changes to BossBlood's behavior.
 */
using UnityEngine;

public class ElephantBlood : BossBlood {
    
}
