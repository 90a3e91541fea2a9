/*
 * A StaticMeshCombine whose first material has its main texture offset moved by -0.05 in y each
 * physics step, while the main camera's GoalManager is enabled.
 */
using UnityEngine;

public class StaticMeshCombineScroller : StaticMeshCombine {

	Vector2 _scrollVector = new Vector2(0f, -0.05f);

	void FixedUpdate(){
		Material newMat = this.transform.GetComponent<MeshRenderer> ().materials [0];

		if (newMat != null && Camera.main.transform.GetComponent<GoalManager>().enabled == true) {
			newMat.SetTextureOffset ("_MainTex", newMat.GetTextureOffset ("_MainTex") + _scrollVector);
		}
	}
}
