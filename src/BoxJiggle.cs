using UnityEngine;

//boxes stuck in crate makers jiggle
public class BoxJiggle : MonoBehaviour {
    private bool _up;
    private float _maxHeight = 5f;
    private float _minHeight = -5f;

	// Update is called once per frame
	void Update () {
		//rotate
		transform.RotateAround(transform.position, Vector3.up, Time.deltaTime);
		//up and down
		if (_up) {
			// The crate bobs between world heights of -5 and 5 at one unit per second.
			transform.position += Vector3.up * Time.deltaTime;
			if (transform.position.y > _maxHeight) {
				_up = false;
			}
		}
		else 
		{
            transform.position -= Vector3.up * Time.deltaTime;
            if (transform.position.y < _minHeight) {
				_up = true;
			}
		}
        
    }
}
