/*
 * Runs a scrolling list of saves that is shown through a fixed set of button children. _saveInfos
 * holds one string list per save. The top and bottom indices mark the window of saves mapped onto
 * the buttons, and _currentSelectedIndex marks the highlighted save. SetupInitial sizes the
 * window, SetupColonyButtons writes saves into the active buttons, and the shift methods move the
 * selection by one. A selection is made by calling the matching button's click behavior, which
 * writes the index back here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIColonyLoader : MonoBehaviour {
	
	/// <summary>
	/// Each inner list is one save. Element 0 is the save name, which DeleteSelectedSave matches
	/// on.
	/// </summary>
	public List<List<string>> _saveInfos = new List<List<string>>();
	
	public UILevelLoadColony _loadColonyButton;
	public UILevelScenarioSelectSetup _levelScenarioSelectSetup;
	public UILevelSelectScenarioSelect _currentScenarioSelect;

	public Image _cachedColonySelectionImage;
	
	public Transform _scrollBoxParent;
	public GameObject _colonySelectButtonPrefab;
	private List<GameObject> _currentColonySelectButtons = new List<GameObject>();
	private List<GameObject> _totalColonySelectButtons = new List<GameObject>();
	
	/// <summary>
	/// These are indices into _saveInfos, not child positions. The window covers at most five
	/// saves.
	/// </summary>
	public int _currentTopIndex = 0;
	public int _currentBottomIndex = 0;
	public int _currentSelectedIndex = 0;

    public int _monthsToCompleteGoals;
	
	/// <summary>
	/// Inside the window, only the selection moves. At the top edge, if saves remain above, the
	/// window and the selection both move up one and the buttons are rewritten before the new row
	/// is clicked.
	/// </summary>
	public void ShiftSelectionUp()
	{
		if (_currentSelectedIndex > _currentTopIndex)
		{
			//check for _currentSelectedIndex matches then activate the event OnMouseClickBehavior behavior on it
			_currentSelectedIndex--;
			foreach (Transform child in _scrollBoxParent)
			{
				if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == _currentSelectedIndex)
				{
					child.GetComponent<UIColonySelectButton>().OnMouseClickBehavior();
					break;
				}
			}
		}
		else if (_currentTopIndex > 0)
		{
			_currentTopIndex--;
			_currentBottomIndex--;
			_currentSelectedIndex--;
			SetupColonyButtons (_monthsToCompleteGoals);
			//configure current selection here too!
			foreach (Transform child in _scrollBoxParent)
			{
				if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == _currentSelectedIndex)
				{
					child.GetComponent<UIColonySelectButton>().OnMouseClickBehavior();
					break;
				}
			}
		}
	}
	
	public void ShiftSelectionDown()
	{
		if (_currentSelectedIndex < _currentBottomIndex)
		{
			_currentSelectedIndex++;
			foreach (Transform child in _scrollBoxParent)
			{
				if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == _currentSelectedIndex)
				{
					child.GetComponent<UIColonySelectButton>().OnMouseClickBehavior();
					break;
				}
			}
		}
		else if (_currentBottomIndex < _saveInfos.Count-1)
		{
			_currentTopIndex++;
			_currentBottomIndex++;
			_currentSelectedIndex++;
			SetupColonyButtons (_monthsToCompleteGoals);
			//configure current selection here too!
			foreach (Transform child in _scrollBoxParent)
			{
				if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == _currentSelectedIndex)
				{
					child.GetComponent<UIColonySelectButton>().OnMouseClickBehavior();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// The requested index is clamped to the last save. Then one button is enabled per save, up to
	/// the number of children, and the rest are hidden.
	/// </summary>
	public void SetupInitial (List<List<string>> saveInfo, int selectedIndex)
	{
		if (selectedIndex > saveInfo.Count - 1)
			selectedIndex = saveInfo.Count - 1;
		_saveInfos = saveInfo;
		int j = 1;
		foreach (Transform child in _scrollBoxParent)
		{
			if (j > _saveInfos.Count)
				child.gameObject.SetActive(false);
			else
				child.gameObject.SetActive(true);
			j++;
		}
		// An index past the fifth save becomes the bottom row, so index 7 gives a window of 3..7.
		// Otherwise the window starts at 0 and ends at the fifth save, or at the last save if
		// there are fewer.
		if (selectedIndex > 4)
		{
			_currentTopIndex = selectedIndex - 4;
			_currentBottomIndex = selectedIndex;
		}
		else
		{
			_currentTopIndex = 0;
			if (saveInfo.Count < 5)
				_currentBottomIndex = saveInfo.Count-1;
			else
				_currentBottomIndex = 4;
		}

        SetupColonyButtons(_monthsToCompleteGoals);

        //configure current selection here too!
        foreach (Transform child in _scrollBoxParent)
        {
            if (child.GetComponent<UIColonySelectButton>() == null)
                continue;
            if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == selectedIndex)
            {
                child.GetComponent<UIColonySelectButton>().OnMouseClickBehavior();
                break;
            }
        }
	}

    /// <summary>
    /// Active button i receives save _currentTopIndex + i, so the order of active children follows
    /// save order.
    /// </summary>
    public void SetupColonyButtons(int monthsToCompleteGoals)
    {
		int i = 0;
		foreach (Transform child in _scrollBoxParent)
		{
			if (child.gameObject.activeSelf == true && child.GetComponent<UIColonySelectButton>() != null)
			{
				child.GetComponent<UIColonySelectButton>().SetupColonyButton(_saveInfos[_currentTopIndex + i], _currentTopIndex + i, monthsToCompleteGoals);
				i++;
			}
		}
    }

    public UIColonySelectButton GetCurrentlySelectedButton(int selectedIndex)
    {
        foreach (Transform child in _scrollBoxParent)
        {
            if (child.GetComponent<UIColonySelectButton>()._mySelectionIndex == selectedIndex)
            {
                return child.GetComponent<UIColonySelectButton>();
            }
        }
        return null;
    }
	
	/// <summary>
	/// Deletes through SaveGameManager, adding a STARTER prefix to the level name for starter
	/// saves, then removes the first entry with the same name. If saves remain, the list is rebuilt
	/// at the same index, which SetupInitial clamps to the new last save. If none remain, the load
	/// button is disabled and this loader is hidden.
	/// </summary>
	public void DeleteSelectedSave()
	{
		SaveGameManager saveManager = Camera.main.transform.GetComponent<SaveGameManager> ();
        string levelName = GetCurrentlySelectedButton(_currentSelectedIndex)._mySaveName.text;

		saveManager.LevelInfoDeleteSave ((GetCurrentlySelectedButton(_currentSelectedIndex)._isStarterLevel ? "STARTER" : "") + _currentScenarioSelect._levelName, levelName);
        int index = 0;
        foreach (List<string> saveInfo in _saveInfos)
        {
            if (saveInfo[0] == levelName)
                break;
            index++;
        }
        _saveInfos.RemoveAt(index);
		if (_saveInfos.Count > 0)
			SetupInitial (_saveInfos, _currentSelectedIndex);
		else
		{
			_loadColonyButton.DisableMe ();
			transform.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Passes the scenario's level name and the selected save's name to SaveGameManager before
	/// asking it to load.
	/// </summary>
	public void LoadScene()
	{
		SaveGameManager saveManager = Camera.main.transform.GetComponent<SaveGameManager> ();
		saveManager._levelName = _currentScenarioSelect._levelName;
        saveManager._saveName = GetCurrentlySelectedButton(_currentSelectedIndex)._mySaveName.text;
		saveManager.LoadScene ();
	}
}
