/*
 * Drives two-position toggle switches whose meaning is chosen by the _type string. A switch's on
 * and off buttons share one UIOnOffDrag holding the current value; a click flips that value, moves
 * the knob to the matching button's _mySetPos and applies the setting: reversing a train or bounce
 * station, edge panning, depth of field, camera smoothing, or the starter and easy flags. Saved
 * options are restored from PlayerPrefs in Awake, and any other type hands the change to the
 * resource loader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class UIOnOffButton : MonoBehaviour
{
    /// <summary>
    /// Shared with the partner button; its _onValue is the switch state every branch reads and
    /// writes.
    /// </summary>
    public UIOnOffDrag _myDragger;
    public UIAcceptedResourcesLoader _myResourceLoader;

    /// <summary>
    /// Selects the branch in OnMouseDownBehave and AwakeCode; it must match a listed string
    /// exactly, including the space in "Edge Pan", or the click falls through to the resource
    /// loader branch.
    /// </summary>
    public string _type = string.Empty;
    public bool _onValue;
    public GameObject _enterEnableGO;
    /// <summary>
    /// Local position the knob moves to when this end's state is chosen.
    /// </summary>
    public Vector3 _mySetPos = new Vector3();
    /// <summary>
    /// The switch's two ends; every branch that moves the knob reads both.
    /// </summary>
    public UIOnOffButton _offButton, _onButton;

    /// <summary>
    /// Looked up once from the object tagged SaveLoader by the EASY paths and reused afterwards.
    /// </summary>
    private SceneLoader _theSceneLoader;
    public UINameColonyStart _colonyStart;

    public void OnMouseExitBehave()
    {
    }

    /// <summary>
    /// Hides the hover object when the switch is hidden, so it does not stay shown after the menu
    /// closes.
    /// </summary>
    private void OnDisable()
    {
        if (_enterEnableGO != null)
        {
            _enterEnableGO.gameObject.SetActive(false);
        }
    }

    public void OnMouseEnterBehave()
    {
        if (_enterEnableGO != null)
        {
            _enterEnableGO.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Every branch flips the shared value, so clicking either end toggles the switch; the clicked
    /// button's own position is not consulted.
    /// </summary>
    public void OnMouseDownBehave()
    {
        if(_type == "MineCartReverse")
        {
            // Train switches act only when the loader has a cached track object; otherwise the
            // knob stays put but the sound still plays.
            if(_myResourceLoader._cachedGO != null)
            {
                if (_myDragger._onValue == true)
                {
                    _myDragger.transform.localPosition = _offButton._mySetPos;
                    _myDragger._onValue = false;
                }
                else
                {
                    _myDragger.transform.localPosition = _onButton._mySetPos;
                    _myDragger._onValue = true;
                }

                


                // The break means only the first train in the track's dictionary is used; an empty
                // dictionary leaves trains alone though the knob has moved.
                foreach (GameObject go in _myResourceLoader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                {
                    // Mine carts get a request flag on the front train, while claw trains below
                    // call ReverseMovingDirection on theirs.
                    go.transform.GetComponent<Train>().GetFrontTrain()._playerRequestedReversal = true;
                    break;
                }


            }

            

        }else if(_type == "ClawTrainReverse")
        {
            if (_myResourceLoader._cachedGO != null)
            {
                if (_myDragger._onValue == true)
                {
                    _myDragger.transform.localPosition = _offButton._mySetPos;
                    _myDragger._onValue = false;
                }
                else
                {
                    _myDragger.transform.localPosition = _onButton._mySetPos;
                    _myDragger._onValue = true;
                }
                


                foreach (GameObject go in _myResourceLoader._cachedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                {
                    go.transform.GetComponent<ClawTrain>().GetFrontTrain().ReverseMovingDirection();
                    break;
                }

            }
        }else if(_type == "Edge Pan")
        {
            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
                // Saving on each change keeps the choice across sessions; AwakeCode reads this key
                // back.
                PlayerPrefs.SetInt("EdgePan", 0);
                PlayerPrefs.Save();
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
                PlayerPrefs.SetInt("EdgePan", 1);
                PlayerPrefs.Save();
            }


            // Applies the new value to the camera's screen-edge movement right away.
            if(Camera.main.transform.GetComponent<RtsCamera>() != null)
            {
                Camera.main.transform.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove = _myDragger._onValue;
            }
        }else if(_type == "ClawBounce")
        {
            // Bounce switches act only when the loader has a loaded station; the station is
            // reversed whichever end was clicked.
            if(_myResourceLoader._myLoadedGO != null)
            {
                if (_myDragger._onValue == true)
                {
                    _myDragger.transform.localPosition = _offButton._mySetPos;
                    _myDragger._onValue = false;
                }
                else
                {
                    _myDragger.transform.localPosition = _onButton._mySetPos;
                    _myDragger._onValue = true;
                }
                
                
                _myResourceLoader._myLoadedGO.GetComponent<ClawTrackBounceStation>().ReverseForwardConcerned();
            }
        }else if(_type == "DOFTiltShift")
        {
            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
                PlayerPrefs.SetInt("DOFTiltShift", 0);
                PlayerPrefs.Save();
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
                PlayerPrefs.SetInt("DOFTiltShift", 1);
                PlayerPrefs.Save();
            }

            // On means depth of field enabled in the camera's post-processing profile.
            ToggleAntEffect(_myDragger._onValue);
        }
        else if (_type == "CameraFriction")
        {
            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
                PlayerPrefs.SetInt("CameraFriction", 0);
                PlayerPrefs.Save();
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
                PlayerPrefs.SetInt("CameraFriction", 1);
                PlayerPrefs.Save();
            }

            // Inverted: friction on turns movement smoothing off, e.g. value true gives
            // _movementSmooth false.
            Camera.main.transform.GetComponent<RtsCamera>()._movementSmooth = !_myDragger._onValue;
        }else if(_type == "STARTER")
        {
            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
            }

            // Only records the choice; UINameColonyStart reads it when the new colony is started.
            _colonyStart._requestStarterLevel = _myDragger._onValue;
            
        }else if(_type == "EASY")
        {
            if(_theSceneLoader == null)
            {
                _theSceneLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
            }


            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
            }

            // The knob still flips when no SceneLoader is found; only the flag write is skipped.
            if (_theSceneLoader != null)
            {
                _theSceneLoader._forceEasyMode = _myDragger._onValue;
            }
            
        }else
        {
            // Covers every other _type, including the empty default.
            if (_myDragger._onValue == true)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
            }

            

            // Cleared here, while UIPriorityButton sets it true before the same loader call.
            _myResourceLoader._clickedPriorityButton = false;

            _myResourceLoader.SetAcceptedResourcesOfGO();
        }

        // Plays for every branch, even when a train or bounce switch had no target and nothing
        // changed.
        SelectSound();
    }

    public void SelectSound()
    {
        Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayMenuSelectionClip();
    }

    /// <summary>
    /// Restores the switch from saved state without a sound; types not listed here keep whatever
    /// knob position they had.
    /// </summary>
    public void AwakeCode()
    {
        if(_type == "Edge Pan")
        {
            // A missing key is treated as off and written back as 0, so later reads find a stored
            // value.
            if (PlayerPrefs.HasKey("EdgePan") == true)
            {
                if (PlayerPrefs.GetInt("EdgePan") == 0)
                {
                    _myDragger.transform.localPosition = _offButton._mySetPos;
                    _myDragger._onValue = false;
                }
                else
                {
                    _myDragger.transform.localPosition = _onButton._mySetPos;
                    _myDragger._onValue = true;
                }
            }else
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
                PlayerPrefs.SetInt("EdgePan", 0);
                PlayerPrefs.Save();

            }


            if (Camera.main.transform.GetComponent<RtsCamera>() != null)
            {
                Camera.main.transform.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove = _myDragger._onValue;
            }
        }else if(_type == "DOFTiltShift")
        {
            // GetInt returns 0 for a missing key, so depth of field starts off on first run
            // without the key being written.
            if (PlayerPrefs.GetInt("DOFTiltShift") == 0)
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;

            }
            else
            {
                _myDragger.transform.localPosition = _onButton._mySetPos;
                _myDragger._onValue = true;
            }

            ToggleAntEffect(_myDragger._onValue);
        }
        else if (_type == "CameraFriction")
        {
            if (PlayerPrefs.HasKey("CameraFriction") == true)
            {
                if (PlayerPrefs.GetInt("CameraFriction") == 0)
                {
                    _myDragger.transform.localPosition = _offButton._mySetPos;
                    _myDragger._onValue = false;
                  
                }
                else
                {
                    _myDragger.transform.localPosition = _onButton._mySetPos;
                    _myDragger._onValue = true;
                }
            }else
            {
                _myDragger.transform.localPosition = _offButton._mySetPos;
                _myDragger._onValue = false;
              
                PlayerPrefs.SetInt("CameraFriction", 0);
                PlayerPrefs.Save();
            }


            if (Camera.main.transform.GetComponent<RtsCamera>() != null)
            {
                Camera.main.transform.GetComponent<RtsCamera>()._movementSmooth = !_myDragger._onValue;
            }
        }else if(_type == "STARTER")
        {
            // Starter mode is forced on at every Awake, not read from prefs, and pushed to the
            // colony start button.
            _myDragger.transform.localPosition = _onButton._mySetPos;
            _myDragger._onValue = true;
            _colonyStart._requestStarterLevel = _myDragger._onValue;
        }else if(_type == "EASY")
        {
            // Easy mode always starts off, and the SceneLoader flag is cleared to match.
            _myDragger.transform.localPosition = _offButton._mySetPos;
            _myDragger._onValue = false;
            if (_theSceneLoader == null)
            {
                _theSceneLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
            }

            if (_theSceneLoader != null)
            {
                _theSceneLoader._forceEasyMode = _myDragger._onValue;
            }
        }
    }

    /// <summary>
    /// Runs after Awake and again on every later enable, so easy mode is reset each time; other
    /// types keep their state.
    /// </summary>
    private void OnEnable()
    {
        //When the main menu is opened, set this GUI element to disabled

        if(_type == "EASY")
        {
            _myDragger.transform.localPosition = _offButton._mySetPos;
            _myDragger._onValue = false;
            if (_theSceneLoader == null)
            {
                _theSceneLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SceneLoader>();
            }

            if (_theSceneLoader != null)
            {
                _theSceneLoader._forceEasyMode = _myDragger._onValue;
            }
        }


    }

    // Use this for initialization
    void Awake ()
    {
        AwakeCode();
	}

    /// <summary>
    /// Skipped when there is no main camera.
    /// </summary>
    private void ToggleAntEffect(bool value)
    {
        if (Camera.main != null)
        {
            Camera.main.transform.GetComponent<PostProcessingBehaviour>().profile.depthOfField.enabled = value;
        }
    }
}
