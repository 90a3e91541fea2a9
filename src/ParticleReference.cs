using UnityEngine;

/// <summary>
/// Points a pooled puff object at the particle system it plays.
/// </summary>
public class ParticleReference : MonoBehaviour
{
    public ParticleSystem _myParticle;
}
