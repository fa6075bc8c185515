/*
 * Keeps one global object alive across scene loads and grants 100 gold on the first launch.
 */
using UnityEngine;

public class GrobalData : Singleton<GrobalData> {
    private void Awake() {
        if (FindObjectsOfType<GrobalData>().Length > 1) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        //第一次启动游戏给100块钱
        if (PlayerPrefs.GetInt("FirstTimeGame").Equals(0) && Singleton<GameSave>.main.gold.Equals(0)) {
            Singleton<GameSave>.main.gold = 100;
            PlayerPrefs.SetInt("FirstTimeGame", 1);
        }
    }
}
