/*
 * Registers this object with the FactoryBuilding found above it, and undoes that registration when
 * the object is destroyed. Awake casts a ray straight up for at most 40 units. It uses the track
 * ceiling mask or the plain ceiling mask depending on _checkForTrackCeiling, and looks for
 * FactoryBuilding on the root of whatever it hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshAddToFactory : MonoBehaviour {
    /// <summary>
    /// Set only when a building was found, so OnDestroy removes only what Awake added.
    /// </summary>
    private FactoryBuilding _myBuilding;
    public LayerMask _ceilingCastMask;
    public LayerMask _trackCeilingCastMask;
    public bool _checkForTrackCeiling = true;
    public List<GameObject> _activeChangeParticles = new List<GameObject>();
    void Awake() {
        RaycastHit hit;
        if (_checkForTrackCeiling) {
            if (Physics.Raycast(this.transform.position, Vector3.up, out hit, 40.0f, _trackCeilingCastMask)) {
                // The hit may be any child collider of the building, so the component is read from
                // the hierarchy root.
                _myBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                if (_myBuilding != null) {
                    _myBuilding.AddMesh(this.transform, false);
                    foreach (GameObject o in _activeChangeParticles) {
                        _myBuilding.AddActiveParticle(o);
                    }
                }
            }
        }
        else {
            if (Physics.Raycast(this.transform.position, Vector3.up, out hit, 40.0f, _ceilingCastMask)) {
                _myBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                if (_myBuilding != null) {
                    _myBuilding.AddMesh(this.transform, false);
                    foreach (GameObject o in _activeChangeParticles) {
                        _myBuilding.AddActiveParticle(o);
                    }
                }
            }
        }
    }

    void OnDestroy() {
        if (_myBuilding != null) {
            _myBuilding.RemoveMesh(this.transform);
            foreach (GameObject o in _activeChangeParticles) {
                _myBuilding.RemoveActiveParticle(o);
            }
        }
    }
}
