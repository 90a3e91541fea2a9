/*
 * Turns off shadow casting on selection and hover highlight meshes in the editor. Ticking
 * _removeShadows runs one pass over every active GameObject. For each one with a
 * PlayerSelectionAndHover, it logs the object type and sets ShadowCastingMode.Off on the
 * MeshRenderers of _selectionObject and _hoverObject, their children and grandchildren.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class RemoveShadowsInEditor : MonoBehaviour
{
	/// <summary>
	/// Shadows are only set to Off, never back on, and renderers below the grandchild level are not
	/// reached.
	/// </summary>
	private void ToggleHighlightEdges()
	{
		// FindObjectsOfType skips inactive objects, so their highlights keep their shadows.
		foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			PlayerSelectionAndHover playerSelectionAndHover = gameObject.transform.GetComponent<PlayerSelectionAndHover>();
			if (playerSelectionAndHover != null)
			{
				Debug.Log(playerSelectionAndHover._myObjectType);
				if (playerSelectionAndHover._selectionObject != null)
				{
					if (playerSelectionAndHover._selectionObject.GetComponent<MeshRenderer>() != null)
					{
						playerSelectionAndHover._selectionObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
					}
					foreach (object obj in playerSelectionAndHover._selectionObject.transform)
					{
						Transform transform = (Transform)obj;
						if (transform.GetComponent<MeshRenderer>() != null)
						{
							transform.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
						}
						foreach (object obj2 in transform)
						{
							Transform transform2 = (Transform)obj2;
							if (transform2.GetComponent<MeshRenderer>() != null)
							{
								transform2.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
							}
						}
					}
				}
				if (playerSelectionAndHover._hoverObject != null)
				{
					if (playerSelectionAndHover._hoverObject.GetComponent<MeshRenderer>() != null)
					{
						playerSelectionAndHover._hoverObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
					}
					foreach (object obj3 in playerSelectionAndHover._hoverObject.transform)
					{
						Transform transform3 = (Transform)obj3;
						if (transform3.GetComponent<MeshRenderer>() != null)
						{
							transform3.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
						}
						foreach (object obj4 in transform3)
						{
							Transform transform4 = (Transform)obj4;
							if (transform4.GetComponent<MeshRenderer>() != null)
							{
								transform4.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
							}
						}
					}
				}
			}
		}
	}

	private void Update()
	{
		if (this._removeShadows)
		{
			// Cleared before the pass so each tick runs it once.
			this._removeShadows = false;
			this.ToggleHighlightEdges();
		}
	}

	public bool _removeShadows;
}
