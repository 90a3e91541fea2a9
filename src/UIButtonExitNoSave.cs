using UnityEngine;

/// <summary>
/// Click mutes all audio, shows the loading screen set for a main-menu load, and starts loading the
/// MainMenuLevelSelect scene without saving first.
/// </summary>
public class UIButtonExitNoSave : UIButtonGeneral {
public GameObject _loadingScreen;
    public override void OnMouseClickBehavior()
	{
		AudioListener.volume = 0.0f;
		_loadingScreen.GetComponent<LoadingScreenBehavior>().SetForLoadToMM();
		_loadingScreen.gameObject.SetActive(true);
		Camera.main.GetComponent<SaveGameManager>()._loader.BegindLoadScene("MainMenuLevelSelect");
	}
}
