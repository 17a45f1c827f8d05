// Stand-in for Unity's Animator (parameters, triggers, speed; no state machine),
// ParticleSystem (play state and the main module as plain values; "alive" while playing and
// for startLifetime after its duration ends; playOnAwake starts it when its object becomes active).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Ids come from this stub's own string hash, so hash values produced by Unity's
        /// Animator.StringToHash will not match these ids; compare them only with ids made here.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var ch in name) h = h * 31 + ch; return h; } }

        /// <summary>
        /// An unknown name, or a stored value of another type, gives the default here without a
        /// message. The setters also create any name they are given. Unity's Animator logs a
        /// warning for a parameter that its controller does not have.
        /// </summary>
        T Get<T>(int id) => m_Params.TryGetValue(id, out var v) && v is T t ? t : default(T);
        /// <summary>
        /// The trigger is stored as true and stays set, because no state machine here consumes it.
        /// Unity's Animator resets a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant { get => constantMax; set => constantMin = constantMax = value; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color { get => colorMax; set => colorMin = colorMax = value; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Color min, Color max) : this() { colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>Module views onto the system (structs, as in Unity; setters write through).</summary>
        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get => s.m_Duration; set => s.m_Duration = value; }
            public bool playOnAwake { get => s.m_PlayOnAwake; set => s.m_PlayOnAwake = value; }
            public MinMaxGradient startColor { get => s.m_StartColor; set => s.m_StartColor = value; }
        }

        float m_Duration = 5f;
        bool m_Loop = true, m_PlayOnAwake = true, m_Emission = true;
        MinMaxCurve m_StartLifetime = 5f, m_StartDelay = 0f;
        MinMaxGradient m_StartColor = Color.white;
        [NonSerialized] float m_PlayedAt = -1f, m_StoppedAt = -1f, m_PausedAt = -1f;

        /// <summary>As in Unity: playOnAwake systems start when their object becomes active; deactivation clears them.</summary>
        internal override void EngineActiveChanged(bool active)
        {
            if (active) { if (m_PlayOnAwake) Play(false); }
            else m_PlayedAt = m_StoppedAt = m_PausedAt = -1f;
        }

        public MainModule main => new MainModule(this);
        public bool enableEmission { get => m_Emission; set => m_Emission = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }

        float EmitEnd => m_StoppedAt >= 0f ? m_StoppedAt : m_Loop ? float.PositiveInfinity : m_PlayedAt + m_StartDelay.constant + m_Duration;
        public bool isPlaying => m_PlayedAt >= 0f && m_PausedAt < 0f && Time.time < EmitEnd + m_StartLifetime.constantMax;
        public bool isEmitting => m_PlayedAt >= 0f && m_PausedAt < 0f && Time.time < EmitEnd && m_Emission;
        public bool isPaused => m_PausedAt >= 0f;

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { if (p.m_PausedAt >= 0f && p.m_PlayedAt >= 0f) { p.m_PlayedAt += Time.time - p.m_PausedAt; p.m_PausedAt = -1f; } else if (!p.isEmitting) { p.m_PlayedAt = Time.time; p.m_StoppedAt = -1f; p.m_PausedAt = -1f; } } }
        public bool IsAlive(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.isPlaying || p.isPaused) return true; return false; }
    }
}
