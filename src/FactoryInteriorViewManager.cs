/*
 * Holds factories keyed by integer ID and switches their meshes together. SetRenderingInterior
 * passes the flag to each processed building's MeshSwitch and hides its four interior wall
 * renderers, whatever the flag is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryInteriorViewManager : MonoBehaviour {
    public Dictionary<int, FactoryBuilding> _factoryCollection = new Dictionary<int, FactoryBuilding>( );

    /// <summary>
    /// Example: with keys 3 and 7 and "7" passed, only factory 3 is switched and has its interior
    /// walls hidden. Factory 7 is left as it is.
    /// </summary>
    public void SetRenderingInterior ( bool value, string currentlySelectedFactoryID = "none" ) {
        if ( currentlySelectedFactoryID != "none" ) {
            // Any string other than "none" must parse as an int, or int.Parse throws a
            // FormatException.
            int selectedFactoryID = int.Parse( currentlySelectedFactoryID );
            foreach ( int key in _factoryCollection.Keys ) {
                if ( key != selectedFactoryID ) {
                    _factoryCollection[key].MeshSwitch( value );
                    _factoryCollection[key]._southWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                    _factoryCollection[key]._northWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                    _factoryCollection[key]._eastWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                    _factoryCollection[key]._westWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                }
            }
        } else {
            foreach ( int key in _factoryCollection.Keys ) {
                _factoryCollection[key].MeshSwitch( value );
                _factoryCollection[key]._southWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                _factoryCollection[key]._northWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                _factoryCollection[key]._eastWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
                _factoryCollection[key]._westWallInterior.GetComponent<MeshRenderer>( ).enabled = false;
            }
        }
    }
}
