/*
 * Moves the snow cube after the camera at 0.88 of its horizontal offset. Setting _setStartPosition
 * snaps the cube under the camera at height 1 and makes that the new reference point.
 */
using UnityEngine;

public class MoveSnowCubeCamera : MonoBehaviour {
    Vector3 _startVector = new Vector3();
    public bool _setStartPosition = false;
    public GameObject _snowCube;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (_setStartPosition) {
            _setStartPosition = false;
            _snowCube.transform.position = new Vector3(this.transform.position.x, 1, this.transform.position.z);
            _startVector = _snowCube.transform.position;
        }
        Vector3 cameraVec = new Vector3(this.transform.position.x, 1, this.transform.position.z) - _startVector;
        Debug.LogError(cameraVec.magnitude);
        // A camera 10 units from the start puts the cube 8.8 units out.
        _snowCube.transform.position = (_startVector + (cameraVec * 0.88f));
    }
}
