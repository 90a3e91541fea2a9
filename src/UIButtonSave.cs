using UnityEngine;

/// <summary>
/// Click flashes the save indicator, saves through the camera's save manager, then runs the linked
/// menu opener's click.
/// </summary>
public class UIButtonSave : UIButtonGeneral {
public UIOpenMenu _myMenuOpener;
    public GameObject _saveFlasher;
	public override void OnMouseClickBehavior()
	{
		_saveFlasher.GetComponent<UISaveFlasher>().Activate();
		Camera.main.GetComponent<SaveGameManager>().SaveScene();
		_myMenuOpener.OnMouseClickBehavior();
	}
}
