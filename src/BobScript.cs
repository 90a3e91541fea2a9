/*
 * Moves the object up and down around its starting height, reversing whenever it passes 0.2 units
 * above or below that height.
 */
using UnityEngine;

public class BobScript : MonoBehaviour {

    private float _currentBob;
    private bool _bobbingUp;
    private float _maxBob = 0.2f;
    private float _minBob = -0.2f;
    // Use this for initialization
    void Start () {
        // Turns the offsets into absolute heights. For example, a start at y 1 gives limits of 1.2
        // and 0.8.
        _maxBob = _maxBob + transform.position.y;
        _minBob = _minBob + transform.position.y;
    }
	
	void FixedUpdate () {
        if (_bobbingUp)
        {
            // The step grows each tick, so the motion speeds up until a limit resets it to zero.
            // Because _bobbingUp starts false, the first movement is downward.
            _currentBob += Time.deltaTime;
            transform.position = new Vector3(transform.position.x, transform.position.y+_currentBob, transform.position.z);
            if (transform.position.y > _maxBob)
            {
                _bobbingUp = false;
                _currentBob = 0f;
            }
        }
        else
        {
            _currentBob -= Time.deltaTime;
            transform.position = new Vector3(transform.position.x, transform.position.y + _currentBob, transform.position.z);
            if (transform.position.y < _minBob)
            {
                _bobbingUp = true;
                _currentBob = 0f;
            }
        }
	}
}
