/*
 * A group of FB_Buttons of which only one answers at a time (a row of options, for example). The
 * first button that asks GetActive takes the group and gets true; the others get false until
 * ActiveAllButton frees the group again.
 */
using UnityEngine;

public class FB_ButtonGroup : MonoBehaviour
{
    private FB_Button lastActiveButton;

    public void Add(FB_Button button)
    {
    }

    public bool GetActive(FB_Button button)
    {
        if (lastActiveButton == null)
        {
            lastActiveButton = button;
        }
        return lastActiveButton == button;
    }

    public void ActiveAllButton()
    {
        lastActiveButton = null;
    }

    public FB_Button GetLastActiveBtn()
    {
        return lastActiveButton;
    }
}
