// Stand-in for the game engine (UnityEngine): AudioClip/AudioSource (print what plays), Animator, ParticleSystem, Gradient.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool playing;
        float startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying
        {
            get
            {
                return playing && m_Clip != null && (m_Loop || Time.unscaledTime - startedAt < m_Clip.length / Math.Max(Math.Abs(m_Pitch), 1e-3f));
            }
        }

        static void Print(AudioClip clip, float pitch)
        {
            Console.WriteLine("[audio] play " + clip.name + " pitch " + pitch.ToString(CultureInfo.InvariantCulture));
        }

        public void Play()
        {
            if (m_Clip == null) return;
            Print(m_Clip, m_Pitch);
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Print(clip, m_Pitch);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        T Get<T>(string name) => parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
    }

    [Serializable]
    public class Gradient { }

    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxGradient m_ColorOverLifetime;

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] Gradient m_Gradient;

            public MinMaxGradient(Gradient gradient) => m_Gradient = gradient;

            public Gradient gradient { get => m_Gradient; set => m_Gradient = value; }

            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient color
            {
                get { return system.m_ColorOverLifetime; }
                set { system.m_ColorOverLifetime = value; }
            }
        }
    }
}
