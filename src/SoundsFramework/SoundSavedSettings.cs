/*
 * Stores the Sfx, music and voice on/off flags in persisted prefs, each defaulting to on, and
 * mirrors them into the SoundManager's master mixer. Every setter saves its flag and then rewrites
 * all three mixer parameters; Initialize does the same once at startup. An enabled group's
 * parameter gets 0 dB and a disabled one -80 dB, so switching a group off silences it at the mixer
 * while its sounds keep playing.
 */
using UnityEngine;
using Zenject;

namespace SoundsFramework
{
    public class SoundSavedSettings : IInitializable
    {
        private const string SfxStatePrefsName = "IS_SFX_ENABLED";
        private const string MusicStatePrefsName = "IS_MUSIC_ENABLED";
        private const string VoiceStatePrefsName = "IS_VOICE_ENABLED";

        [Inject] private readonly SoundManager _soundManager;

        private readonly SerializedPrefsBool _soundsEnabledPrefs = new SerializedPrefsBool(SfxStatePrefsName, true);
        private readonly SerializedPrefsBool _musicEnabledPrefs = new SerializedPrefsBool(MusicStatePrefsName, true);
        private readonly SerializedPrefsBool _voiceEnabledPrefs = new SerializedPrefsBool(VoiceStatePrefsName, true);

        public bool SfxEnabled
        {
            get => _soundsEnabledPrefs.Value;
            set
            {
                _soundsEnabledPrefs.Value = value;
                RefreshMixer();
            }
        }

        public bool MusicEnabled
        {
            get => _musicEnabledPrefs.Value;
            set
            {
                _musicEnabledPrefs.Value = value;
                RefreshMixer();
            }
        }

        public bool VoiceEnabled
        {
            get => _voiceEnabledPrefs.Value;
            set
            {
                _voiceEnabledPrefs.Value = value;
                RefreshMixer();
            }
        }
        
        public void Initialize()
        {
            RefreshMixer();
        }
        
        private void RefreshMixer()
        {
            // Without a loaded mixer nothing is written; the flags still persist and reach the
            // mixer on the next setter call or Initialize.
            if (_soundManager.MasterMixer == null) return;
            // These names must match parameters exposed on the mixer asset, or SetFloat changes
            // nothing.
            _soundManager.MasterMixer.SetFloat("SfxVolume", SfxEnabled ? 0 : -80);
            _soundManager.MasterMixer.SetFloat("MusicVolume", MusicEnabled ? 0 : -80);
            _soundManager.MasterMixer.SetFloat("VoiceVolume", VoiceEnabled ? 0 : -80);
        }
    }
}
