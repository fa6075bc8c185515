/*
 * Drives a flip-digit score board. TurnNumber sets the back texts and spawns a pooled front that
 * flips over them, and the front calls SetBackdownText when it is done. The board registers with
 * GameManager as a time event and passes Pause, Interrupt and SetTimeScale to the ScoreBoardFront
 * components Helper finds under frontBoardPanel.
 */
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
        // Digits wrap from 9 to 0; int.Parse throws on text that is not an integer.
        int next = int.Parse(currentNumber) + 1;
        if (next > 9) { 
            next = 0;
        }
        string nextNumber = next.ToString();
        current = currentNumber;
        backUp.text = currentNumber;

        Transform boardFront = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("Score Board Front", frontBoardPanel);
       
        // A pooled front may keep an old transform, so its scale, position and rotation are reset.
        boardFront.localScale = Vector3.one;
        boardFront.localPosition = Vector3.zero;
        boardFront.localEulerAngles = Vector3.zero;

        ScoreBoardFront front = boardFront.GetComponent<ScoreBoardFront>();
        // For "7", the front face shows "8" and its back shows "7"; when the flip ends, backDown
        // receives whatever current holds at that moment.
        front.Init(nextNumber, currentNumber, SetBackdownText);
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
