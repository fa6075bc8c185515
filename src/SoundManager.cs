/*
 * Keeps one sound object alive across scenes. Music plays on a dedicated BGM source, and a
 * separate cover source plays sounds above it. One-shot effects and button sounds each take a free
 * source from a pool of AudioSources gathered from a panel. Volume fades are tracked per
 * AudioSourceVolumeChangeType, so each type has at most one fade stored at a time. The sound and
 * music switches are ints in GameSave, where 0 means on. The pool arrays are filled in Start, so
 * the pool-based play methods work only after Start has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource                          bgmAudioSource;
    public AudioSource                          coverAudioSource;                     //蒙层音乐
    public Transform                            effectAudioSourcePanel;                 //短音效池
    public Transform                            buttonAudioSourcePanel;                 //按钮音效池
    public AudioClip                            mainSound;
    public AudioClip                            battleSound;
    private AudioSource[]                       effectAudioSource;                      //短音效池
    private AudioSource[]                       buttonAudioSource;                      //按钮音效池
    [HideInInspector]
    public List<AudioSource>                    loopAudioSource = new List<AudioSource>();
    private Dictionary<AudioSourceVolumeChangeType, DoEnumerator> audioSourceVolumeChangeDict = new Dictionary<AudioSourceVolumeChangeType,DoEnumerator>();

    private float                               lastPlaySoundTime;

    private float                               pitchScale = 1f;

    //避免销毁
    void Awake()
    {
        // When a later scene brings a second SoundManager, the new one destroys itself, so the
        // first instance stays and survives scene loads.
        if (FindObjectsOfType<SoundManager>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    //初始化各项数据
    void Start()
    {
        pitchScale = 1f;
        // Each pool is every AudioSource component on its panel object, and the pool lookups scan
        // these arrays.
        effectAudioSource = effectAudioSourcePanel.GetComponents<AudioSource>();
        buttonAudioSource = buttonAudioSourcePanel.GetComponents<AudioSource>();

        // With music off, the BGM source is left at volume 0 and is never started here.
        bgmAudioSource.volume = GetBGMEnabled() ? 1 : 0;
        if (GetBGMEnabled())
        {
            bgmAudioSource.Play();
        }
    }

    #region 普通播放声音
    //按键声
    public void Button()
    {
        PlaySound(PlaySoundType.Button_Normal);
    }

    public void PlaySound(PlaySoundType soundType)
    {
        // A muted game plays nothing, and the None entry has no clip to load.
        if (!GetSoundEnabled() || soundType.Equals(PlaySoundType.None))
        {
            return;
        }
        // When every button source is busy, the sound is dropped rather than cutting off one that
        // is still playing.
        AudioSource audioSource = GetButtonAudioSource();
        if (audioSource != null)
        {
            // The clip's Resources path is the enum member's name, e.g. Button_Normal loads the
            // resource named "Button_Normal".
            audioSource.clip = Resources.Load(soundType.ToString()) as AudioClip;
            audioSource.Play();
        }
    }
    /// <summary>
    /// 音效不重复播放
    /// <param name="intervale">两次音效播放间隔</param>
    /// <param name="useTimeScale">是否随着场景缩放而改变音调</param>
    /// </summary>
    public AudioSource PlaySound(string name, float intervale = 0.03f, bool useTimeScale = false)
    {
        AudioSource tempAuioSource = null;
        // Throttles effects across all callers. With the default 0.03, a call 0.02 s after the
        // last accepted one returns null. lastPlaySoundTime moves forward even when no free source
        // is found, so a full pool still starts a new interval. The method returns null when
        // muted, throttled or when every source is busy.
        if (GetSoundEnabled() && Time.time - lastPlaySoundTime > intervale)
        {
            lastPlaySoundTime = Time.time;
            tempAuioSource = GetEffectAudioSource();
            if (tempAuioSource != null)
            {
                if (useTimeScale)
                {
                    // pitchScale comes from SetTimeScale and stays within 0.6–2, so time-scaled
                    // effects speed up or slow down with the game.
                    tempAuioSource.pitch = pitchScale;
                }
                else
                {
                    tempAuioSource.pitch = 1f;
                }
                tempAuioSource.clip = (AudioClip)Resources.Load(name);
                tempAuioSource.Play();
            }
        }
        return tempAuioSource;
    }

    /// <summary>
    /// 蒙层音效播放，全局音效，在一般音乐上层
    /// </summary>
    public AudioSource PlaySoundCover(string name)
    {
        if (GetSoundEnabled())
        {
            // There is only one cover source, so a new cover sound replaces any that is still
            // playing. The source is returned even when the game is muted.
            coverAudioSource.clip = (AudioClip)Resources.Load(name);
            coverAudioSource.Play();
        }
        return coverAudioSource;
    }

    public bool GetSoundEnabled()
    { 
        // Only 0 counts as on. SetSoundEnabled writes 0 or 1.
        return Singleton<GameSave>.main.sound == 0;
    }

    public void SetSoundEnabled(bool enabled)
    {
        Singleton<GameSave>.main.sound = enabled ? 0 : 1;
    }
    #endregion

    #region BGM
    public bool GetBGMEnabled()
    {
        return Singleton<GameSave>.main.music.Equals(0);
    }

    public void SetBGMEanbled(bool enabled)
    {
        Singleton<GameSave>.main.music = enabled ? 0 : 1;
    }

    public void SetBGMPause(bool pause)
    {
        float volume = 1f;
        // While the game is still paused in scene "Demo 2", un-pausing fades the music to 0.3
        // instead of 1. Pausing always fades to 0.
        if (Application.loadedLevelName.Equals("Demo 2") && Singleton<GameSceneUI>.main.isPauseState)
        {
            volume = 0.3f;
        }
        SoundVolumeLerp(AudioSourceVolumeChangeType.BGM, bgmAudioSource, pause ? 0f : volume, 0.5f);
    }

    public void SoundVolumeLerp(AudioSourceVolumeChangeType type, AudioSource source, float volume, float changeNeedTime = 0.5f)
    {
        bool needBreak = false;
        switch (type)
        {
            case AudioSourceVolumeChangeType.BGM:
                // A BGM fade is refused when music is off, unless it fades to 0, so music can
                // always be turned down. The two game-start types are refused when sound is off,
                // and any other type is never refused.
                needBreak = !GetBGMEnabled() && !(volume == 0f);
                break;
            case AudioSourceVolumeChangeType.GameStartShowChaos:
            case AudioSourceVolumeChangeType.GameStartShowBGM:
                needBreak = !GetSoundEnabled();
                break;

        }
        if (needBreak)
        {
            return;
        }
        // A fade already running for this type is stopped first. Both callbacks passed below
        // remove the entry, which frees the key for the next fade.
        if (audioSourceVolumeChangeDict.ContainsKey(type))
        {
            audioSourceVolumeChangeDict[type].Stop();
        }
        audioSourceVolumeChangeDict.Add(type, new DoEnumerator(this, ISoundVolumeLerp(source, volume, changeNeedTime), 
            () =>
            {
                audioSourceVolumeChangeDict.Remove(type);
            },
            () =>
            {
                audioSourceVolumeChangeDict.Remove(type);
            }));
    }

    public void SoundVolumeLerp(AudioSourceVolumeChangeType type, AudioClip clip, float volume, float changeNeedTime = 0.5f)
    {
        bool needBreak = false;
        switch (type)
        {
            case AudioSourceVolumeChangeType.BGM:
                needBreak = !GetBGMEnabled() && !(volume == 0f);
                break;
            case AudioSourceVolumeChangeType.GameStartShowChaos:
            case AudioSourceVolumeChangeType.GameStartShowBGM:
                needBreak = !GetSoundEnabled();
                break;

        }
        if (needBreak)
        {
            return;
        }
        if (audioSourceVolumeChangeDict.ContainsKey(type))
        {
            audioSourceVolumeChangeDict[type].Stop();
        }
        // This overload plays the clip on a free effect source. When every source is busy, no fade
        // starts, though any earlier fade of this type has already been stopped.
        AudioSource source = GetEffectAudioSource();
        if (source == null)
        {
            return;
        }
        source.clip = clip;
        audioSourceVolumeChangeDict.Add(type, new DoEnumerator(this, ISoundVolumeLerp(source, volume, changeNeedTime),
            () =>
            {
                audioSourceVolumeChangeDict.Remove(type);
            },
            () =>
            {
                audioSourceVolumeChangeDict.Remove(type);
            }));
    }

    private IEnumerator ISoundVolumeLerp(AudioSource source, float volume, float changeNeedTime)
    {
        float progress = 0;
        float elapsedTime = 0;
        // The fade starts from the source's current volume and uses unscaled time, so it still
        // runs when Time.timeScale is 0. Example: fading from 1 to 0 over 0.5 s gives a volume of
        // 0.5 after 0.25 s. Mathf.Lerp clamps a progress above 1, so the last step lands exactly
        // on the target.
        float currentVolume = source.volume;
        if (!source.isPlaying)
        {
            source.Play();
        }
        while (progress < 1f)
        {
            elapsedTime += Time.unscaledDeltaTime;
            progress = elapsedTime / changeNeedTime;
            source.volume = Mathf.Lerp(currentVolume, volume, progress);
            yield return null;
        }
        // A fade to zero ends paused, not just silent. The next fade on that source calls Play
        // again, because isPlaying is then false.
        if (volume.Equals(0f))
        {
            source.Pause();
        }
    }


    public void ChangeBGM(BGMType type, float needTime = 0.5f)
    {
        // The volume is zeroed before the new clip is assigned, so the new music fades in from
        // silence. With music off the fade is refused and the clip stays silent. A BGMType other
        // than MAIN or BATTLE assigns a null clip.
        bgmAudioSource.volume = 0f;
        AudioClip clip = null;
        switch (type)
        {
            case BGMType.MAIN:
                clip = mainSound;
                break;
            case BGMType.BATTLE:
                clip = battleSound;
                break;
        }
        bgmAudioSource.clip = clip;
        SoundVolumeLerp(AudioSourceVolumeChangeType.BGM, bgmAudioSource, 1f, needTime);
     }
    #endregion
    #region AudioSource池
    /// <summary>
    /// Returns the first source in array order that is not playing, or null when all are busy.
    /// GetButtonAudioSource works the same way on the button pool.
    /// </summary>
    private AudioSource GetEffectAudioSource()
    {
        AudioSource soundSource = null;
        for (int i = 0; i < effectAudioSource.Length; i++)
        {
            if (!effectAudioSource[i].isPlaying)
            {
                soundSource = effectAudioSource[i];
                break;
            }
        }
        return soundSource;
    }

    private AudioSource GetButtonAudioSource()
    {
        AudioSource soundSource = null;
        for (int i = 0; i < buttonAudioSource.Length; i++)
        {
            if (!buttonAudioSource[i].isPlaying)
            {
                soundSource = buttonAudioSource[i];
                break;
            }
        }
        return soundSource;
    }
    #endregion
    #region 特殊播放连续音效
    /// <summary>
    /// Each source is listed at most once, and removing an unlisted one does nothing.
    /// </summary>
    public void AddLoopAudioSource(AudioSource audioSource)
    {
        if(!loopAudioSource.Contains(audioSource))
        {
            loopAudioSource.Add(audioSource);
        }
    }

    public void RemoveLoopAudioSource(AudioSource audioSource)
    {
        if(loopAudioSource.Contains(audioSource))
        {
            loopAudioSource.Remove(audioSource);
        }
    }
    #endregion
	/// <summary>
	/// 设置短音效播放音频
	/// </summary>
	public void SetTimeScale(float timeScale)
	{
		// The requested scale is clamped, e.g. 0.3 becomes 0.6 and 3 becomes 2. Each effect source
		// whose pitch differs then glides to the new pitch over 0.5 s.
		pitchScale = Mathf.Clamp(timeScale, 0.6f, 2f);
		effectAudioSource.ToList().ForEach(audioSource =>
		{
			if(!audioSource.pitch.Equals(pitchScale))
			{
				DoEnumerator de = new DoEnumerator(this,
				                                   Helper.FloatLerp(audioSource.pitch, pitchScale, 0.5f,
				                                                    (current, progress) =>
				   {
					audioSource.pitch = current;
				}));
			}
		});
	}

	void OnApplicationFocus(bool isFocus)
	{
		// Losing focus passes true to pause the music, and regaining focus passes false.
		HelperExptension.Pause(bgmAudioSource, !isFocus);
	}
}
