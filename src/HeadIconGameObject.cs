/*
 * Holds the image, button and marker objects of one head icon entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadIconGameObject : MonoBehaviour {
    public Image _headIcon;
    public Button _button;
    public GameObject _pice;
    public GameObject _new;
    public GameObject _select;
}
