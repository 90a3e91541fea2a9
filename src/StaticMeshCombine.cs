/*
 * Rebuilds this object's mesh as one combined mesh of its children. RegenChildren destroys the
 * previous mesh and takes the first child's material, giving it the render queue of a DirtPlane on
 * that child, or 2000 if there is none. It then merges the active children's meshes, hides every
 * child renderer and sums the vertex count. With no children, it installs an empty mesh.
 */
using UnityEngine;
using System.Linq;

public class StaticMeshCombine : MonoBehaviour {

	public int _vertexCount = 0;

	public void RegenChildren () {

		if (this.transform.GetComponent<MeshFilter> ().sharedMesh != null) {
			DestroyImmediate (this.transform.GetComponent<MeshFilter> ().sharedMesh, true);
		}

		if (this.transform.GetComponent<MeshFilter> ().mesh != null) {
			DestroyImmediate (this.transform.GetComponent<MeshFilter> ().mesh, true);
		}

		int childrenCount = 0;

		if (this.transform.childCount > 0) {
			
			this._vertexCount = 0;
			
			Quaternion oldRotation = this.transform.rotation;
			Vector3 oldPosition = this.transform.position;
			
			// The transform is reset to identity so that each child's localToWorldMatrix is its
			// placement relative to this object; it is restored after combining.
			this.transform.rotation = Quaternion.identity;
			this.transform.position = Vector3.zero;
			
			MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
			CombineInstance[] combine = new CombineInstance[meshFilters.Length];
			
			int j = 0;
			
			// Renderer.material returns a per-renderer copy, so the queue and colour changes act
			// on that copy, which then becomes this object's material.
			Material building = this.transform.GetChild (0).GetComponent<MeshRenderer> ().material;
			
			Color buildingColor = new Color(1f,1f,1f,1f);
			
			if(building.HasProperty("_Color")){
				buildingColor = building.color;
			}

			int renderQ = 2000;

			if(this.transform.childCount > 0){
				if(this.transform.GetChild(0).GetComponent<DirtPlane>() != null){
					renderQ = this.transform.GetChild(0).GetComponent<DirtPlane>()._renderQueueType;
				}
			}

			building.renderQueue = renderQ;
				
			if(building.HasProperty("_Color")){
				building.color = buildingColor;
			}
			
			while (j < meshFilters.Length) {
				
				// GetComponentsInChildren includes this object's own MeshFilter, whose slot is
				// left empty. Inactive children also leave empty slots, but their renderers are
				// still turned off.
				if (meshFilters [j].transform == this.transform) {
					
				} else {
					if(meshFilters[j].gameObject.activeSelf){
						childrenCount++;
						this._vertexCount += meshFilters[j].mesh.vertexCount;
						
						combine [j].mesh = meshFilters [j].sharedMesh;
						combine [j].transform = meshFilters [j].transform.localToWorldMatrix;
					}

					meshFilters [j].transform.GetComponent<Renderer> ().enabled = false;
					
				}	
				
				j++;
			}	
			
			// Only a leading empty slot is dropped before CombineMeshes; this is normally this
			// object's own slot, since it is listed first.
			if (combine.Length > 0 && combine [0].mesh == null) {
				combine = combine.Skip (1).ToArray ();
			}
			this.transform.GetComponent<MeshFilter> ().mesh = new Mesh ();
			this.transform.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine);
			
			this.transform.GetComponent<MeshRenderer> ().material = building;
			
			if(building.HasProperty("_Color")){
				this.transform.GetComponent<MeshRenderer> ().material.SetColor ("_Color", buildingColor);
			}
			this.transform.GetComponent<MeshRenderer> ().material.renderQueue = renderQ;
			
			this.transform.rotation = oldRotation;
			this.transform.position = oldPosition;
		} else {

			
			this._vertexCount = 0;
			
			Quaternion oldRotation = this.transform.rotation;
			Vector3 oldPosition = this.transform.position;
			
			this.transform.rotation = Quaternion.identity;
			this.transform.position = Vector3.zero;
			
			this.transform.GetComponent<MeshFilter> ().mesh = new Mesh ();

			this.transform.rotation = oldRotation;
			this.transform.position = oldPosition;
		}

	}		
}
