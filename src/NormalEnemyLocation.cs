/*
 * Shows or hides a normal enemy's shadow and minimap icon together with the base local display.
 * Init shows them, Died hides them, and SetShadowDisplay toggles only the shadow.
 */
using UnityEngine;

public class NormalEnemyLocation : EnemyLocation
{
    public GameObject shadow;
    public GameObject miniMapIcon;

    public override void Init()
    {
        base.Init();
        SetLocalDisplay(true);
    }
    public override void Died()
    {
        SetLocalDisplay(false);
    }
    public override void SetLocalDisplay(bool display)
    {
        base.SetLocalDisplay(display);
        SetShadowDisplay(display);
        miniMapIcon.SetActive(display);

    }

    public void SetShadowDisplay(bool display)
    {
        shadow.SetActive(display);
    }
}
