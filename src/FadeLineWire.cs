/*
 * Styles this object's LineRenderer as a black line whose alpha fades along its length. When
 * destroyed, it removes its instance ID from its building's _lineMeshDictFade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeLineWire : MonoBehaviour {
    public FactoryBuilding _myBuilding;

    public bool _fadeTowardsEnd = true;

    public void SetFade ( ) {
        transform.GetComponent<LineRenderer>( ).material = new Material( Shader.Find( "Sprites/Default" ) );
        Gradient g = new Gradient( );
        // When true, alpha is 0 up to 0.1 of the length, then rises to 1 at the end (for example
        // 0.5 at 0.55). When false the ramp is mirrored: full at the start and 0 from 0.9 on.
        if ( _fadeTowardsEnd ) {
            g.SetKeys(
                new GradientColorKey[] { new GradientColorKey( Color.black, 0.0f ), new GradientColorKey( Color.black, 1.0f ) },
                new GradientAlphaKey[] { new GradientAlphaKey( 0.0f, 0.0f ), new GradientAlphaKey( 0.0f, 0.1f ), new GradientAlphaKey( 1.0f, 1.0f ) } );
        } else {
            g.SetKeys(
                new GradientColorKey[] { new GradientColorKey( Color.black, 1.0f ), new GradientColorKey( Color.black, 0.0f ) },
                new GradientAlphaKey[] { new GradientAlphaKey( 0.0f, 1.0f ), new GradientAlphaKey( 0.0f, 0.9f ), new GradientAlphaKey( 1.0f, 0.0f ) } );
        }
        transform.GetComponent<LineRenderer>( ).colorGradient = g;
    }

    void OnDestroy ( ) {
        if ( _myBuilding != null ) {
            _myBuilding._lineMeshDictFade.Remove( transform.GetInstanceID( ) );
        }
    }
}
