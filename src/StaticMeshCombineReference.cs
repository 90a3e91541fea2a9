/*
 * Gives an object a settable link to a StaticMeshCombine component.
 */
using UnityEngine;

public class StaticMeshCombineReference : MonoBehaviour {

	public StaticMeshCombine _meshCombineReference;

}
