// Stands in for FXVShield of the FXV shield effect asset: a shield that shows a fading hit effect
// (the asset's FXVShieldHit in src) where it is hit, and keeps the direction of its effect.
using UnityEngine;

public class FXVShield : MonoBehaviour
{
    /// <summary>
    /// Spawned at each hit; must carry an FXVShieldHit and a MeshRenderer.
    /// </summary>
    public GameObject hitPrefab;
    public float hitEffectDuration = 0.5f;
    public Vector3 shieldEffectDirection;

    public void OnHit(Vector3 hitPos, float hitScale)
    {
        GameObject hit = Instantiate(hitPrefab, hitPos, transform.rotation);
        hit.transform.localScale = Vector3.one * hitScale;
        hit.GetComponent<FXVShieldHit>().StartHitFX(hitEffectDuration);
    }

    public void SetShieldEffectDirection(Vector3 dir)
    {
        shieldEffectDirection = dir;
    }
}
