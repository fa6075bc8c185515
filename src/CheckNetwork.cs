/*
 * Watches connectivity while the game is marked online and, after ten seconds without a
 * connection, shows a popup that offers offline play. A single instance survives scene loads.
 * OffLineMode either resumes a paused match or rebuilds a minimal profile from PlayerPrefs and
 * loads the offline scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class CheckNetwork : Singleton<CheckNetwork>
{
    public bool isNetwork;
    public GameObject popup;
    public  Text titleText;
    public  Text tipText;
    public  Text buttonText;
    public  Text buttonText2;
    public GameObject button1;
    public GameObject button2;

    float time = 0f;

    void Awake()
    {
        // A second copy that arrives with a reloaded scene destroys itself, so only the first
        // watcher stays alive.
        if (GameObject.FindObjectsOfType<CheckNetwork>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        titleText.text = Localization.Get("NOTICE");
        tipText.text = Localization.Get("NONETWORK") ;
        buttonText.text = Localization.Get("GAMEEXIT");
        buttonText2.text = Localization.Get("OFFLINE");
        // Only the offline button is offered; the quit button starts hidden.
        button1.SetActive(false);
        button2.SetActive(true);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void OffLineMode()
    {
        Singleton<GameSave>.main.isOnline = false;

        // The UserManager object is destroyed outright once play goes offline.
        Destroy(Singleton<UserManager>.main.gameObject);

        if (GameManager.instance != null)
        {
            Singleton<GameManager>.main.SetTimeScale(1);
        }
        else
        {
            Singleton<GameSave>.main.userIcon = PlayerPrefs.GetInt("UserIcon", 0);

            // Saved levels default to "1,1,1,1,0,0". Skills beyond the saved list get level 0, and
            // any skill at 0 whose first shard requirement is 0 is raised to 1.
            string[] skilllevel = PlayerPrefs.GetString("SkillsLevel", "1,1,1,1,0,0").Split(',');

            Singleton<GameSave>.main.skillsLevel = new int[Singleton<Data>.main.skillsList.Count];
            Singleton<GameSave>.main.gold = 0;
            for (int i = 0; i < Singleton<GameSave>.main.skillsLevel.Length; i++)
            {
                Singleton<GameSave>.main.skillsLevel[i] = i < skilllevel.Length ? int.Parse(skilllevel[i]) : 0;
                if (Singleton<GameSave>.main.skillsLevel[i] == 0 && Singleton<Data>.main.skillsList[i].shardNbs[0] == 0)
                {
                    Singleton<GameSave>.main.skillsLevel[i] = 1;
                }
            }

            Singleton<GameSave>.main.animalSkinEquipped = PlayerPrefs.GetInt("AnimalSkinEquipped", 0);
            Singleton<GameSave>.main.ballSkinEquipped = PlayerPrefs.GetInt("BallSkinEquipped", 0);


            SceneManager.LoadScene("Demo 2");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Singleton<GameSave>.main.isOnline)
        {
            // Both the isNetwork flag and the platform reachability are checked, and a failure in
            // either one counts as a lost connection.
            if (isNetwork == false || Application.internetReachability == NetworkReachability.NotReachable)
            {

                time += Time.deltaTime;

                // The timer resets only when the connection returns, so the popup needs ten
                // seconds of continuous loss. Setting isOnline to false then stops this check
                // until something sets it again.
                if (time >= 10f)
                {
                    popup.SetActive(true);
                    Singleton<GameSave>.main.isOnline = false;
                    if (GameManager.instance != null)
                    {
                        buttonText2.text = Localization.Get("OFFLINECONTINUE");
                        // In a running match the button text switches to continuing offline and
                        // time is frozen; OffLineMode later restores a time scale of 1.
                        Singleton<GameManager>.main.SetTimeScale(0);
                    }
                }
            }
            else
            {
                time = 0f;
                popup.SetActive(false);
            }
        }

    }

    public void Button()
    {
        Singleton<SoundManager>.main.Button();
    }

}
