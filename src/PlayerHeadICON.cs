/*
 * Loads all head icon sprites into iconList and shows the one indexed by the saved userIcon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerHeadICON : MonoBehaviour {

    public Image playerHeadIMG;

    public List<Sprite> iconList = new List<Sprite>();

    // Use this for initialization
    void Start () {
        for (int i = 0; i < Enum.GetValues(typeof(BALL_SKINS)).Length; i++) {
            iconList.Add(Resources.Load<Sprite>(string.Format("Ball/UI_BALL_{0}", i)));
        }


        // Animal heads follow the ball skins and skip the last EnemyType, so with three skins
        // index 3 is the first animal head.
        for (int i = 0; i < Enum.GetValues(typeof(EnemyType)).Length - 1; i++) {
            iconList.Add(Resources.Load<Sprite>(string.Format("AnimalHead/UI_ANIMALHEAD_{0}", (EnemyType)i)));
        }

        playerHeadIMG.sprite = iconList[Singleton<GameSave>.main.userIcon];
    }

}
