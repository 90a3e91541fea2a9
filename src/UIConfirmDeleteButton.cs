using UnityEngine;

/// <summary>
/// Deletes the selected save and closes the confirmation menu.
/// </summary>
public class UIConfirmDeleteButton : UIButtonGeneral {
	
	public GameObject _openMenu;

	public UIColonyLoader _colonyLoader;

	public override void OnMouseClickBehavior ()
	{
		SelectNoise ();
		_colonyLoader.DeleteSelectedSave ();
		_openMenu.gameObject.SetActive (false);
	}
}
