/*
 * When it starts, sets this object's own material instance to the render queue held in
 * _renderQueueValue.
 */
using UnityEngine;

public class ChangeRenderQueue : MonoBehaviour {

    public int _renderQueueValue = 2000;

	// Use this for initialization
	void Start () {
        transform.GetComponent<MeshRenderer>().material.renderQueue = _renderQueueValue;
	}
	

}
