// Stands in for the Unity engine: ParticleSystem with the modules the game uses, and
// ParticleSystemRenderer. The systems keep what is set and give it back; no particles are
// simulated or drawn. As in Unity, a module is a struct that reads and writes its system.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Systems start stopped and stay so until Play is called, while in Unity a new system
        /// plays on awake by default.
        /// </summary>
        private bool m_Playing;
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private MinMaxGradient m_StartColor = Color.white;
        private bool m_EmissionEnabled = true;
        private bool m_CollisionEnabled;
        private List<Transform> m_CollisionPlanes = new List<Transform>();
        private Vector3 m_ShapeBox = Vector3.one;
        // The colour over lifetime, kept in parts so that a copied system gets its own gradients.
        private Color m_LifetimeColor = Color.white;
        private Gradient m_LifetimeGradientMin = new Gradient();
        private Gradient m_LifetimeGradientMax = new Gradient();

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public CollisionModule collision
        {
            get { return new CollisionModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        public bool isPlaying
        {
            // Stays true until Pause or Stop, even for a system that does not loop; in Unity such
            // a system stops by itself once its duration and particles have run out.
            get { return m_Playing; }
        }

        // No particles are simulated.
        public int particleCount
        {
            get { return 0; }
        }

        // Play, Pause and Stop act on the child systems too, as in Unity.
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.m_Playing = true;
            }
        }

        public void Pause()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.m_Playing = false;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.m_Playing = false;
            }
        }

        public struct MainModule
        {
            private ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public float duration
            {
                get { return m_ParticleSystem.m_Duration; }
                set { m_ParticleSystem.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_ParticleSystem.m_Loop; }
                set { m_ParticleSystem.m_Loop = value; }
            }

            public MinMaxGradient startColor
            {
                get { return m_ParticleSystem.m_StartColor; }
                set { m_ParticleSystem.m_StartColor = value; }
            }
        }

        public struct EmissionModule
        {
            private ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }
        }

        public struct CollisionModule
        {
            private ParticleSystem m_ParticleSystem;

            internal CollisionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_CollisionEnabled; }
                set { m_ParticleSystem.m_CollisionEnabled = value; }
            }

            public void SetPlane(int index, Transform transform)
            {
                List<Transform> planes = m_ParticleSystem.m_CollisionPlanes;
                while (planes.Count <= index)
                {
                    planes.Add(null);
                }
                planes[index] = transform;
            }
        }

        public struct ShapeModule
        {
            private ParticleSystem m_ParticleSystem;

            internal ShapeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public Vector3 box
            {
                get { return m_ParticleSystem.m_ShapeBox; }
                set { m_ParticleSystem.m_ShapeBox = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            private ParticleSystem m_ParticleSystem;

            internal ColorOverLifetimeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            // The gradients given out are the system's own, so changing their keys changes the
            // system.
            public MinMaxGradient color
            {
                get
                {
                    MinMaxGradient color = m_ParticleSystem.m_LifetimeColor;
                    color.gradientMin = m_ParticleSystem.m_LifetimeGradientMin;
                    color.gradientMax = m_ParticleSystem.m_LifetimeGradientMax;
                    return color;
                }
                set
                {
                    m_ParticleSystem.m_LifetimeColor = value.color;
                    m_ParticleSystem.m_LifetimeGradientMin = value.gradientMin;
                    m_ParticleSystem.m_LifetimeGradientMax = value.gradientMax;
                }
            }
        }

        // A colour or gradients; gradient is the same as gradientMax.
        public struct MinMaxGradient
        {
            private Color m_Color;
            private Gradient m_GradientMin;
            private Gradient m_GradientMax;

            public Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public Gradient gradient
            {
                get { return m_GradientMax; }
                set { m_GradientMax = value; }
            }

            public Gradient gradientMin
            {
                get { return m_GradientMin; }
                set { m_GradientMin = value; }
            }

            public Gradient gradientMax
            {
                get { return m_GradientMax; }
                set { m_GradientMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                MinMaxGradient result = new MinMaxGradient();
                result.m_Color = color;
                return result;
            }
        }
    }

    /// <summary>
    /// Has only what Renderer gives; Unity's ParticleSystemRenderer adds its own members, such as
    /// renderMode.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
