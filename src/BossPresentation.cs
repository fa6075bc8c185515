/*
 * Switches the camera to a boss view: it shows a backdrop renderer with a material chosen by boss
 * type, limits culling to bossMask, and hides the UI canvas and the minimap camera.
 * DisableBossView reverses each of these steps.
 */
using UnityEngine;

public class BossPresentation : Singleton<BossPresentation>
{

    private Camera c;
    public Renderer r;
    public GameObject uiCanvas;

    public Camera miniMapCamera;

    public LayerMask bossMask;

    LayerMask gameMask;

    // Use this for initialization
    void Start ()
    {
        c = GetComponent<Camera>();
        // The normal culling mask is captured here, so Start must run before the first
        // EnableBossView.
        gameMask = c.cullingMask;
    }

    
    public void EnableBossView(BOSS_TYPE boss)
    {
        r.gameObject.SetActive(true);

        // Boss types other than banana and mammoth keep whatever material the renderer already
        // has.
        if(boss == BOSS_TYPE.BANANA)
        {
            r.material = Resources.Load("banana", typeof(Material)) as Material;
        }
        else if (boss == BOSS_TYPE.MAMMOTH)
        {
            r.material = Resources.Load("snow", typeof(Material)) as Material;
        }

        c.cullingMask = bossMask;
        uiCanvas.SetActive(false);
        miniMapCamera.enabled = false;

    }

    public void DisableBossView()
    {
        r.gameObject.SetActive(false);
        c.cullingMask = gameMask;
        uiCanvas.SetActive(true);
        miniMapCamera.enabled = true;
    }
}
