/*
 * While the flag is set, Update detaches each child and destroys that child's first child; the
 * loop ends because detaching lowers childCount.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TurnOffRavinePlaneMesh : MonoBehaviour
{
	public bool _removeChildren;

	private void Update()
	{
		if (_removeChildren)
		{
			while (base.transform.childCount > 0)
			{
				Transform child = base.transform.GetChild(0);
				child.SetParent(null);
				Object.DestroyImmediate(child.GetChild(0).gameObject);
			}
		}
	}
}
