/*
 * Marks a renderer that its animal hides and shows (the bears hide theirs while they fall inside
 * their ice cube): the animal turns this behaviour off and on together with the renderer.
 */
using UnityEngine;

public class HideRenderer : MonoBehaviour
{
}
