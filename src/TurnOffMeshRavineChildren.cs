/*
 * While the flag is set, each Update, edit mode included, destroys the first child of every direct
 * child, so one more level is removed each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TurnOffMeshRavineChildren : MonoBehaviour
{
	public bool _turnOffMeshes;

	private void Update()
	{
		if (_turnOffMeshes)
		{
			foreach (Transform item in base.transform)
			{
				Object.DestroyImmediate(item.GetChild(0).gameObject);
			}
		}
	}
}
