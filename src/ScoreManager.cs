/*
 * Turns game events into points added through GameSceneUI.SetCurrentScore. Most results are scaled
 * by a wave factor that rises by one every ten rounds, and kill scores are also scaled by a combo
 * factor. ScoreEffect replays the panel's "Score Plus" clip by sampling it manually.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager :Singleton<ScoreManager>{
    public GameObject scorePanel;

    private Animation _animation;
    private AnimationState _animationState;
    private float _progress;

    void Awake() {
        _animation = scorePanel.GetComponent<Animation>();
    }

    public void AnimalKilled(int currentCombo, int times) {
        GameSceneUI.main.SetCurrentScore((int)((GameGrobal.animalScorePoint * times) * GetWaveDifficultyModificator() * GetComboModificator(currentCombo)));
    }

    public void AnimalKilled(int baseScore, int currentCombo, int times) {
        // Example: baseScore 10, times 2, round 12 (wave factor 2) and combo 45 (factor 2.0) give
        // 10*2*2*2.0 = 80; the float product is truncated to int.
        GameSceneUI.main.SetCurrentScore((int)((baseScore * times) * GetWaveDifficultyModificator() * GetComboModificator(currentCombo)));
    }

    public void BossDamaged(int hp) {
        GameSceneUI.main.SetCurrentScore((hp) * GetWaveDifficultyModificator());
    }

    //擊破Boss時額外獲得的分數
    public void BossBonus(int bossMaxHP) {
        GameSceneUI.main.SetCurrentScore((int)(GameGrobal.bossBonusScoreRatio * bossMaxHP));
    }

    //比賽剩餘時間的獎勵分數
    public int TimeBonus(int timeRemaining) {
        // Returns the points instead of adding them, and uses only integers: a ratio of 5, wave
        // factor 2 and 30 s give 300.
        return (GameGrobal.timeScoreRatio * GetWaveDifficultyModificator()) * timeRemaining;
    }

    /// <summary>
    /// Rounds 1-10 give 1, 11-20 give 2 and 21 gives 3; integer division truncates toward zero, so
    /// round 0 also gives 1.
    /// </summary>
    private int GetWaveDifficultyModificator() {
        //每10波分數出現一個區間成長
        return (GameManager.main.currentGameRound -1) / 10 + 1;
    }

    /// <summary>
    /// Valid argument range is over 0.
    /// Combo 0-10 : x1.0
    /// Combo 11-20 : x1.1
    /// Combo 21-30 : x1.3
    /// Combo 31-40 : x1.6
    /// Combo 41-50 : x2.0
    /// Combo 51-60 : x2.5
    /// Combo 61-70 : x3.1
    /// Combo 71-80 : x3.8
    /// Combo 81-90 : x4.6
    /// Combo 91-100 : x5.5
    /// </summary>
    private float GetComboModificator(int combo) {
        //Return default if combo out of range.
        if (combo < 0) {
            Debug.LogError("combo has a negative value.");
            return -1;
        }

        // Truncation toward zero turns combo 0 into -1/10 = 0, placing it in the same first band
        // as 1-10.
        int staticCombo = (combo - 1) / 10;

        // Adds 0.1 times a triangular number: tier 4 (combo 41-50) gives 4*5/2 = 10, so 1 + 1.0 =
        // 2.0; the product of two neighbouring integers is even, so the integer /2 loses nothing.
        return 1 + staticCombo * (staticCombo + 1) / 2 * 0.1f;
    }

    public void ScoreEffect() {
        // Stopping first makes a fresh score restart the clip from its beginning.
        StopCoroutine("PlayScorePlusAnimation");
        StartCoroutine("PlayScorePlusAnimation");
    }

    IEnumerator PlayScorePlusAnimation() {
        _animation.Play("Score Plus");
        _animationState = _animation["Score Plus"];
        _progress = 0;
        while (_progress < 1) {
            _progress += Time.deltaTime;
            // The loop lasts one second of scaled time; normalizedTime is the elapsed time divided
            // by the clip length, applied with Sample each frame.
            _animationState.normalizedTime = _progress /_animationState.length;
            _animation.Sample();
            yield return new WaitForEndOfFrame();
        }
    }
}
