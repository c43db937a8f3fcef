// Stand-in for the game engine (UnityEngine): AudioClip/AudioSource (print what plays), Animator, ParticleSystem, Gradient.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Length, channels, frequency and stream are ignored and no sample data exists; Unity
            // allocates a clip with that data.
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public void Play()
        {
            // Prints the clip name and pitch instead of playing sound, prints nothing without a
            // clip and ignores loop.
            if (m_Clip != null) Console.WriteLine("[audio] play " + m_Clip.name + " pitch " + m_Pitch.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        /// <summary>
        /// Only stores the value; there is no state machine, and an unknown name reads as false
        /// without Unity's warning.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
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
