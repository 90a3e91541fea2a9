/*
 * Swaps each child of this object for a copy of the _ravinePlane prefab in the editor, then
 * deletes this object. Ticking _applyFix runs the swap once. It records each child's world
 * position, local scale and world rotation, destroys the children, then instantiates one prefab
 * per record under this object's parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class RavinePlaneFix : MonoBehaviour
{
	private void Update()
	{
		if (this._applyFix)
		{
			// The flag is cleared first so one tick runs one pass; with no prefab set, nothing
			// else happens.
			this._applyFix = false;
			if (this._ravinePlane != null)
			{
				int num = 0;
				Vector3 b = new Vector3(0f, 0.8f, 0f);
				foreach (object obj in base.transform)
				{
					Transform transform = (Transform)obj;
					this._indexToPosition.Add(num, transform.transform.position + b);
					this._indexToScale.Add(num, transform.transform.localScale);
					this._indexToQuaternion.Add(num, transform.transform.rotation);
					num++;
				}
				// DestroyImmediate removes child 0 at once, so repeating it empties the list.
				while (base.transform.childCount > 0)
				{
					UnityEngine.Object.DestroyImmediate(base.transform.GetChild(0).gameObject);
				}
				foreach (int num2 in this._indexToPosition.Keys)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._ravinePlane, base.transform.parent);
					gameObject.transform.position = this._indexToPosition[num2];
					// Replaces the recorded y, including the 0.8 lift, with a fixed -0.51.
					gameObject.transform.position = new Vector3(gameObject.transform.position.x, -0.51f, gameObject.transform.position.z);
					gameObject.transform.localScale = this._indexToScale[num2];
					gameObject.transform.rotation = this._indexToQuaternion[num2];
				}
				UnityEngine.Object.DestroyImmediate(base.transform.gameObject);
			}
		}
	}

	public GameObject _ravinePlane;

	private Dictionary<int, Vector3> _indexToPosition = new Dictionary<int, Vector3>();

	private Dictionary<int, Vector3> _indexToScale = new Dictionary<int, Vector3>();

	private Dictionary<int, Quaternion> _indexToQuaternion = new Dictionary<int, Quaternion>();

	public bool _applyFix;
}
