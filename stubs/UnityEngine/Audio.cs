// Stands in for the Unity engine: audio. Nothing is heard; sources, clips, the listener's volume
// and mixers keep what is set and give it back. A clip holds its samples; a source plays for its
// clip's length.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioClipLoadType
    {
        DecompressOnLoad = 0,
        Streaming = 2
    }

    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Channels;
        private int m_Frequency;
        private bool m_Stream;
        // Interleaved: samples * channels values.
        private float[] m_Data = new float[0];

        private AudioClip()
        {
        }

        public int samples
        {
            get { return m_Samples; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        public AudioClipLoadType loadType
        {
            get { return m_Stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Stream = stream;
            clip.m_Data = new float[lengthSamples * channels];
            return clip;
        }

        // Copies the clip's values from the sample at offsetSamples on, as many as fit.
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            int count = Math.Max(0, Math.Min(data.Length, m_Data.Length - start));
            Array.Copy(m_Data, start, data, 0, count);
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            int count = Math.Max(0, Math.Min(data.Length, m_Data.Length - start));
            Array.Copy(data, 0, m_Data, start, count);
            return true;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Mute;
        private float m_DopplerLevel = 1f;
        private float m_MaxDistance = 500f;
        private float m_SpatialBlend;
        private float m_Time;
        private AudioMixerGroup m_OutputAudioMixerGroup;
        private bool m_Playing;
        private float m_PlayStart;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public float dopplerLevel
        {
            get { return m_DopplerLevel; }
            set { m_DopplerLevel = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = value; }
        }

        // Where in the clip playing starts (or has got to).
        public float time
        {
            get { return isPlaying ? Time.time - m_PlayStart : m_Time; }
            set
            {
                m_Time = value;
                m_PlayStart = Time.time - value;
            }
        }

        // Set in the Inspector (by the host here).
        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        // Playing lasts from Play until Stop or until the rest of the clip has played.
        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && Time.time - m_PlayStart < m_Clip.length; }
        }

        public void Play()
        {
            m_Playing = true;
            m_PlayStart = Time.time - m_Time;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }
    }
}

namespace UnityEngine.Audio
{
    // Keeps its exposed float parameters by name.
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        private readonly AudioMixer m_AudioMixer;

        // Unity reads a mixer's groups from the mixer asset; the host makes them here.
        public AudioMixerGroup(AudioMixer audioMixer)
        {
            m_AudioMixer = audioMixer;
        }

        public AudioMixer audioMixer
        {
            get { return m_AudioMixer; }
        }
    }
}
