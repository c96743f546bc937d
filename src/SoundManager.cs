/*
 * Central audio singleton with three paths. Music goes through one AudioSource that remembers each
 * track's position; one-shot effects go through an in-game and an interface AudioSource. Pooled
 * Sound instances are taken from a SoundPool per PoolType and handed back after their clip length.
 * The music and effects switches live in PlayerPrefs, where 1 is on and a missing key counts as
 * on. EnableMusic and EnableSFX store them, set source volumes and raise static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour {
    public static SoundManager instance;

    /// <summary>
    /// Indexed by casting PoolType, so entry 0 must be the UI pool and entry 1 the Game pool.
    /// </summary>
    public List<SoundPool> pools;

    public AudioSource musicAudioSource;
    public AudioSource sfxInGameAudioSource;
    public AudioSource sfxUserInterfaceAudioSource;

    public List<MusicItem> musicItems = new List<MusicItem>();

    /// <summary>
    /// lastTime is the position saved when the track was last left, and FromLast reads it.
    /// </summary>
    [Serializable]
    public class MusicItem {
        public MusicType musicType;
        public AudioClip audioClip;
        [HideInInspector]
        public float lastTime;
    }

    public delegate void OnEnabledHandler(bool enabled);
    public static event OnEnabledHandler OnMusicEnabled;
    public static event OnEnabledHandler OnSFXEnabled;

    [HideInInspector]
    public PoolType poolType;

    private MusicItem currentMusicItem;

    /// <summary>
    /// Sets where a new track starts: at zero, at the position the source had on the previous
    /// track, or at the new track's own saved position.
    /// </summary>
    public enum PlaybackPoint {
        FromStart,
        FromCurrent,
        FromLast
    }

    /// <summary>
    /// Holds only the sounds from the latest PauseSound call.
    /// </summary>
    private List<Sound> pausedSounds = new List<Sound>();

    public enum PoolType {
        UI,
        Game
    }
    
    void Awake() {
        // Set in Awake so other components can use it from their Start; the static helpers do
        // nothing while it is null.
        instance = this;
    }
    
    // Use this for initialization
    void Start () {
        // Writing the saved switches back applies them to source volumes and pools, and raises
        // both events.
        EnableMusic(IsMusicEnabled());
        EnableSFX(IsSFXEnabled());
    }
    
    // Update is called once per frame
    void Update () {
        if (currentMusicItem != null)
        {
            // The intro sting is the only non-looping track, so once it stops, the main menu music
            // starts from zero.
            if (currentMusicItem.musicType == MusicType.IntroSting && !musicAudioSource.isPlaying)
            {
                PlayMusic(MusicType.MainMenu, PlaybackPoint.FromStart);
            }
        }
    }

    public static void AddMusicEnabledHandler(OnEnabledHandler handler)
    {
        OnMusicEnabled += handler;
        // Without an instance, the handler is only added and first hears the state when the event
        // is next raised.
        if(instance != null)
        {
            handler(instance.IsMusicEnabled());
        }
    }

    public static void RemoveMusicEnabledHandler(OnEnabledHandler handler)
    {
        OnMusicEnabled -= handler;
    }

    public static void AddSFXEnabledHandler(OnEnabledHandler handler)
    {
        OnSFXEnabled += handler;
        // Called even with no instance, when IsSFXEnabled answers false, so an early listener
        // hears off until EnableSFX or RefreshSFXEnabled raises the event.
        handler(IsSFXEnabled());
    }

    public static void RemoveSFXEnabledHandler(OnEnabledHandler handler)
    {
        OnSFXEnabled -= handler;
    }

    public bool IsMusicEnabled()
    {
        // Any stored value other than 1 counts as off.
        int enabled = PlayerPrefs.GetInt(Const.music, 1);
        return (enabled == 1) ? true : false;
    }

    public void EnableMusic(bool enable)
    {
        PlayerPrefs.SetInt(Const.music, enable ? 1 : 0);
        // Muting is by volume, so the track keeps playing and its position keeps moving.
        musicAudioSource.volume = enable ? 1 : 0;
        RefreshMusicEnabled();
    }

    public void RefreshMusicEnabled()
    {
        if(OnMusicEnabled != null)
        {
            OnMusicEnabled(IsMusicEnabled());
        }
    }

    public MusicType GetCurrentMusicType()
    {
        if(currentMusicItem != null)
        {
            return currentMusicItem.musicType;
        }
        else
        {
            return MusicType.MainMenu;
        }
    }

    public static bool IsSFXEnabled()
    {
        if (instance)
        {
            int enabled = PlayerPrefs.GetInt(Const.fx, 1);
            return (enabled == 1) ? true : false;
        }
        else
        {
            return false;
        }
    }

    public void EnableSFX(bool enable)
    {
        PlayerPrefs.SetInt(Const.fx, enable ? 1 : 0);

        // Turning effects off stops every playing pooled sound before muting, since a mute alone
        // only blocks new Play calls.
        if (enable)
        {
            instance.UnMutePool(PoolType.UI);
            instance.UnMutePool(PoolType.Game);
        }
        else
        {
            instance.StopAllInPool(PoolType.UI);
            instance.MutePool(PoolType.UI);
            instance.StopAllInPool(PoolType.Game);
            instance.MutePool(PoolType.Game);
        }

        sfxInGameAudioSource.volume = enable ? 1 : 0;
        sfxUserInterfaceAudioSource.volume = enable ? 1 : 0;
        RefreshSFXEnabled();
    }

    public void RefreshSFXEnabled()
    {
        if(OnSFXEnabled != null)
        {
            OnSFXEnabled(IsSFXEnabled());
        }
    }

	/// <summary>
	/// Does nothing when there is no instance or when type is neither InGame nor UserInterface;
	/// volumeScale is relative to the source volume, which is 0 while effects are off.
	/// </summary>
	public static void PlaySFX(AudioClip clip, SFX type, float volumeScale = 1.0f)
	{
        if(instance != null)
        {
            if (type == SFX.InGame)
            {
                instance.sfxInGameAudioSource.PlayOneShot(clip, volumeScale);
            }
            else if(type == SFX.UserInterface)
            {
                instance.sfxUserInterfaceAudioSource.PlayOneShot(clip, volumeScale);
            }
        }
	}

    public static void PlayRandomSFX(AudioClip[] clips, SFX type)
    {
        // An empty array plays nothing; the int Range excludes its upper bound, so any index from
        // 0 to Length - 1 can be chosen.
        if (clips.Length > 0)
        {
            PlaySFX(clips[UnityEngine.Random.Range(0, clips.Length)], type);
        }
    }

    public bool IsMuted(PoolType _pool)
    {
        return !pools[(int)_pool].CanPlay;
    }

    public static void PlayMusic(MusicType type, PlaybackPoint playbackPoint)
    {
        if(instance != null)
        {
            // With Ultra mode on, every track except the Ultra one plays at half pitch; the pitch
            // is set before the track switch.
            if(type != MusicType.Game_ULTRA && UltraxModeManager.IsUltraxModeEnabled())
            {
                instance.musicAudioSource.pitch = 0.5f;
            }
            else
            {
                instance.musicAudioSource.pitch = 1;
            }

            instance.PlayMusicInternal(type, playbackPoint);
        }
    }

    public static void StopMusic()
    {
        if(instance != null)
        {
            // The position is saved first so a later FromLast can resume here.
            instance.UpdateCurrentMusicItemLastTime();
            instance.musicAudioSource.Stop();
        }
    }

    private MusicItem GetMusicItem(MusicType type)
    {
        foreach(MusicItem item in musicItems)
        {
            if(item.musicType == type)
            {
                return item;
            }
        }

        // An unknown type is logged and falls back to the first item; an empty list throws here.
        DebugOnly.LogError("SoundManager: Unable to find music clip for " + type.ToString());
        return musicItems[0];
    }

    private void UpdateCurrentMusicItemLastTime()
    {
        if(musicAudioSource.isPlaying && currentMusicItem != null)
        {
            currentMusicItem.lastTime = musicAudioSource.time;
        }
    }

    private void PlayMusicInternal(MusicType type, PlaybackPoint playbackPoint)
    {
        // Read before the clip changes, so FromCurrent carries the old track's position over:
        // leaving one track at 42.5 s starts the next at 42.5 s.
        float newPlaybackPoint = musicAudioSource.time;

        MusicItem item = GetMusicItem(type);

        // Saves the outgoing track's position while its clip is still assigned.
        UpdateCurrentMusicItemLastTime();

        musicAudioSource.clip = item.audioClip;
        // Only the intro sting stops by itself, which Update uses to move on to the menu music.
        musicAudioSource.loop = (type != MusicType.IntroSting) ? true : false;
        if(!musicAudioSource.isPlaying)
        {
            musicAudioSource.Play();
        }

        if(playbackPoint == PlaybackPoint.FromCurrent)
        {
            musicAudioSource.time = newPlaybackPoint;
        }
        else if(playbackPoint == PlaybackPoint.FromLast)
        {
            musicAudioSource.time = item.lastTime;
        }
        else if(playbackPoint == PlaybackPoint.FromStart)
        {
            musicAudioSource.time = 0;
        }

        currentMusicItem = item;
    }

    public void Play(PoolType _pool, SoundType _soundType, bool onlyAllowOneInstance = false)
    {
        // A muted pool drops the request without a sound.
        if (!pools[(int)_pool].CanPlay)
            return;

        Sound sound;
        // GetSound takes the instance out of the free list; with none free, nothing plays.
        if (pools[(int)_pool].GetSound(_soundType, out sound))
        {
            if (!onlyAllowOneInstance)
            {
                sound.Play();
                // The instance goes back to the free list after its clip length in scaled time.
                StartCoroutine(ReturnToPool(sound, _pool));
            }
            else
            {
                // With no pool given, the check looks for a playing instance of this type in every
                // pool.
                if (!isInstancePlaying(_soundType))
                {
                    sound.Play();
                    StartCoroutine(ReturnToPool(sound, _pool));
                }
            }
        }
    }

    /// <summary>
    /// Sets the volume on every matching instance under the pool, then on the matching library
    /// entries.
    /// </summary>
    public void ChangeVolume(PoolType _pool, SoundType _soundType, float _volume)
    {
        List<Sound> sounds;
        if (pools[(int)_pool].GetSounds(_soundType, out sounds))
        {
            foreach (Sound sound in sounds)
            {
                sound.GetComponent<AudioSource>().volume = _volume;
            }
        }

        foreach (Sound sound in pools[(int)_pool].soundLibrary)
        {
            if (sound.soundType == _soundType)
            {
                sound.GetComponent<AudioSource>().volume = _volume;
            }
        }
    }

    public void Stop(PoolType _pool, SoundType _soundType)
    {
        pools[(int)_pool].Stop(_soundType);
    }

    public void StopAllInPool(PoolType _pool)
    {
        pools[(int)_pool].StopAndReturnAll();
    }

    private IEnumerator ReturnToPool(Sound sound, PoolType _pool)
    {
        yield return new WaitForSeconds(sound.sound.clip.length);
        pools[(int)_pool].ReturnSound(sound);
    }

    public bool isInstancePlaying(SoundType _soundType, PoolType? _pool = null)
    {
        bool isPlaying = false;

        // With a pool given, only that pool is asked; otherwise any playing instance in any pool
        // counts.
        if (_pool != null)
        {
            isPlaying = pools[(int)_pool].isInstancePlaying(_soundType);
        }
        else
        {
            if (pools.Count > 0)
            {
                foreach(SoundPool pool in pools)
                {
                    if(pool.isInstancePlaying(_soundType))
                        isPlaying = true;
                }
            }
        }

        return isPlaying;
    }

    public void ChangePitch(float pitch, PoolType _poolType)
    {
        pools[(int)_poolType].ChangePoolPitch(pitch);
    }

    public void MutePool(PoolType _pool)
    {
        pools[(int)_pool].MutePool();
    }

    public void UnMutePool(PoolType _pool)
    {
        pools[(int)_pool].UnMutePool();
    }

    public void PauseSound(List<SoundType> _soundTypes, PoolType _poolType)
    {
        // A new list replaces the last batch, so UnPauseSounds only covers this call.
        pausedSounds = new List<Sound>();

        List<Sound> soundToBePaused = new List<Sound>();
        // The pool's instances and library lists overlap, so one sound may appear twice; a second
        // Pause on an already-paused sound finds it not playing.
        if (pools[(int)_poolType].GetSounds(_soundTypes, out soundToBePaused))
        {
            foreach (Sound sound in soundToBePaused)
            {
                DebugOnly.Log(sound.name);
                if (sound.sound.isPlaying)
                {
                    DebugOnly.Log(sound.name + " is playing");
                    sound.sound.Pause();
                    pausedSounds.Add(sound);
                }
            }
        }
    }

    public void UnPauseSounds()
    {
        DebugOnly.Log("Unpause sounds: " + pausedSounds.Count + " sounds paused");
        // Each remembered sound is played again through Sound.Play; the pool mute is not
        // consulted.
        foreach (Sound sound in pausedSounds)
        {
            sound.Play();
        }
    }
}
