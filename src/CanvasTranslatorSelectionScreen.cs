/*
 * Translates a scenario selection screen once the game language is known, then reveals the screen
 * and starts its music. Awake runs FirstAwake once, which starts AwakeCodeInitiate and sets the
 * mixer's effects_vol. AwakeCodeInitiate retries every 0.03 s until a SteamManager-tagged object
 * exists, then either uses its language or, through AwakeCodeWait, waits for the manager to
 * initialize and asks Steamworks. AwakeCode loads the Preset and Tips files, rewrites every text
 * whose current value is a key, picks a tip for the manager, hides the loading screens and plays
 * the camera's audio.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI; 
using UnityEngine;
using System.IO;
using System.Linq; 

public class CanvasTranslatorSelectionScreen : MonoBehaviour {

	public Texture2D _mouseCursor;
	public Transform _screenLeftTransform;

	bool _awakeExecuted;
	/// <summary>
	/// Set true when AwakeCode runs, marking that translation has been applied.
	/// </summary>
	public bool _trulyAwake;
	SteamManager _thisManager;

	public List<Text> _translationTextElements = new List<Text>();
	public Dictionary<string, string> _translationDict = new Dictionary<string, string>();
	public List<GameObject> _loadingScreens = new List<GameObject>();

	/// <summary>
	/// Distinct tip texts read from the Tips file.
	/// </summary>
	List<string> _loadedTips = new List<string>();

	public void FirstAwake () {
		if (!_awakeExecuted) {

			_awakeExecuted = true;

			AwakeCodeInitiate ();

			// Sets the exposed effects_vol parameter of the main camera's mixer to 0. This runs
			// right after the first AwakeCodeInitiate attempt, whether or not the language is
			// known yet.
			Camera.main.transform.GetComponent<AudioSource> ().outputAudioMixerGroup.audioMixer.SetFloat ("effects_vol", 0F);
		}
	}

	void Awake () {
		FirstAwake ();
	}

	public void AwakeCode (string currentGameLanguage) {
		// An empty language falls back to the lowercase "english" file name.
		if (currentGameLanguage == string.Empty) {
			currentGameLanguage = "english";
		}

		_trulyAwake = true;
		_awakeExecuted = true;
		Cursor.SetCursor (_mouseCursor, Vector2.zero, CursorMode.Auto);

		// With preset!
		string filePath = System.IO.Path.Combine (Application.dataPath,System.IO.Path.Combine("Languages", currentGameLanguage + "Preset.txt"));
		// There is no try here, so a missing Preset or Tips file throws out of AwakeCode, leaving
		// the loading screens shown and the music off.
		StreamReader reader = new StreamReader (filePath);
		string totalFile = reader.ReadToEnd ();
		reader.Close ();
		string[] lineBreaks = totalFile.Split ("\n" [0]);
		foreach (string currentLine in lineBreaks) {
			string[] tabBreaks = currentLine.Split ("~~~" [0]);

			// Unlike CanvasLoader, this does not turn backticks into line breaks; the first line
			// for a key wins.
			if (tabBreaks.Length > 3 && !_translationDict.ContainsKey(tabBreaks[0].Trim())) {
				_translationDict.Add (tabBreaks [0].Trim (), tabBreaks [3].Trim ());
			} 
		}
		// Scene texts hold the English key. A text that is not a key is left as it is, and null
		// entries are skipped.
		foreach (Text currentText in _translationTextElements) {
			if (currentText != null && _translationDict.ContainsKey (currentText.text)) {
				
				currentText.text = _translationDict [currentText.text];

			}
		}

		// Only direct children of _screenLeftTransform are checked. The title text and the five
		// description and goal strings are each replaced only when they match a key.
		foreach (Transform child in _screenLeftTransform) {
			UILevelSelectScenarioSelect associatedComponent = child.GetComponent<UILevelSelectScenarioSelect> ();
			if (associatedComponent != null) {
				if (_translationDict.ContainsKey (associatedComponent._textTitle.text)) {
					associatedComponent._textTitle.text = _translationDict [associatedComponent._textTitle.text];
				}
				if (_translationDict.ContainsKey (associatedComponent._levelDescription)) {
					associatedComponent._levelDescription = _translationDict [associatedComponent._levelDescription];
				}
				if (_translationDict.ContainsKey (associatedComponent._dateAchieveRevenuGoal)) {
					associatedComponent._dateAchieveRevenuGoal = _translationDict [associatedComponent._dateAchieveRevenuGoal];
				}
				if (_translationDict.ContainsKey (associatedComponent._dateAchieveCrate1Goal)) {
					associatedComponent._dateAchieveCrate1Goal = _translationDict [associatedComponent._dateAchieveCrate1Goal];
				}
				if (_translationDict.ContainsKey (associatedComponent._dateAchieveCrate2Goal)) {
					associatedComponent._dateAchieveCrate2Goal = _translationDict [associatedComponent._dateAchieveCrate2Goal];
				}
				if (_translationDict.ContainsKey (associatedComponent._dateAchieveCrate3Goal)) {
					associatedComponent._dateAchieveCrate3Goal = _translationDict [associatedComponent._dateAchieveCrate3Goal];
				}
			}
		}

		// Now for the random Tips!
		filePath = System.IO.Path.Combine (Application.dataPath,System.IO.Path.Combine("Languages", currentGameLanguage + "Tips.txt"));
		reader = new StreamReader (filePath);
		totalFile = reader.ReadToEnd ();
		reader.Close ();
		lineBreaks = totalFile.Split ("\n" [0]);
		foreach (string currentLine in lineBreaks) {
			string[] tabBreaks = currentLine.Split ("~~~" [0]);

			// Each line contributes its fourth part, the text after the first "~~~", and a
			// repeated tip is kept only once.
			if (tabBreaks.Length > 3 && !_loadedTips.Contains (tabBreaks [3].Trim ())) {
				_loadedTips.Add (tabBreaks [3].Trim ());
			}
		}
		if (_loadedTips.Count > 0) {
			// Random.Range with int bounds excludes the upper one, so any index from 0 to Count -
			// 1 can be picked. With no tips, the manager's tip is left unchanged.
			_thisManager._currentGeneratedTip = _loadedTips [UnityEngine.Random.Range (0, _loadedTips.Count)];
		}

		foreach (GameObject currentLoadingScreen in _loadingScreens) {
			currentLoadingScreen.gameObject.SetActive (false);
		}

		Camera.main.transform.GetComponent<AudioSource> ().enabled = true;
		Camera.main.transform.GetComponent<AudioSource> ().Play ();
		AudioListener.volume = 1F;

	}

	public void AwakeCodeInitiate () {
		if (_thisManager == null) {
			GameObject managerObject = GameObject.FindGameObjectWithTag("SteamManager");
			if (managerObject != null) {
				_thisManager = managerObject.GetComponent<SteamManager>();
			}
		}

		// With no manager found yet, this retries every 0.03 s with no limit.
		if (_thisManager == null) {
			// No steam - fuck steam!
			Invoke ("AwakeCodeInitiate", 0.03F);
			return;
		}

		// An empty language hands over to AwakeCodeWait, which fills it in from Steamworks.
		if (_thisManager._currentGameLanguage != string.Empty) {
			AwakeCode (_thisManager._currentGameLanguage);

		} else {
			Invoke ("AwakeCodeWait", 0.03F);
		}
	}

	public void AwakeCodeWait () {
		// Polls every 0.03 s until the manager reports initialized, then stores Steam's language
		// on the manager so later reads of _currentGameLanguage see it.
		if (_thisManager._isInitialized) {
			_thisManager._currentGameLanguage = Steamworks.SteamApps.GetCurrentGameLanguage ();
			AwakeCode (_thisManager._currentGameLanguage);
		} else {
			Invoke ("AwakeCodeWait", 0.03F);
		}
	}
}
