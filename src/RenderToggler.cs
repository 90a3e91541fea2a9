/*
 * A right-click switches every collected SkinnedMeshRenderer on or off together.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderToggler : MonoBehaviour
{
	private void Start()
	{
		foreach (object obj in base.transform)
		{
			Transform transform = (Transform)obj;
			// Takes the renderer from each direct child's second child, so every child needs at
			// least two children.
			this._meshRenderers.Add(transform.GetChild(1).GetComponent<SkinnedMeshRenderer>());
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			this._toggleState = !this._toggleState;
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in this._meshRenderers)
			{
				skinnedMeshRenderer.enabled = this._toggleState;
			}
		}
	}

	/// <summary>
	/// Starts false, so the first right-click enables the renderers.
	/// </summary>
	public bool _toggleState;

	private List<SkinnedMeshRenderer> _meshRenderers = new List<SkinnedMeshRenderer>();
}
