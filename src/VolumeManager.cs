/*
 * Restores the saved slider values and writes each slider onto an exposed AudioMixer parameter in
 * decibels, saving it in PlayerPrefs. It plays sound effects on one AudioSource. Background music
 * follows an integer value split into five bands. Consensus updates and game state changes both
 * feed MusicChange, which restarts the music only when the band changes. Handlers are attached in
 * OnEnable and detached in OnDisable.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeManager : MonoSingleton<VolumeManager>
{
    public AudioMixer mainMixer;

    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider soundEffectsVolumeSlider;

    /// <summary>
    /// These names serve as both the mixer parameters and the PlayerPrefs keys.
    /// </summary>
    public static readonly string MASTER_VOLUME_PARAM = "Master";
    public static readonly string VOICE_OVER_VOLUME_PARAM = "VoiceOver";
    public static readonly string MUSIC_VOLUME_PARAM = "Music";
    public static readonly string SFX_VOLUME_PARAM = "SFX";

    public AudioSource audioMusicSource;
    public AudioSource audioSoundSource;

    /// <summary>
    /// Music clips are indexed by band 0 to 4, so this array needs at least five entries.
    /// </summary>
    public AudioClip[] Clips;
    public AudioClip comboClip;
    public AudioClip keyCodeClip;
    public AudioClip goodClip;
    public AudioClip perfectClip;
    public AudioClip missingClip;
    /// <summary>
    /// The value 6 lies outside the band range, so the first MusicChange always plays a clip.
    /// </summary>
    public int nowIndex = 6;
    void Start()
    {
        // set init value
        masterVolumeSlider.value = PlayerPrefs.GetFloat(MASTER_VOLUME_PARAM, 1f);
        musicVolumeSlider.value = PlayerPrefs.GetFloat(MUSIC_VOLUME_PARAM, 1f);
        soundEffectsVolumeSlider.value = PlayerPrefs.GetFloat(SFX_VOLUME_PARAM, 1f);

        // The value 50 falls in band 2, the same band the main menu uses.
        MusicChange(50);

    }

    private void OnEnable()
    {
        Manager.EventManager.ConsensusUpdateEvent += MusicChange;
        Manager.EventManager.GameStateChangeEvent += OnGameStateChange;
    }

    private void OnDisable()
    {
        Manager.EventManager.ConsensusUpdateEvent -= MusicChange;
        Manager.EventManager.GameStateChangeEvent -= OnGameStateChange;
    }

    void OnGameStateChange(Core.EGameState state)
    {
        switch (state)
        {
            case Core.EGameState.MAINUI:
            MusicChange(50);
            return;
            case Core.EGameState.INBATTLE:
            MusicChange(Manager.BattleManager.INSTANCE.Consensus);
            return;
            default:
            return;
        }
    }

    /// <summary>
    /// The bands are below 21, 21 to 40, 41 to 60, 61 to 80, and 81 or more. A value of 55 gives
    /// index 2, and a later call within the same band leaves the playing clip alone.
    /// </summary>
    void MusicChange(int value)
    {
        int index = -1;
        if (value < 21)
        {
            index = 0;
        }
        else if (value >= 21 && value < 41)
        {
            index = 1;
        }
        else if (value >= 41 && value < 61)
        {
            index = 2;
        }
        else if (value >= 61 && value < 81)
        {
            index = 3;
        }
        else if (value >= 81)
        {
            index = 4;
        }

        if (index != nowIndex)
        {
            audioMusicSource.clip = Clips[index];
            audioMusicSource.Play();

            nowIndex = index;
        }

        
    }

    public void StopMusic()
    {
        audioMusicSource.Stop();
    }
    public void StopSFX()
    {
        audioSoundSource.Stop();
    }

    /// <summary>
    /// The clip is loaded by name on every call. PlayOneShot lets effects overlap, and a missing
    /// clip only logs an error.
    /// </summary>
    public void PlayOneShotSFX(string fileName)
    {
        AudioClip clip = Core.AssetsLibrary.LoadResource<AudioClip>(Core.GameConstant.SFX_FOLDER_PATH + fileName);
        if (clip != null)
        {
            audioSoundSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("未找到音频[" + fileName + "]");
        }
    }

    public void UpdateMasterVolume(float volume)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB and 0.1 gives -20 dB.
        mainMixer.SetFloat(MASTER_VOLUME_PARAM, Mathf.Log10(volume) * 20f);

        PlayerPrefs.SetFloat(MASTER_VOLUME_PARAM, volume);

        SaveVolumeSettings();

        PlayerPrefs.Save();
    }

    public void UpdateMusicVolume(float volume)
    {
        mainMixer.SetFloat(MUSIC_VOLUME_PARAM, Mathf.Log10(volume) * 20f);

        PlayerPrefs.SetFloat(MUSIC_VOLUME_PARAM, volume);
        SaveVolumeSettings();

        PlayerPrefs.Save();
    }

    public void UpdateSoundEffectsVolume(float volume)
    {
        // One slider drives both the SFX and VoiceOver parameters, but only the SFX value is
        // saved.
        mainMixer.SetFloat(SFX_VOLUME_PARAM, Mathf.Log10(volume) * 20f);
        mainMixer.SetFloat(VOICE_OVER_VOLUME_PARAM, Mathf.Log10(volume) * 20f);

        PlayerPrefs.SetFloat(SFX_VOLUME_PARAM, volume);
        SaveVolumeSettings();

        PlayerPrefs.Save();
    }


    public void SaveVolumeSettings()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// These methods replace the clip on the shared effects source and call Play, and StopSFX halts
    /// it.
    /// </summary>
    public void PlayComboSound()
    {
        audioSoundSource.clip = comboClip;
        audioSoundSource.Play();
    }

    public void PlayKeyCodeClipSound()
    {
        audioSoundSource.clip = keyCodeClip;
        audioSoundSource.Play();
    }

    public void PlayGoodClipSound()
    {
        audioSoundSource.clip = goodClip;
        audioSoundSource.Play();
    }

    public void PlayPerfectClipSound()
    {
        audioSoundSource.clip = perfectClip;
        audioSoundSource.Play();
    }

    public void PlayMissingClipSound()
    {
        audioSoundSource.clip = missingClip;
        audioSoundSource.Play();
    }
}
