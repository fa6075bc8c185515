/*
 * Builds and drives the profile panel where the player renames themselves and picks an avatar.
 * Awake reads the saved name, icon and unlock states from GameSave, clones the headIconGo template
 * once per sprite in iconArray, and wires each clone to ChangeIcon. An entry of unlockHeadIcon is
 * 0 when the icon is locked, 1 when it is unlocked but not yet seen, and 2 once it has been seen.
 * HasNew moves entries from 1 to 2 and keeps hasNewNb, the count of visible "New" badges, in step
 * with newTip. Selecting, buying and renaming all save through UserManager and then refresh the
 * ranking entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeNameIcon : Singleton<ChangeNameIcon>
{

    public Text nameText;
    public InputField renameInputField;
    public Text renameTitle;
    public Text changeHeadIconTitle;
    public Image headIcon;
    public Sprite[] iconArray;
    public GameObject popupGo;

    public GameObject renamaeGo;
    public GameObject changeIconGo;

    public GameObject headIconGo;

    List<GameObject> iconGoList = new List<GameObject>();

    public RectTransform content;

    private int currentIcon;

    private int renamePrice = 20;

    public Text renamePriceText;

    public Text renameCancel;
    public Text renameTip;

    public Button buyIcon;

    public GameObject newTip;

    private HeadIconGameObject[]  higo;

    /// <summary>
    /// Count of icons whose "New" badge is showing; newTip stays visible while this is above zero.
    /// </summary>
    public int hasNewNb ;

    #region Unity function
    private void Awake()
    {
        // A saved name that contains the fixed marker text gets a free rename; Rename sets the
        // price back to 20 after any successful rename.
        if(Singleton<GameSave>.main.userName.Contains("游客"))
        {
            renamePrice = 0;
            renamePriceText.text = "0";
        }
        else
        {
            renamePrice = 20;
            renamePriceText.text = "20";
        }

        renameCancel.text = Localization.Get("CANCEL");
        renameTip.text = Localization.Get("TEXTLIMIT");

        renameTitle.text = Localization.Get("CHANGENAME");
        changeHeadIconTitle.text = Localization.Get("CHANGEAVATAR");

        currentIcon = Singleton<GameSave>.main.userIcon;
        headIcon.sprite = iconArray[currentIcon];
        nameText.text = Singleton<GameSave>.main.userName;

        // The scroll content is sized for rows of five icons at 140 units each, plus one row: 12
        // icons give 12 / 5 + 1 = 3 rows, or 420 units, and 10 icons also give 3 rows.
        content.sizeDelta = new Vector2(0, (iconArray.Length / 5 + 1) * 140);

        higo = new HeadIconGameObject[iconArray.Length];

        for (int i = 0; i < iconArray.Length; i++)
        {
            GameObject go = Instantiate(headIconGo);
            higo[i] = go.GetComponent<HeadIconGameObject>();
            higo[i]._headIcon.sprite = iconArray[i];
            // The loop variable is copied so each listener keeps its own index; capturing i
            // directly would give every button the final value iconArray.Length.
            int temp = i;
            higo[i]._button.onClick.AddListener( delegate {
                ChangeIcon(temp);
                Singleton<SoundManager>.main.Button();
            });

            // Locked icons are dimmed to half grey, and the price tag stays visible only for
            // unlock mode 3.
            if (Singleton<GameSave>.main.unlockHeadIcon[i].Equals(0))
            {
                higo[i]._headIcon.color = new Color(0.5f,0.5f,0.5f, 0.5f);
                if (Singleton<Data>.main.headIcon[i].unlockMode != 3)
                {
                    higo[i]._pice.SetActive(false);
                }
            }
            else
            {
                higo[i]._pice.SetActive(false);
                if (i == currentIcon)
                {
                    higo[i]._select.SetActive(true);
                }
            }
            iconGoList.Add(go);
            go.transform.SetParent(headIconGo.transform.parent, false);
        }
        // The template is hidden only after the loop, so the clones made from the active template
        // start active.
        headIconGo.SetActive(false);

        RefreshICONNewState();
    }



    #endregion

    /// <summary>
    /// Turns every icon in state 1 white again and marks it new; HasNew counts a badge only when it
    /// is not already showing, so repeated calls do not inflate hasNewNb.
    /// </summary>
    public void RefreshICONNewState()
    {
        for (int i = 0; i < iconArray.Length; i++)
        {
            if (Singleton<GameSave>.main.unlockHeadIcon[i].Equals(1))
            {
                higo[i]._headIcon.color = Color.white;
                HasNew(true, i);
            }
        }
    }

    public void ChangeIcon(int index)
    {
        // Any nonzero state counts as owned, so both freshly unlocked (1) and seen (2) icons can
        // be equipped.
        if (!Singleton<GameSave>.main.unlockHeadIcon[index].Equals(0))
        {
            headIcon.sprite = iconArray[index];
            Singleton<GameSave>.main.userIcon = index;

            HasNew(false, index);

            for (int i = 0; i < iconGoList.Count; i++ )
            {
                if (i == index)
                {
                    higo[i]._select.SetActive(true);
                }
                else
                {
                    higo[i]._select.SetActive(false);
                }
            }

            popupGo.SetActive(false);
            changeIconGo.SetActive(false);

            Singleton<UserManager>.main.SaveData();
            Singleton<RankingItemContainer>.main.Check();
        }
        else
        {
            // Modes 1 and 2 only explain how to unlock; every other mode offers a diamond purchase
            // at the price that Data stores as text.
            if(Singleton<Data>.main.headIcon[index].unlockMode == 1)
            {
                Singleton<MainTip>.main.Tip(Localization.Get("NEED_UNLOCK_BALL_SKIN"),false,-1);
            }
            else if (Singleton<Data>.main.headIcon[index].unlockMode == 2)
            {
                Singleton<MainTip>.main.Tip(Localization.Get("NEED_DEFEAT_ANIMAL"), false, -1);  
            }
            else
            {
                Singleton<MainTip>.main.Tip(Localization.Get("SPEND_DIAMS_UNLOCK").Replace("%1", "   " + int.Parse(Singleton<Data>.main.headIcon[index].price)), true, 0);
                // Old listeners are cleared first, so the buy button purchases only the icon
                // tapped last and not every icon offered earlier.
                buyIcon.onClick.RemoveAllListeners();
                buyIcon.onClick.AddListener(delegate
                {
                    BuyIcon(index);
                });
            }
        }
     
    }

    public void BuyIcon(int index)
    {

        // The price is parsed again here; a non-numeric price throws before any diamonds are
        // taken.
        int price = int.Parse(Singleton<Data>.main.headIcon[index].price);
        if (Singleton<GameSave>.main.diamonds >= price)
        {
            Singleton<GameSave>.main.diamonds -= price;
            Singleton<GameSave>.main.unlockHeadIcon[index] = 2;
            headIcon.sprite = iconArray[index];
            Singleton<GameSave>.main.userIcon = index;
            for (int i = 0; i < iconGoList.Count; i++)
            {
                if (i == index)
                {
                    higo[i]._select.SetActive(true);
                    iconGoList[i].GetComponentsInChildren<Text>()[0].gameObject.SetActive(false);
                }
                else
                {
                    higo[i]._select.SetActive(false);
                }
            }

            popupGo.SetActive(false);
            changeIconGo.SetActive(false);

            Singleton<UserManager>.main.SaveData();
            Singleton<RankingItemContainer>.main.Check();
        }
        else
        {
            Singleton<MainTip>.main.Tip(Localization.Get("NOT_ENOUGH_DIAMS"), false, -1);    
        }
    }

    public void Rename()
    {
        // The diamond check comes first, so an empty name with too few diamonds reports the
        // shortage rather than the empty name.
        if (Singleton<GameSave>.main.diamonds >= renamePrice)
        {
            if(renameInputField.text == string.Empty)
            {
                Singleton<MainTip>.main.Tip(Localization.Get("NOTICE_NAME_CANT_BE_EMPTY"), false, -1);
      
            }
            else
            {

                // Diamonds are taken before the name is cut to five characters; for example,
                // "Alexander" is saved as "Alexa".
                Singleton<GameSave>.main.diamonds -= renamePrice;

 

                if (renameInputField.text.Length > 5)
                {
                    renameInputField.text = renameInputField.text.Substring(0, 5);
                }
                
                nameText.text =  renameInputField.text;
                renameInputField.text = string.Empty;
               

                Singleton<GameSave>.main.userName = nameText.text;

                Singleton<UserManager>.main.SaveData();
                Singleton<RankingItemContainer>.main.Check();

                renamaeGo.SetActive(false);
                popupGo.SetActive(false);
                renamePrice = 20;
                renamePriceText.text = "20";
            }
        }
        else
        {
            Singleton<MainTip>.main.Tip(Localization.Get("NOT_ENOUGH_DIAMS"), false, -1); 
        }
    }

    /// <summary>
    /// With has true, the counter rises only if the badge was hidden. With has false, it falls only
    /// for state 1, which is then set to 2, so a seen icon is never counted down twice. The badge
    /// itself always ends up matching has.
    /// </summary>
    private void HasNew(bool has,int id)
    {
        if (has)
        {
            if (!iconGoList[id].transform.Find("New").gameObject.activeSelf)
            {
                hasNewNb ++ ;
            }
        }
        else
        {
            if (Singleton<GameSave>.main.unlockHeadIcon[id].Equals(1))
            {
                hasNewNb --;
                Singleton<GameSave>.main.unlockHeadIcon[id] = 2;
               
            }
        }
        newTip.SetActive(hasNewNb>0);
        iconGoList[id].transform.Find("New").gameObject.SetActive( has);
    }
}
