/*
 * Shows one row of the save list. SetupColonyButton parses a save's string fields into stored
 * status values. OnMouseClickBehavior makes the row the loader's selection and writes those values
 * as localized text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIColonySelectButton : UIButtonGeneral {

	public UILoadColony _buttonThatBeginsLoad;
	public UIColonyLoader _myLoader;
	public int _mySelectionIndex;
    public bool _isStarterLevel;

	public Text _mySaveName;
	public Text _missionStatus;
	public Text _medallionStatus;
	public Text _currentTime;
	private bool _missionStatusBool;
	private bool _medallionStatusBool;
    private bool _failedStatusBool;
	private int _currentTimeInMonths;
	
	/// <summary>
	/// Expects at least five fields: name, mission done, medallion done, months elapsed and starter
	/// flag. A save counts as failed when the elapsed months exceed the limit and the mission is
	/// not done. For example, a limit of 24 with 30 months elapsed and the mission unfinished is a
	/// failure.
	/// </summary>
	public void SetupColonyButton(List<string> saveInfo, int selectionIndex, int monthsToCompleteGoals)
	{
		_mySaveName.text = saveInfo [0];
		_missionStatusBool = bool.Parse (saveInfo [1]);
		_medallionStatusBool = bool.Parse (saveInfo [2]);
		_currentTimeInMonths = int.Parse (saveInfo [3]);
        _isStarterLevel = bool.Parse(saveInfo[4]);
		
		_mySelectionIndex = selectionIndex;

        _failedStatusBool = ((monthsToCompleteGoals < _currentTimeInMonths) && (!_missionStatusBool));
	}

	public override void OnMouseClickBehavior()
	{
		if (!Camera.main.transform.GetComponent<LoadingScreenReferences>().IsLoadingScreenActive())
			SelectNoise();
		// Turning off the cached highlight first leaves only one row lit, and the loader then
		// stores this row's image to clear next time.
		if (_myLoader._cachedColonySelectionImage != null)
			_myLoader._cachedColonySelectionImage.enabled = false;
		_myLoader._cachedColonySelectionImage = _selectionHighlight;
		_myLoader._currentSelectedIndex = _mySelectionIndex;
		_selectionHighlight.enabled = true;

        // The key is built from the scenario index, so each scenario keeps its own remembered row.
        if (_myLoader._currentScenarioSelect != null)
            PlayerPrefs.SetInt(_myLoader._currentScenarioSelect._scenarioLevelIndex.ToString() + "~lastSelectedColonyIndex", _mySelectionIndex);

        CanvasTranslatorSelectionScreen myTrans = transform.root.GetComponent<CanvasTranslatorSelectionScreen>();
        
        // Completed takes priority over failed. Each label uses the root canvas's translation when
        // one exists and the English text otherwise.
        if (_missionStatusBool)
        {
            if (myTrans._translationDict.ContainsKey("COMPLETED"))
                _missionStatus.text = myTrans._translationDict["COMPLETED"];
            else
                _missionStatus.text = "COMPLETED";
            _missionStatus.color = new Color(1f, .89f, 0);
        }
        else if (!_failedStatusBool)
        {
            if (myTrans._translationDict.ContainsKey("IN PROGRESS"))
                _missionStatus.text = myTrans._translationDict["IN PROGRESS"];
            else
                _missionStatus.text = "IN PROGRESS";
            _missionStatus.color = Color.white;
        }
        else
        {
            if (myTrans._translationDict.ContainsKey("FAILED"))
                _missionStatus.text = myTrans._translationDict["FAILED"];
            else
                _missionStatus.text = "FAILED";
            _missionStatus.color = Color.red;
        }
        
        // The medallion looks up the COMPLETED translation key but falls back to ACHIEVED. It also
        // shows failed based on the mission's failure flag.
        if (_medallionStatusBool)
        {
            if (myTrans._translationDict.ContainsKey("COMPLETED"))
                _medallionStatus.text = myTrans._translationDict["COMPLETED"];
            else
                _medallionStatus.text = "ACHIEVED";
            _medallionStatus.color = new Color(1f, .89f, 0);
        }
        else if (!_failedStatusBool)
        {
            if (myTrans._translationDict.ContainsKey("IN PROGRESS"))
                _medallionStatus.text = myTrans._translationDict["IN PROGRESS"];
            else
                _medallionStatus.text = "IN PROGRESS";
            _medallionStatus.color = Color.white;
        }
        else
        {
            if (myTrans._translationDict.ContainsKey("FAILED"))
                _medallionStatus.text = myTrans._translationDict["FAILED"];
            else
                _medallionStatus.text = "FAILED";
            _medallionStatus.color = Color.red;
        }
        
        // Months count from zero, so 14 shows as MAR - Y2: 14 % 12 = 2 and 14 / 12 + 1 = 2.
        string position = IntMonthToString(_currentTimeInMonths % 12);
        if (myTrans._translationDict.ContainsKey(position))
            position = myTrans._translationDict[position];
        _currentTime.text = position + " - Y" + ((_currentTimeInMonths / 12) + 1);
		
		_buttonThatBeginsLoad._isStartLevel = _isStarterLevel;
	}

    private string IntMonthToString(int month)
    {
        switch (month)
        {
            case 0: return "JAN";
            case 1: return "FEB";
            case 2: return "MAR";
            case 3: return "APR";
            case 4: return "MAY";
            case 5: return "JUN";
            case 6: return "JUL";
            case 7: return "AUG";
            case 8: return "SEP";
            case 9: return "OCT";
            case 10: return "NOV";
            case 11: return "DEC";
        }
		// A month outside 0..11, such as a negative remainder from %, gives an empty label.
		return string.Empty;
    }
}
