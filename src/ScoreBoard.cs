using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour, DoTimeEvent{
    public Text backUp;
    public Text backDown;
    public Transform frontBoardPanel;

    string current;

    void Start()
    {
        Singleton<GameManager>.main.AddTimeEvent(this);
    }

    public void TurnNumber(string currentNumber) {
        int num = int.Parse(currentNumber) + 1;
        if (num > 9) { 
            num = 0;
        }
        string nextNumber = num.ToString();
        current = currentNumber;
        backUp.text = currentNumber;

        Transform boardFront = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Score Board Front", frontBoardPanel);
       
        boardFront.localScale = Vector3.one;
        boardFront.localPosition = Vector3.zero;
        boardFront.localEulerAngles = Vector3.zero;

        ScoreBoardFront b = boardFront.GetComponent<ScoreBoardFront>();
        b.Init(nextNumber, currentNumber, SetBackdownText);
    }

    void SetBackdownText() {
        backDown.text = current;
    }

    public void Pause(bool pause) {
        List<ScoreBoardFront> allFront = Helper.GetAllChildComponent<ScoreBoardFront>(frontBoardPanel, false);
        foreach (var item in allFront)
        {
            item.Pause(pause);
        }
    }

    public void Interrupt() {
        List<ScoreBoardFront> allFront = Helper.GetAllChildComponent<ScoreBoardFront>(frontBoardPanel, false);
        foreach(var item in allFront)
        {
            item.Interrupt();
        }
    }

    public void SetTimeScale(float timeScale) {
        List<ScoreBoardFront> allFront = Helper.GetAllChildComponent<ScoreBoardFront>(frontBoardPanel, false);
        foreach (var item in allFront)
        {
            item.SetTimeScale(timeScale);
        }
    }
}
