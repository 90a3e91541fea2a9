/*
 * Base button. Hover toggles a highlight image and an optional object. A click passes the coming
 * selection state to the overridable ClickBehavior, then flips the selection highlight. Helper
 * methods play sounds through the main camera's sound component and do nothing when that component
 * is absent. Subclasses override OnMouseClickBehavior or ClickBehavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonGeneral : MonoBehaviour {
public Image _highlight;
    public GameObject _onMouseEnterGameobject;
    public Image _selectionHighlight;
    /// <summary>
    /// The null checks let a button leave out either the highlight or the hover object.
    /// </summary>
    public virtual void OnMouseEnterBehavior()
	{
		if (_highlight != null)
		{
			_highlight.enabled = true;
		}
		
		if (_onMouseEnterGameobject != null)
		{
			_onMouseEnterGameobject.gameObject.SetActive(true);
		}
	}
	
	public virtual void OnMouseExitBehavior()
	{
		if ( _highlight != null)
		{
			_highlight.enabled = false;
		}
		
		if (_onMouseEnterGameobject != null)
		{
			_onMouseEnterGameobject.gameObject.SetActive(false);
		}
	}
	
	public virtual void OnMouseClickBehavior()
	{
		// The state is computed before the flip: true when there is no highlight or it is off,
		// false when it is on. ClickBehavior therefore sees the value the highlight is about to
		// take.
		ClickBehavior(_selectionHighlight == null || !_selectionHighlight.enabled);
		
		if (_selectionHighlight != null)
		{
            _selectionHighlight.enabled = !_selectionHighlight.enabled;
		}
	}
	
	public virtual void ClickBehavior(bool newValue)
	{
	}

	public void SelectNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayMenuSelectionClip();
		}
	}

	public void UnselectNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
		}
	}


	public void CantDoNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayCantDoClip();
		}
	}

	public void PurchaseNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayBuildClip(0);
		}
	}

	public void SellNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayDeletionClip();
		}
	}

	public void CloseMenuNoise()
	{
		if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
		{
		}
	}
}
