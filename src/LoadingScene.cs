using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Loading2" scene's script: loads the scene that GameSave.loadScene names
/// (set by MainScene.StartGame, GameManager's guide end and UserManager.Guide).
/// </summary>
public class LoadingScene : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return SceneManager.LoadSceneAsync(Singleton<GameSave>.main.loadScene);
    }
}
