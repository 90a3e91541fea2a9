using UnityEngine;
using System.Collections;

/// <summary>
/// Click mutes audio, shows the loading screen set for a main-menu load, saves the scene, and then
/// starts loading MainMenuLevelSelect. The save call comes before the load begins.
/// </summary>
public class UIButtonSaveAndExit : UIButtonGeneral {
public GameObject _loadingScreen;
    public override void OnMouseClickBehavior()
	{
		AudioListener.volume = 0.0f;
		_loadingScreen.GetComponent<LoadingScreenBehavior>().SetForLoadToMM();
		_loadingScreen.gameObject.SetActive(true);
		Camera.main.GetComponent<SaveGameManager>().SaveScene();
		Camera.main.GetComponent<SaveGameManager>()._loader.BegindLoadScene("MainMenuLevelSelect");
	}
private IEnumerator LoadSceneCo()
	{
		yield return null;
		yield return null;
		Camera.main.GetComponent<SaveGameManager>()._loader.BegindLoadScene("MainMenu");
		
	}
}
