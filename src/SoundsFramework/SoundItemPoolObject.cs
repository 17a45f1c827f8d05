/*
 * One pooled AudioSource that plays a single configured sound and then returns to the
 * SoundManager's pool. Play subscribes it to the manager's control events and ReleaseObject
 * unsubscribes, so only objects currently playing react to stop, group-state and volume requests,
 * matched by group, key or tag. Output volume is set as the item's configured volume times a
 * relative level from 0 to 1, which fades and group toggles change. Non-looping sounds release
 * themselves once the clip finishes and only then invoke the callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace SoundsFramework
{
    public class SoundItemPoolObject : MonoBehaviour
    {
        [Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        private AudioSource _audioSource;
        
        public string SoundKey { get; private set; }
        public string SoundTag { get; private set; }
        public SoundGroup SoundGroup { get; private set; }
        public bool DontDestroyOnLoad { get; private set; }
        
        private Action _callback;
        private float _volume;

        public float ClipLength => _audioSource.clip.length;

        public SoundItemPoolObject Play(SoundItem soundItem, SoundGroup soundGroup, string tag, bool isLoop,
            bool dontDestroyOnLoad, Action callback = null)
        {
            // Subscriptions are added on each Play and removed in ReleaseObject, so Play must not
            // run twice without a release in between or handlers fire twice.
            _soundManager.OnStopAllSounds += StopAllSoundsHandler;
            _soundManager.OnStopSoundGroup += StopSoundGroupHandler;
            _soundManager.OnStopSound += StopSoundHandler;
            _soundManager.OnChangeSoundGroupState += ChangeSoundGroupStateHandler;
            _soundManager.OnChangeSoundVolume += ChangeSoundVolumeHandler;

            SoundKey = soundItem.SoundId;
            SoundGroup = soundGroup;
            SoundTag = tag;
            DontDestroyOnLoad = dontDestroyOnLoad;
            _volume = soundItem.Volume;
            _callback = callback;

            var clip = _soundManager.GetClip(soundItem.SoundId);
            if (clip != null)
            {
                // Uses the first mixer group matching the group's name, e.g. SoundGroup.Music
                // looks up "Music".
                _audioSource.outputAudioMixerGroup = _soundManager.MasterMixer.FindMatchingGroups(soundGroup.ToString())[0];
                _audioSource.clip = clip;
                _audioSource.loop = isLoop;
                // Starts at full relative level, so the source plays at the item's configured
                // volume.
                SetVolume(1);
                if (!isLoop)
                {
                    StartCoroutine(EndSound(clip.length));
                }
                _audioSource.Play();
            }
            else
            {
                Debug.LogFormat("Start sound with null clip: {0}", soundItem.SoundId);
                // Releasing here clears the callback, so a failed start never calls it.
                ReleaseObject();
            }

            return this;
        }

        private void SetVolume(float volume)
        {
            // Clamps the relative level before scaling, e.g. item volume 0.5 with level 0.8 gives
            // 0.4, and level 1.3 gives 0.5.
            _audioSource.volume = Mathf.Clamp01(volume) * _volume;
        }

        /// <summary>
        /// The level SetVolume last set, before the item volume scales it.
        /// </summary>
        private float RelativeVolume => _volume > 0 ? _audioSource.volume / _volume : 0;

        private void Stop(float time)
        {
            // Fades from the current level to silent over the given time, then stops and returns
            // to the pool; negative times become zero. The clip's end then releases nothing.
            StopAllCoroutines();
            // The getter reads the current relative level, so a fade already in progress continues
            // smoothly from where it is.
            DOTween.To(() => RelativeVolume, SetVolume, 0, Mathf.Clamp(time, 0f, float.MaxValue))
                .OnComplete(() =>
                {
                    _audioSource.Stop();
                    ReleaseObject();
                });
        }

        private IEnumerator EndSound(float clipLength)
        {
            yield return new WaitForSeconds(clipLength);
            // Waits past the clip length until the source has actually stopped, which covers
            // playback that started late or was paused.
            while (_audioSource.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }

            // Reached only at the natural end; Stop and ReleaseObject stop this coroutine first,
            // so those paths skip the callback.
            _callback?.Invoke();
            ReleaseObject();
        }

        public void ReleaseObject()
        {
            // Detaches from every manager event so an idle pooled object ignores later stop and
            // volume requests.
            _soundManager.OnStopAllSounds -= StopAllSoundsHandler;
            _soundManager.OnStopSoundGroup -= StopSoundGroupHandler;
            _soundManager.OnStopSound -= StopSoundHandler;
            _soundManager.OnChangeSoundGroupState -= ChangeSoundGroupStateHandler;
            _soundManager.OnChangeSoundVolume -= ChangeSoundVolumeHandler;

            _callback = null;
            _audioSource.clip = null;
            // Stops a pending EndSound so it cannot invoke the callback or release the object a
            // second time.
            StopAllCoroutines();
            _soundManager.ReleaseSound(this);
        }

        private void StopAllSoundsHandler()
        {
            // A zero-time stop still goes through the tween and completes on its update rather
            // than inside this call.
            Stop(0f);
        }

        private void StopSoundGroupHandler(SoundGroup soundGroup)
        {
            if (SoundGroup == soundGroup)
            {
                Stop(0f);
            }
        }

        private void StopSoundHandler(SoundKeyType keyType, string key, float time)
        {
            // A key request matches SoundKey only and a tag request SoundTag only, so "music" as a
            // key never stops a track tagged "music".
            if ((keyType == SoundKeyType.key && key == SoundKey)
                || (keyType == SoundKeyType.tag && key == SoundTag))
            {
                Stop(time);
            }
        }

        private void ChangeSoundGroupStateHandler(SoundGroup soundGroup, bool state)
        {
            if (SoundGroup == soundGroup)
            {
                // Jumps straight to 0 or 1, replacing any level a previous volume fade left.
                SetVolume(state ? 1 : 0);
            }
        }

        private void ChangeSoundVolumeHandler(SoundKeyType keyType, string key, float volume, float time)
        {
            if ((keyType == SoundKeyType.key && key == SoundKey)
                || (keyType == SoundKeyType.tag && key == SoundTag))
            {
                // Targets above 1 end at full item volume, because SetVolume clamps every step.
                DOTween.To(() => RelativeVolume, SetVolume, volume, time);
            }
        }
    }
}
