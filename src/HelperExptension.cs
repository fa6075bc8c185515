/*
 * Extension helpers that let pause, resume, rescale and stop calls on DOTween tweens, AudioSource
 * and ParticleSystem return quietly when handed null or a tween that has finished. AudioSource
 * resuming also defers to the sound manager's enabled flag. Index-passing ForEach loops over
 * List<T> are included too.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 扩展工具
/// </summary>
public static class HelperExptension
{
    #region dotween动画扩展
    public static bool IsActiveAndNotComplete(this Tween tween)
    {
        // Extension methods can run on a null reference, so the null test comes first, and the
        // pause and timescale tween helpers rely on it.
        return tween != null && !tween.IsComplete();
    }
    public static void Pause(this Tween tween, bool pause)
    {
        if (tween.IsActiveAndNotComplete())
        {
            // Acts only when the state differs, so repeated calls change nothing.
            if (pause && tween.IsPlaying())
                tween.Pause();
            else if (!pause && !tween.IsPlaying())
                tween.Play();

        }
    }
    public static void SetTimeScale(this Tween tween, float timeScale)
    {
        if (tween.IsActiveAndNotComplete())
        {
            tween.timeScale = timeScale;
        }
    }
    public static void Interrupt(this Tween tween, bool complete = false)
    {
        if (tween != null)
        {
            // Unlike the helpers above, this also kills a completed tween; with complete true
            // DOTween first moves it to its end.
            tween.Kill(complete);
        }
    }
    #endregion

    #region audiosouce 扩展

    /// <summary>
    /// 暂停继续音效
    /// </summary>
    /// <param name="audio"></param>
    /// <param name="pause"></param>
    public static void Pause(this AudioSource audio, bool pause)
    { 
        if (audio == null)
            return;
        // Pausing is unconditional, but resuming waits for the sound manager's enabled flag, so
        // muted sound stays silent.
        if (pause)
            audio.Pause();
        else if (Singleton<SoundManager>.main.GetSoundEnabled())
            audio.UnPause();
    }
    #endregion


    /// <summary>
    /// Callback receives each index together with its element.
    /// </summary>
    public delegate void ForEachAction<T>(int indexKey, T indexValue);
    /// <summary>
    /// 容器拓展foreach方法，
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="foreachAction"></param>
    public static void ForEach<T>(this List<T> list, ForEachAction<T> foreachAction)
    {
        for (int i = 0; i < list.Count; i++)
        {
            foreachAction(i, list[i]);
        }
    }
    public static void ForEach<T>(this List<T> list, int startIndex, ForEachAction<T> foreachAction)
    {
        for (int i = startIndex; i < list.Count; i++)
        {
            foreachAction(i, list[i]);
        }
    }
    /// <summary>
    /// No bounds clamp: startIndex 2 with count 3 visits 2, 3 and 4, and an index past the end
    /// makes the list indexer throw.
    /// </summary>
    public static void ForEach<T>(this List<T> list, int startIndex, int count, ForEachAction<T> foreachAction)
    {
        for (int i = startIndex; i < startIndex + count; i++)
        {
            foreachAction(i, list[i]);
        }
    }




    public static void TogglePause(this AudioSource source)
    {
        if (source != null)
            if (source.isPlaying)
                source.Pause();
            else
                source.UnPause();
    }
    public static void TogglePause(this ParticleSystem particleSystem)
    {
        if (particleSystem != null)
        {
            if (particleSystem.isPlaying)
                particleSystem.Pause();
            else
                particleSystem.Play();
        }
    }
    public static void SetPauseState(this ParticleSystem particleSystem, bool pause)
    {
        if (particleSystem != null)
        {
            // Pauses only a playing system and resumes only a paused one, leaving a stopped system
            // as it is.
            if (particleSystem.isPlaying && pause)
                particleSystem.Pause();
            else if (particleSystem.isPaused && !pause)
                particleSystem.Play();
        }
    }

}
