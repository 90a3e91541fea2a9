/*
 * Pushes a refraction strength and shader keywords to every material on this object's renderer.
 * Initialize must run first to cache the renderer, or the other methods throw a null reference.
 */
using UnityEngine;

public class SSR : MonoBehaviour
{
    private Renderer m_Rd;
    [Range(-0.03f, 0.03f)]
    public float m_RefractionDensity = -0.03f;
    
    public void Initialize()
    {
        m_Rd = GetComponent<Renderer>();
    }

    public void UpdateSelfParameters()
    {
        // Renderer.materials returns per-renderer material instances, so these changes leave the
        // shared material assets untouched.
        Material[] mats = m_Rd.materials;
        foreach (var mat in mats)
        {
            mat.SetFloat("_Density", m_RefractionDensity);
        }
    }

    public void ApplyKeyword(string keyword, bool enable)
    {
        Material[] mats = m_Rd.materials;
        foreach (var mat in mats)
        {
            if (enable)
            {
                mat.EnableKeyword(keyword);
            }
            else
            {
                mat.DisableKeyword(keyword);
            }
        }
    }
}
