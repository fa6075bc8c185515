/*
 * Shows wave goals in the UI. WaveTarget gives Display and Disapper as empty hooks. WaveTargetBoss
 * shows a boss's blood bar with a mark that follows the fill. WaveTargetItem counts kills toward a
 * target number and has its own in and out animations.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WaveTarget : MonoBehaviour {
    public virtual void Display() {
    }

    public virtual void Disapper() {
    }
}

public class WaveTargetBoss : WaveTarget {
    public int currentBloodValue;
    public int maxiBloodValue;
    public Image bloodImg;
    public Image markICON;
    public Image mainICON;
    RectTransform markICONRectTransform;

    void Awake() {
        markICONRectTransform = markICON.GetComponent<RectTransform>();
    }

    public void Init(string name, int maxi) {
        SetFillAmout(1);
        maxiBloodValue = maxi;
        currentBloodValue = maxiBloodValue;
        // Both icons load the same head sprite path built from name, with the default icon path
        // passed as the second argument.
        markICON.sprite = Helper.SpriteLoader(string.Format("AnimalHead/UI_ANIMALHEAD_{0}", name), "AnimalHead/UI_ANIMALHEAD_DefaultICON");
        mainICON.sprite = Helper.SpriteLoader(string.Format("AnimalHead/UI_ANIMALHEAD_{0}", name), "AnimalHead/UI_ANIMALHEAD_DefaultICON");
    }

    public override void Display() {
        base.Display();
        gameObject.SetActive(true);
    }

    public override void Disapper() {
        base.Disapper();
        gameObject.SetActive(false);
    }

    public void SetFillAmout(float value) {
        bloodImg.fillAmount = value;
        // Init may run on an inactive object before Awake, so the RectTransform is fetched here if
        // it is still missing.
        if (!markICONRectTransform) {
            markICONRectTransform = markICON.GetComponent<RectTransform>();
        }
        // The mark rides the top of the bar: value 0.5 puts it at y 127.5, and value 1 puts it at
        // 255.
        markICONRectTransform.anchoredPosition = new Vector2(0, 255 * value);
    }
}

public class WaveTargetItem : WaveTarget {
    public Image icon;
    public Text nbLabel;
    public Text completeLabel;

    public int index;

    int _currentKillNb;
    int _needNb;
    Animation _animation;
    RectTransform _rectTransform;
    Vector2 _originalAnchoredPosition;

    void Awake() {
        _animation = GetComponent<Animation>();
        _rectTransform = GetComponent<RectTransform>();
        // Stores the starting anchored position so OutAnimationOver can put the item back after an
        // out animation has moved it.
        _originalAnchoredPosition = _rectTransform.anchoredPosition;
    }

    public void Init(string targetName, int targetNeedNb) {
        // The item starts at scale zero, so it is active but not visible until it is scaled up.
        transform.localScale = Vector3.zero;
        nbLabel.gameObject.SetActive(true);
        completeLabel.gameObject.SetActive(false);
        icon.sprite = Helper.SpriteLoader(string.Format("AnimalHead/UI_ANIMALHEAD_{0}", targetName), "AnimalHead/UI_ANIMALHEAD_DefaultICON");
        _currentKillNb = 0;
        _needNb = targetNeedNb;
        SetNbLabel(0, _needNb);
        gameObject.SetActive(true);
    }

    public override void Display() {
        base.Display();
        _animation.Play("Wave Tip In");
    }

    public override void Disapper() {
        base.Disapper();
        // Each index has its own out clip, such as "Wave Tip Out 2".
        _animation.Play(string.Format("Wave Tip Out {0}", index.ToString()));
    }

    public void KillEnemy(int currentKillNb) {
        _currentKillNb = currentKillNb;
        SetNbLabel(_currentKillNb, _needNb);
        // The label shows counts such as "3/5". The complete label and sound trigger only when the
        // count equals the need exactly.
        if (_currentKillNb.Equals(_needNb)) {
            nbLabel.gameObject.SetActive(false);
            completeLabel.gameObject.SetActive(true);
            Singleton<SoundManager>.main.PlaySound("game quest complete", 0.03f);
        }
    }

    void SetNbLabel(int current, int maxi) {
        nbLabel.text = string.Format("{0}/{1}", current.ToString(), maxi.ToString());
    }

    void OutAnimationOver() {
        gameObject.SetActive(false);
        _rectTransform.anchoredPosition = _originalAnchoredPosition;
    }
}
