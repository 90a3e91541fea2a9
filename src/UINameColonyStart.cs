/*
 * Checks a typed colony name and starts a new game under it. A blank name, a name with a forbidden
 * character and a name matching an existing save of the current scenario each show their own error
 * object. On success it stores the save count in PlayerPrefs, gives SaveGameManager the level and
 * save name, sets the SceneLoader's starter flag and loads the scene. _requestStarterLevel is set
 * by the STARTER toggle in UIOnOffButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UINameColonyStart : UIButtonGeneral
{
    public Text _text1;
    public Text _text2;

    public InputField _inputField;
    public UIColonyLoader _colonyLoader;
    public GameObject _error0;
    public GameObject _error1;
    public GameObject _error2;

    public bool _requestStarterLevel = false;

    /// <summary>
    /// Rejects control characters and each listed symbol; letters, digits, spaces and other
    /// punctuation pass.
    /// </summary>
    private bool DetermineCharacterValidity(char c)
    {
        if (char.IsControl(c) || c == '<' || c == '>' || c == ':' || c == '"' || c == '/' || c == '\\' || c == '|' || c == '?'
            || c == '*' || c == '.' || c == '~')
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fails at the first bad character; an empty string passes, but the caller rules that out
    /// first.
    /// </summary>
    private bool DetermineStringValid(string checkString)
    {
        char[] listOfChars = checkString.ToCharArray();

        foreach(char c in listOfChars)
        {
            if(DetermineCharacterValidity(c) == false)
            {
                return false;
            }
        }

        return true;
    }

    public override void OnMouseClickBehavior()
    {
        if(_inputField.text.Trim() != string.Empty)
        {
            bool conflict = false;

            // Lowercasing makes the duplicate check case-insensitive: "Alpha" clashes with an
            // existing "alpha"; validation also runs on this text, since lowercasing leaves the
            // forbidden symbols unchanged.
            string lowerText = _inputField.text.Trim().ToLower();

            if(!DetermineStringValid(lowerText))
            {
                _error2.gameObject.SetActive(true);
                return;
            }

            foreach (List<string> items in _colonyLoader._currentScenarioSelect._saveInfos)
            {
                //0th space is always colony name
                string compareString = items[0].ToLower();

                if (lowerText == compareString)
                {
                    conflict = true;
                    break;
                }
            }

            if (!conflict)
            {
                // The key is prefixed by the scenario level index; e.g. level index 2 with 3 saves
                // in _colonyLoader writes 3 under "2~lastSelectedColonyIndex".
                PlayerPrefs.SetInt(_colonyLoader._currentScenarioSelect._scenarioLevelIndex.ToString() + "~lastSelectedColonyIndex", _colonyLoader._saveInfos.Count);

                //We need to figure out which level we are loading - default levl or _STARTER
                if(_requestStarterLevel)
                {
                    // A starter run loads the level name with "STARTER" prefixed.
                    Camera.main.transform.GetComponent<SaveGameManager>()._levelName = ("STARTER" + _colonyLoader._currentScenarioSelect._levelName);
                }
                else
                {
                    Camera.main.transform.GetComponent<SaveGameManager>()._levelName = _colonyLoader._currentScenarioSelect._levelName;
                }

                GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>()._startLevel = _requestStarterLevel;

                // The save is stored under the trimmed name, the same text the check above used.
                Camera.main.transform.GetComponent<SaveGameManager>()._saveName = _inputField.text.Trim();
                Camera.main.transform.GetComponent<SaveGameManager>().LoadScene();
            }else
            {
                _error0.gameObject.SetActive(true);
            }

        }else
        {
            // The blank-name error object is optional; with none assigned a blank name does
            // nothing.
            if (_error1 != null)
            {
                _error1.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each time the panel opens, both texts and the input are cleared.
    /// </summary>
    private void OnEnable()
    {
        _text1.text = string.Empty;
        _text2.text = string.Empty;
        _inputField.text = string.Empty;
    }
}
