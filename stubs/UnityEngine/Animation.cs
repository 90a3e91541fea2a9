// Stands in for the Unity engine: the legacy Animation component and the Animator. Nothing moves;
// an Animation plays for its clip's length, an Animator keeps its parameters and counts its
// state's time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        // The clip's length in seconds; the stand-in's clips have no keys, so none by default.
        internal float m_Length = 0f;
    }

    public sealed class Animation : Behaviour
    {
        private AnimationClip m_Clip;
        private bool m_Playing;
        private int m_PlayFrame;
        private float m_PlayStart;

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        // Playing from Play until the clip's length has passed (and for the rest of the frame Play
        // was called in).
        public bool isPlaying
        {
            get { return m_Playing && (Time.frameCount == m_PlayFrame || Time.time - m_PlayStart < m_Clip.m_Length); }
        }

        // Plays the default clip; without one there is nothing to play.
        public bool Play()
        {
            if (m_Clip == null)
            {
                return false;
            }
            m_Playing = true;
            m_PlayFrame = Time.frameCount;
            m_PlayStart = Time.time;
            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        // The current state starts when the Animator comes into the scene and lasts this long.
        internal float m_StateLength = 1f;
        private float m_StateStart;

        internal override void OnEngineAdded()
        {
            m_StateStart = Time.time;
        }

        // normalizedTime counts the state's loops: 0.5 is half way through the first, 1 its end.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_NormalizedTime = (Time.time - m_StateStart) / m_StateLength;
            return info;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        // The stand-in has no blending: the value is taken at once.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            m_Floats[name] = value;
        }
    }
}
