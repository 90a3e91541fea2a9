/*
 * While the pointer is over this object's collider, hands _englishKey to the CurosorSetter on the
 * main camera's canvas root and sets _hoveringResource; on exit, both are cleared.
 */
using UnityEngine;

public class ResourceHoverDisplay : MonoBehaviour {

	public string _englishKey = string.Empty;

	public void OnMouseEnter(){
		// Each line looks up the chain from Camera.main again, so the main camera must carry
		// CanvasReferenceWorldSprite with _canvasReference set.
		UnityEngine.Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.root.GetComponent<CurosorSetter>()._hoverExplainHoverKey = _englishKey;
		UnityEngine.Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.root.GetComponent<CurosorSetter>()._hoveringResource = true;
	}

	public void OnMouseExit(){
		UnityEngine.Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.root.GetComponent<CurosorSetter>()._hoverExplainHoverKey = string.Empty;
		UnityEngine.Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.root.GetComponent<CurosorSetter>()._hoveringResource = false;
	}
}
