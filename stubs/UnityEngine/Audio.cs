// Stand-in for Unity's audio: AudioClip (length from the WAV header), AudioSource (state only; plays for the
// clip's length in engine time, scaled by pitch), AudioListener (global volume/pause), and UnityEngine.Audio's
// AudioMixer/AudioMixerGroup.
// AudioMixer resource format (Resources/Sounds/MasterMixer.json, loaded by Resources.Load<AudioMixer>):
//   {"groups":["Master","Sfx","Music","Voice"],"exposed":{"SfxVolume":0,"MusicVolume":0,"VoiceVolume":0}}
// "groups" are the mixer's groups (the first is the master, the others its children); "exposed" are the
// exposed parameters with their start values (SetFloat/GetFloat work on these names only).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] d)
        {
            var clip = new AudioClip();
            int pos = 12, byteRate = 0;
            while (pos + 8 <= d.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(d, pos, 4);
                int size = BitConverter.ToInt32(d, pos + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(d, pos + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    clip.length = size / (float)byteRate;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] float m_StartedAt = -1f, m_PausedAt = -1f;
        internal override void EngineActiveChanged(bool active) { if (!active) Stop(); else if (playOnAwake && clip != null && enabled) Play(); }
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Elapsed => (m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartedAt;
        float Length => clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(pitch), 1e-4f);
        /// <summary>True from Play until the clip's length has passed in engine time (forever when looping).</summary>
        public bool isPlaying => m_StartedAt >= 0f && m_PausedAt < 0f && clip != null && (loop || Elapsed < Length) && gameObject.activeInHierarchy && enabled;
        public void Play() { m_StartedAt = Time.time; m_PausedAt = -1f; }
        public void Stop() { m_StartedAt = -1f; m_PausedAt = -1f; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> m_Exposed = new Dictionary<string, float>();

        internal static AudioMixer FromJson(string json)
        {
            var o = JObject.Parse(json); var m = new AudioMixer();
            foreach (var g in o["groups"] ?? new JArray()) m.m_Groups.Add(new AudioMixerGroup { name = (string)g, audioMixer = m });
            if (o["exposed"] is JObject ex) foreach (var p in ex.Properties()) m.m_Exposed[p.Name] = (float)p.Value;
            return m;
        }

        /// <summary>Groups whose path (Master, Master/Sfx, ...) contains the sub-path, as Unity matches.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            m_Groups.Where((g, i) => (i == 0 ? g.name : m_Groups[0].name + "/" + g.name).IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        public bool SetFloat(string name, float value) { if (!m_Exposed.ContainsKey(name)) return false; m_Exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Exposed.TryGetValue(name, out value);
    }
}
