/*
 * Scrolls the child strips left at 15 units per second. When the first strip passes x = -2880, it
 * is placed 1919 units right of the third child and moved to sibling index 2, so the strips loop.
 */
using UnityEngine;

public class UIDirtScrollMainMenu : MonoBehaviour
{
	private float _speed = 15f;

	private void Update()
	{
		foreach (object obj in base.transform)
		{
			Transform transform = (Transform)obj;
			transform.transform.localPosition -= Vector3.right * Time.deltaTime * this._speed;
		}
		if (base.transform.GetChild(0).transform.localPosition.x < -2880f)
		{
			base.transform.GetChild(0).transform.localPosition = base.transform.GetChild(2).localPosition + Vector3.right * 1919f;
			base.transform.GetChild(0).SetSiblingIndex(2);
		}
	}
}
