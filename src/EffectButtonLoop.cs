/*
 * Drives a particle system's emission from a UI toggle: emission starts off, offOnButton copies
 * the toggle's state onto it, and the named key flips the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectButtonLoop : MonoBehaviour
{
    public string button;
    public Toggle myToggle;
    public ParticleSystem ps;

    void Start()
    {
        ps = ps.GetComponent<ParticleSystem>();
        var em = ps.emission;
        em.enabled = false;
    }

    public void offOnButton()
    {
        var em = ps.emission;
        if(myToggle.isOn){
            em.enabled = true;}
        else
        {
            em.enabled = false;}
    }

    void Update()
    {
        // An empty key name turns the keyboard shortcut off.
        if(button == string.Empty){
            //do nothing
        }
        else if(Input.GetKeyDown(button))
        {
            myToggle.isOn = !myToggle.isOn;
        }

    }
}
