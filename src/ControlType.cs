/*
 * Two control schemes for input; Pad is 0 and the default value.
 */
using UnityEngine;

public enum ControlType
{
    Pad,
    Silde
}
