/*
 * One scenario entry on the level-select screen, holding the level's display text, goals and save
 * records. When selected, it becomes the single highlighted entry, configures the load and
 * new-colony buttons and the colony loader, and stores itself as the last choice in PlayerPrefs.
 * It also pushes its data to the camera's save manager and planet jumper, the goal setter and the
 * right-hand panel. UILevelScenarioSelectSetup drives unlocking and the icon calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UILevelSelectScenarioSelect : MonoBehaviour {
//Variables set externally:
	public int _requiresNLevelsBeatenToUnlock = 0;
	public int _requiresNMedallionsToUnlock = 0;
	public Text _planetTitleText;
	public UIGoalSetterLevelSelect _goalSetter;
	/// <summary>
	/// Each inner list holds five strings for one save: name, completed, medallion, date and gold
	/// date, in the order AddSaveInfos receives them.
	/// </summary>
	public List<List<string>> _saveInfos = new List<List<string>>();
	public int _monthsToCompleteGoals = 10;
	public UILevelScenarioSelectSetup _scenarioSetup;
	public Transform _myPlanetTransform;
	public Transform _myPlanetViewTransform;
	public GameObject _screenRight;
	public UILevelButtonFunction _myButton;
	public int _scenarioLevelIndex;
	public UILevelLoadColony _loadColonyButton;
	public UINewColonyEnable _newColonyEnableButton;
	public UIColonyLoader _colonyLoader;
	
	public string _levelName;
	public Sprite _levelImage;
	public string _levelDescription;

	//Scenario Goal vars.
	public string _dateAchieveRevenuGoal = string.Empty;
	public int _revenueGoal;
	
	public string _dateAchieveCrate1Goal = string.Empty;
	public string _cratesWorth1Type = string.Empty;
	public int _cratesWorth1Value;

	public string _dateAchieveCrate2Goal = string.Empty;
	public string _cratesWorth2Type = string.Empty;
	public int _cratesWorth2Value;
	
	public string _dateAchieveCrate3Goal = string.Empty;
	public string _cratesWorth3Type = string.Empty;
	public int _cratesWorth3Value;

	//Description stuff:
	public Text _textTitle;
	public Text _textNumber;

//Variables set internally:
	private bool _doneAwakeCode;
//Code:
	public void AwakeCode(){
		if (!this._doneAwakeCode) {
			this._doneAwakeCode = true;

			Dictionary<string, string> translationDict = new Dictionary<string, string>();
			// FirstAwake runs before the dictionary is read so that it is filled. The description
			// text doubles as the lookup key and is replaced only when a translation exists.
			this.transform.root.GetComponent<CanvasTranslatorSelectionScreen> ().FirstAwake ();
			translationDict = this.transform.root.GetComponent<CanvasTranslatorSelectionScreen> ()._translationDict;
			if (translationDict.ContainsKey (this._levelDescription)) {
				this._levelDescription = translationDict [this._levelDescription];
			}
		}
	}

	void Awake(){
		this.AwakeCode ();
	}
	
	public void DisableMyButton(){
		Debug.Log ("Disable me: " + this.transform.name);
		// The child order matters here: child 4 is hidden on disable, while EnableCompleted and
		// EnableMedalion show children 2 and 3.
		this.transform.GetChild (4).gameObject.SetActive (false);
		this.transform.GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0.29f);
		this._textTitle.color = new Color( this._textTitle.color.r, this._textTitle.color.g, this._textTitle.color.b, 0.3f);
		this._textNumber.color = new Color( this._textNumber.color.r, this._textNumber.color.g, this._textNumber.color.b, 0.3f);
	}
	
	public void EnableCompleted(){
		this.transform.GetChild (2).gameObject.SetActive (true);
	}
	
	public void EnableMedalion(){
		this.transform.GetChild (3).gameObject.SetActive (true);
	}
	
	public void AddSaveInfos(List<List<string>> saveInfoAdd){
		// Clears first so that repeated calls replace the list rather than append to it. Each
		// inner list is copied, so later changes to the source lists do not reach this entry.
		this._saveInfos.Clear ();
		foreach (List<string> completedMedalionDate in saveInfoAdd) {
			List<string> listAdd = new List<string>();
			foreach( string vars in completedMedalionDate){
				listAdd.Add (vars);
			}
			this._saveInfos.Add (listAdd);
		}
	}
	
	public void SelectMyButton(){
		// _cachedSelection on the setup component is shared by all entries, so only one highlight
		// shows at a time. The previous highlight is switched off unless it is this button's own.
		if (this._scenarioSetup._cachedSelection != null) {
			if (this._scenarioSetup._cachedSelection.transform.GetInstanceID () != this._myButton._selectionHighlight.transform.GetInstanceID()){
				this._scenarioSetup._cachedSelection.enabled = false;	
			}
		}
		this._scenarioSetup._cachedSelection = this._myButton._selectionHighlight;
		this._myButton._selectionHighlight.enabled = true;

		// With no save records, the load button is dimmed and hidden. Otherwise the colony loader
		// is filled and preselects the index stored under a key such as 3~lastSelectedColonyIndex
		// for scenario index 3.
		if(this._saveInfos.Count == 0){
			this._loadColonyButton.DisableMe();
		}
		else{
			this._loadColonyButton.EnableMe();
			this._colonyLoader._monthsToCompleteGoals = this._monthsToCompleteGoals;
			this._colonyLoader.SetupInitial(this._saveInfos, PlayerPrefs.GetInt(this._scenarioLevelIndex.ToString() + "~lastSelectedColonyIndex"));
		}
		// Both colony buttons lose their selection, which also hides the load panel, so a newly
		// picked scenario starts with neither open.
		this._loadColonyButton.TurnOffSelection();
		this._newColonyEnableButton.TurnOffSelection();
		
			
		PlayerPrefs.SetInt ("lastSelectedScenarioIndex", this._scenarioLevelIndex);
		PlayerPrefs.Save ();

		// UILoadColony reads _currentScenarioSelect when loading, so an entry must be selected
		// before a colony can be loaded.
		this._colonyLoader._currentScenarioSelect = this;
		Camera.main.transform.GetComponent<SaveGameManager> ()._levelName = this._levelName;
		Camera.main.transform.GetComponent<CameraPlanetJumper> ().SetPlanetForJump (this._myPlanetTransform, this._myPlanetViewTransform);

		this._goalSetter.SetGoals (this._dateAchieveRevenuGoal, this._revenueGoal, this._dateAchieveCrate1Goal, this._cratesWorth1Type, this._cratesWorth1Value, this._dateAchieveCrate2Goal, this._cratesWorth2Type, this._cratesWorth2Value, this._dateAchieveCrate3Goal, this._cratesWorth3Type, this._cratesWorth3Value);

		//Right Screen Setting
		UILevelSelectScreenRight screenRight = this._screenRight.GetComponent<UILevelSelectScreenRight>();
		screenRight._description.text = this._levelDescription;
		screenRight._image.sprite = this._levelImage;
		// The right panel title joins the number and title with two spaces, for example '3  Mars'.
		screenRight._title.text = this._textNumber.text + "  " + this._textTitle.text;
		Camera.main.transform.GetComponent<CameraPlanetJumper>()._newPlanetTitle = this._myPlanetTransform.name;
	}
	
	public void SelectMyButtonInstantPlanetJump(){
		// Ensures the description is translated before it is copied to the right panel.
		this.AwakeCode ();
		
		if (this._scenarioSetup._cachedSelection != null) {
			if (this._scenarioSetup._cachedSelection.transform.GetInstanceID () != this._myButton._selectionHighlight.transform.GetInstanceID()){
				this._scenarioSetup._cachedSelection.enabled = false;	
			}
		}
		this._scenarioSetup._cachedSelection = this._myButton._selectionHighlight;
		this._myButton._selectionHighlight.enabled = true;
		
		if(this._saveInfos.Count == 0){
			this._loadColonyButton.DisableMe();
		}
		else{
			this._loadColonyButton.EnableMe();
			this._colonyLoader._monthsToCompleteGoals = this._monthsToCompleteGoals;
			this._colonyLoader.SetupInitial(this._saveInfos, PlayerPrefs.GetInt(this._scenarioLevelIndex.ToString() + "~lastSelectedColonyIndex"));
		}
		this._loadColonyButton.TurnOffSelection();
		this._newColonyEnableButton.TurnOffSelection();
		
		
		PlayerPrefs.SetInt ("lastSelectedScenarioIndex", this._scenarioLevelIndex);
		PlayerPrefs.Save ();
		
		this._colonyLoader._currentScenarioSelect = this;
		Camera.main.transform.GetComponent<SaveGameManager> ()._levelName = this._levelName;
		// Moves the camera to the planet at once, where SelectMyButton uses SetPlanetForJump.
		Camera.main.transform.GetComponent<CameraPlanetJumper> ().SetPlanetInstant (this._myPlanetTransform, this._myPlanetViewTransform);
		
		this._goalSetter.SetGoals (this._dateAchieveRevenuGoal, this._revenueGoal, this._dateAchieveCrate1Goal, this._cratesWorth1Type, this._cratesWorth1Value, this._dateAchieveCrate2Goal, this._cratesWorth2Type, this._cratesWorth2Value, this._dateAchieveCrate3Goal, this._cratesWorth3Type, this._cratesWorth3Value);
		
		//Right Screen Setting
		UILevelSelectScreenRight screenRight = this._screenRight.GetComponent<UILevelSelectScreenRight>();
		screenRight._description.text = this._levelDescription;
		screenRight._image.sprite = this._levelImage;
		screenRight._title.text = this._textNumber.text + "  " + this._textTitle.text;
		Camera.main.transform.GetComponent<CameraPlanetJumper>()._newPlanetTitle = this._myPlanetTransform.name;

	}
}
