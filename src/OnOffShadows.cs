/*
 * Chooses one of two lights once per device. A saved "Shadow" choice is applied in Start and the
 * component disables itself. Otherwise Update waits 60 frames and keeps the shadow light only if
 * that frame took at most 0.04 s, about 25 fps, then saves the result and destroys the unused
 * light.
 */
using UnityEngine;

public class OnOffShadows : MonoBehaviour {

    public GameObject shadowLight;
    public GameObject noShadowLight;
    int check=0;


    void Start() {

        if(PlayerPrefs.GetString("Shadow", string.Empty) != string.Empty ) {
            enabled = false;

            if(PlayerPrefs.GetString("Shadow", string.Empty) == "off") {
                noShadowLight.SetActive(true);
                Destroy(shadowLight);
            }
            else {
                shadowLight.SetActive(true);
                Destroy(noShadowLight);
            }
        }

    }

    // Update is called once per frame
    void Update() {

        if(check < 60) {
            check++;
            if(check==60) {
                // Only the 60th frame's deltaTime is measured; for example 0.05 s (20 fps) selects
                // the no-shadow light.
                if(Time.deltaTime > 0.04f) {
                    noShadowLight.SetActive(true);
                    Destroy(shadowLight);
                    PlayerPrefs.SetString("Shadow", "off");
                    enabled = false;
                }
                else {
                    shadowLight.SetActive(true);
                    Destroy(noShadowLight);
                    PlayerPrefs.SetString("Shadow", "on");
                    PlayerPrefs.SetInt("ShadowSetting", 1);
                    enabled = false;
                }

            }
        }
        
        
    }
}
