/*
 * Plays configured sounds through a pool of SoundItemPoolObject components and caches one
 * AudioClip per SoundItem, preloading only items whose Scenes list the level being loaded. Stop,
 * group on/off and volume requests are not applied here: they are raised as events that each
 * playing pool object subscribes to and answers itself. Group on/off flags live in
 * SoundSavedSettings, and the setters here also raise the state event. A language change stops
 * voice and reloads every cached clip from the new language folder. A level load releases
 * non-persistent sounds and drops clips the next level doesn't list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoundsFramework;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// PlayMusic passes this as the tag, so StopSound(SoundKeyType.tag, MusicTag, time) stops or
    /// fades every music track at once.
    /// </summary>
    public const string MusicTag = "music";
    
    public const string SoundsFolderPath = "Resources/Sounds";
    private const string SoundItemObjectPrefabPath = "Sounds/SoundItemPoolObject";
    private const string MasterMixerPath = "Sounds/MasterMixer";
    
    /// <summary>
    /// Loaded in Awake; pool objects pick their output group from it and SoundSavedSettings writes
    /// the group volumes into it.
    /// </summary>
    public AudioMixer MasterMixer { get; private set; }
    
    /// <summary>
    /// Each event starts with an empty handler, so the public methods below can invoke them without
    /// a null check.
    /// </summary>
    public event Action OnStopAllSounds = () => { };
    public event Action<SoundGroup> OnStopSoundGroup = soundGroup => { };
    public event Action<SoundKeyType, string, float> OnStopSound = (soundKeyType, key, time) => { };
    public event Action<SoundGroup, bool> OnChangeSoundGroupState = (soundGroup, state) => { };
    public event Action<SoundKeyType, string, float, float> OnChangeSoundVolume = (soundKeyType, key, volume, time) => { };

    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly Localization.ILocalizationController _localizationController;
    [Inject] private readonly LevelChanger _levelCanger;
    [Inject] private readonly SoundSavedSettings _savedSettings;

    /// <summary>
    /// Built in Awake from the SoundItemPoolObject prefab; holds both idle and currently playing
    /// objects.
    /// </summary>
    private GenericPool<SoundItemPoolObject> _soundItemPool;
    /// <summary>
    /// Keyed by SoundItem reference from _soundsDictionary; a value can be null when Resources.Load
    /// found no clip, and the key then still counts as loaded.
    /// </summary>
    private Dictionary<SoundItem, AudioClip> _clipsData = new Dictionary<SoundItem, AudioClip>();
    /// <summary>
    /// Config entries searched linearly by SoundId; with duplicate ids the first entry wins.
    /// </summary>
    private List<SoundItem> _soundsDictionary = new List<SoundItem>();

    /// <summary>
    /// The settings setter persists the flag and updates the mixer; the event then lets playing Sfx
    /// objects set their own level to 0 or full.
    /// </summary>
    private bool SoundsEnabled
    {
        get => _savedSettings.SfxEnabled;
        set
        {
            _savedSettings.SfxEnabled = value;
            OnChangeSoundGroupState?.Invoke(SoundGroup.Sfx, value);
        }
    }

    private bool MusicEnabled
    {
        get => _savedSettings.MusicEnabled;
        set
        {
            _savedSettings.MusicEnabled = value;
            OnChangeSoundGroupState?.Invoke(SoundGroup.Music, value);
        }
    }

    private bool VoiceEnabled
    {
        get => _savedSettings.VoiceEnabled;
        set
        {
            _savedSettings.VoiceEnabled = value;
            OnChangeSoundGroupState?.Invoke(SoundGroup.Voice, value);
        }
    }

    private void OnEnable()
    {
        _localizationController.OnLocalizationChange += LocalizationChangeHandler;
        _levelCanger.OnStartLoad += StartLoadHandler;
        _levelCanger.OnEndLoad += EndLoadHandler;
    }

    private void OnDisable()
    {
        _localizationController.OnLocalizationChange -= LocalizationChangeHandler;
        _levelCanger.OnStartLoad -= StartLoadHandler;
        _levelCanger.OnEndLoad -= EndLoadHandler; 
    }

    private void Awake()
    {
        // An absent config gives an empty list, so every play request then returns silently.
        _soundsDictionary = SoundConfigLoader.LoadConfig();
        
        _soundItemPool = _diContainer.Instantiate<GenericPool<SoundItemPoolObject>>(new object[] 
        {
            Resources.Load(SoundItemObjectPrefabPath) as GameObject, 5, transform
        });
        MasterMixer = Resources.Load<AudioMixer>(MasterMixerPath);
    }

    /// <summary>
    /// Voice clips are language-specific, so running voice is stopped before the cache is reloaded
    /// under the new language code.
    /// </summary>
    private void LocalizationChangeHandler(string languageCode)
    {
        StopSoundGroup(SoundGroup.Voice);
        RefreshSounds();
    }

    private void StartLoadHandler(LevelId levelId)
    {
        // Only sounds played with dontDestroyOnLoad survive a level change; PlayMusic always sets
        // it, so music keeps playing.
        _soundItemPool.GetAllActiveObjects().Where(a => !a.DontDestroyOnLoad).ToList().ForEach(a =>
        {
            a.ReleaseObject();
        });

        // Scenes returns a copy on each access, so this filter allocates one list per item.
        var nextSceneSounds = _soundsDictionary.Where(a => a.Scenes.Contains(levelId)).ToList();
        // Materialised first because removing keys from _clipsData while enumerating it would
        // throw. Example: a cached item listing only Menu is dropped when Level1 starts loading;
        // EndLoadHandler then loads the items listing Level1.
        var soundsToDrop = _clipsData.Where(a => !nextSceneSounds.Contains(a.Key)).ToList();
        soundsToDrop.ForEach(a =>
        {
            _clipsData.Remove(a.Key);
        });
    }

    private void EndLoadHandler(LevelId levelId)
    {
        var nextSceneSounds = _soundsDictionary.Where(a => a.Scenes.Contains(levelId)).ToList();
        nextSceneSounds.ForEach(LoadSound);
    }

    private void LoadSound(SoundItem soundItem)
    {
        // Skips items already cached, including those cached with a null clip, so a missing asset
        // is not retried.
        if (!_clipsData.ContainsKey(soundItem))
        {
            _clipsData.Add(soundItem, LoadAudioClip(soundItem));
        }
    }

    private void RefreshSounds()
    {
        // A new dictionary is filled and swapped in because replacing values while enumerating
        // _clipsData is not allowed.
        var clipsData = new Dictionary<SoundItem, AudioClip>(); 
        foreach (var clip in _clipsData)
        {
            clipsData.Add(clip.Key, LoadAudioClip(clip.Key));
        }
        _clipsData = clipsData;
    }

    public AudioClip GetClip(string key)
    {
        var soundItem = _soundsDictionary.FirstOrDefault(a => a.SoundId == key);
        // Returns null both for unknown keys and for known items that are not cached.
        return soundItem != null && _clipsData.TryGetValue(soundItem, out var clip) ? clip : null;
    }

    private SoundItemPoolObject GetActiveSound(string key)
    {
        var activeObjects = _soundItemPool.GetAllActiveObjects();
        if (activeObjects.IsNullOrEmpty()) return null;
        // Returns the first active object with this key, even when several copies of the sound are
        // playing.
        var activeObject = activeObjects.FirstOrDefault(a => a.SoundKey == key);
        return activeObject != null ? activeObject : null;
    }

    public void PlaySound(string key, SoundGroup soundGroup, string tagToStop, bool isLoop,
            bool dontDestroyOnLoad, Action callback)
    {
        // Empty or unknown keys are ignored without logging.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        var soundInfo = _soundsDictionary.FirstOrDefault(a => a.SoundId == key);
        if (soundInfo == null)
        {
            return;
        }

        // Plays sounds on demand even when their level did not preload them; the clip stays cached
        // until a level load drops it.
        if (!_clipsData.ContainsKey(soundInfo))
        {
            LoadSound(soundInfo);
        }

        var soundsObj = _soundItemPool.GetObjectFromPool();
        // tagToStop becomes the object's SoundTag; if the cached clip is null the object logs and
        // releases itself at once.
        soundsObj.Play(soundInfo, soundGroup, tagToStop, isLoop, dontDestroyOnLoad, callback);
    }

    public void PlaySfx(string key, string tagToStop = "", Action callback = null,
        bool isLoop = false, bool dontDestroyOnLoad = false)
    {
        PlaySound(key, SoundGroup.Sfx, tagToStop, isLoop, dontDestroyOnLoad, callback);
    }

    public void PlayVoice(string key, string tagToStop = "", Action callback = null)
    {
        PlaySound(key, SoundGroup.Voice, tagToStop, false, false, callback);
    }

    public void PlayMusic(string key)
    {
        PlaySound(key, SoundGroup.Music, MusicTag, true, true, null);
    }

    public void StopAll()
    {
        OnStopAllSounds();
    }

    public void StopSoundGroup(SoundGroup soundGroup)
    {
        OnStopSoundGroup(soundGroup);
    }

    public void StopSound(SoundKeyType keyType, string value, float time = 0)
    {
        OnStopSound(keyType, value, time);
    }

    /// <summary>
    /// Flips the flag and returns the new state; a group outside these three cases returns true
    /// with nothing changed.
    /// </summary>
    public bool SwitchSoundGroupState(SoundGroup @group)
    {
        switch (@group)
        {
            case SoundGroup.Sfx:
                SoundsEnabled = !SoundsEnabled;
                return SoundsEnabled;
            case SoundGroup.Music:
                MusicEnabled = !MusicEnabled;
                return MusicEnabled;
            case SoundGroup.Voice:
                VoiceEnabled = !VoiceEnabled;
                return VoiceEnabled;
        }

        return true;
    }

    public void ChangeSoundVolume(SoundKeyType keyType, string key, float volume, float time)
    {
        OnChangeSoundVolume(keyType, key, volume, time);
    }

    public bool IsPlayed(string key)
    {
        return GetActiveSound(key) != null;
    }

    public bool IsPlayedTag(string tag)
    {
        var activeObjects = _soundItemPool.GetAllActiveObjects();
        if (activeObjects.IsNullOrEmpty()) return false;
        var activeObject = activeObjects.FirstOrDefault(a => a.SoundTag == tag);
        return activeObject != null;
    }

    public float GetClipLength(string key)
    {
        var sound = GetActiveSound(key);
        // Returns 0 when no sound with this key is currently playing.
        return sound != null ? sound.ClipLength : 0;
    }

    public bool GetSoundGroupState(SoundGroup @group)
    {
        switch (@group)
        {
            case SoundGroup.Sfx:
                return SoundsEnabled;
            case SoundGroup.Music:
                return MusicEnabled;
            case SoundGroup.Voice:
                return VoiceEnabled;
        }

        return true;
    }

    public bool IsClipExists(string key)
    {
        var soundInfo = _soundsDictionary.FirstOrDefault(a => a.SoundId == key);
        // Loads through Resources on every call and does not cache the result.
        return soundInfo != null && LoadAudioClip(soundInfo) != null;
    }

    public void ReleaseSound(SoundItemPoolObject soundItemObject)
    {
        // Objects the pool does not know are ignored, so repeated releases are harmless here.
        if (_soundItemPool.IsObjectExistInPool(soundItemObject))
        {
            _soundItemPool.ReleaseObject(soundItemObject);
        }
    }

    private AudioClip LoadAudioClip(SoundItem soundItem)
    {
        // Swaps the "/ru/" path segment for the current language, e.g. "Sounds/Voice/ru/hi" with
        // code "en" loads "Sounds/Voice/en/hi"; paths without that segment load unchanged. The
        // as-cast gives null for a missing asset or a non-clip.
        var clipPath = soundItem.ClipResourcesPath.Replace("/ru/", $"/{_localizationController.CurrentLanguageCode}/");
        return (Resources.Load(clipPath) as AudioClip);
    }
}
