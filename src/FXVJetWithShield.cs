/*
 * Sets the shield's effect direction once, halfway between this object's right and up axes.
 */
using UnityEngine;

public class FXVJetWithShield : MonoBehaviour
{
	public FXVShield shield;
	void Start ()
	{
		shield.SetShieldEffectDirection ((transform.right + transform.up).normalized);

	}
	
	void Update ()
	{
	
	}
}
