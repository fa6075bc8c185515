/*
 * Elephant location component that uses BossLocation without any changes.
 */
using UnityEngine;

public class ElephantLocation : BossLocation{

}
