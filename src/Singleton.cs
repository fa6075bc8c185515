/*
 * main looks up an active T with FindObjectOfType and caches it, searching again while none is
 * cached; instance returns main.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _main;

    public static T main
    {
        get
        {
            if (_main == null)
            {
                _main = FindObjectOfType<T>();
            }
            return _main;
        }
    }

    public static T instance
    {
        get { return main; }
    }
}
