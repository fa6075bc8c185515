/*
 * Holds the version string and release platform as mutable static fields, readable without an
 * instance.
 */
using UnityEngine;

public class VersionSettings : MonoBehaviour
{
    public static string Version = "1.0";
    public static string ReleasePlatform = "Google";

    // Use this for initialization
    void Start()
    {

    }
}
