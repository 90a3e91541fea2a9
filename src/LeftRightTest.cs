/*
 * Each frame, writes to dirNum whether target lies to the right (1), left (-1) or in line (0) with
 * this object's forward, about its up axis.
 */
using UnityEngine;

public class LeftRightTest : MonoBehaviour {

	public Transform target;
	public float dirNum;
	// Update is called once per frame
	void Update () {
		Vector3 targetDir = target.position - transform.position;
		dirNum = AngleDir (transform.forward, targetDir, transform.up);
	}
	
	float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up){
		// With Unity's axes, the cross product's component along up is positive for a target to
		// the right and negative to the left.
		Vector3 perp = Vector3.Cross (fwd, targetDir);
		float dir = Vector3.Dot (perp, up);

		if(dir > 0f ){
			return 1.0f;
		}else if(dir < 0f ){
			return -1f;
		}else{
			return 0f;
		}
	}
}
