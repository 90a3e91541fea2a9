/*
 * Keeps a pool of cash-fly children and starts the first inactive one for each new amount, either
 * at this object's spot or near the cursor.
 */
using UnityEngine;

public class UICashFlyParent : MonoBehaviour {

	private Vector3 _shiftUpVector = new Vector3 (0, 40, 0);

	/// <summary>
	/// After one inactive child starts, every other active child moves up 40 units so the new
	/// amount sits below them, and the remaining inactive children reset to local zero. Nothing
	/// happens if all children are already active.
	/// </summary>
	public void TurnOnCashFly(int amount)
	{
		bool turnedOnAlready = false;
		int alreadyOnID = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf == false)
			{
				alreadyOnID = child.transform.GetInstanceID ();
				turnedOnAlready = true;
				child.GetComponent<UICashFly> ().StartCashFly (amount);
				child.gameObject.SetActive (true);
				break;
			}
		}

		if (turnedOnAlready == true)
		{
			foreach (Transform child in transform)
			{
				if (child.transform.GetInstanceID () != alreadyOnID)
				{
					if (child.gameObject.activeSelf == true)
						child.transform.position = child.transform.position + _shiftUpVector;
					else
						child.transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	public void TurnOnCashFlyAtMouse(int amount)
	{
		if (Camera.main == null)
		{
			return;
		}

		if (this.transform != null)
		{
			foreach (Transform child in transform)
			{
				if ( child != null )
				{
					if (child.gameObject.activeSelf == false)
					{
						// The text is offset from the cursor by 1/20 of the screen width and 1/40
						// of its height. On a 1920x1080 screen that is 96 by 27.
						child.transform.position = Input.mousePosition + new Vector3( Screen.width / 20f, Screen.height / 40f, 0);
						child.GetComponent<UICashFly> ().StartCashFly (amount, true);
						child.gameObject.SetActive (true);
						break;
					}
				}
			}
		}
	}
}
