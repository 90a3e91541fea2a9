/*
 * On start, has the main camera's PuffManager place a puff of _puffType at this object's x and z
 * plus the offsets, using this object's rotation.
 */
using UnityEngine;

public class PuffOutsideCreator : MonoBehaviour
{
	private void Start()
	{
		Camera.main.transform.GetComponent<PuffManager>().SetPuff(this._puffType, base.transform.position.x + this._xOffset, base.transform.position.z + this._zOffset, base.transform.rotation, false, 0f, 0f);
	}

	public float _xOffset;

	public float _zOffset;

	public string _puffType = string.Empty;
}
