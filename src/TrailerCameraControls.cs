/*
 * Provides an IMGUI control panel and keyboard shortcuts that retune the main camera's RTS
 * movement components, toggle scene effects and drive lock-on, orbit height and field-of-view
 * changes. OnGUI draws the panel on each GUI event while _guiEnabled is set, writing edited values
 * straight into the camera components and calling the toggle methods. Update polls keys every
 * frame for lock-on, canvas hiding, panel hiding, orbit height, FOV and pause. Several toggles
 * keep their own bool here rather than reading the scene, so their first call sets the opposite of
 * that field's initial value. Awake already reads Camera.main and its RtsCamera, so both must
 * exist by then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.PostProcessing;

public class TrailerCameraControls : MonoBehaviour {

    public List<UnityEngine.PostProcessing.PostProcessingProfile> _profileList = new List<UnityEngine.PostProcessing.PostProcessingProfile>();

    /// <summary>
    /// Set by the SetContainerType button; while true, OnGUI calls SetMaterialContainer on every
    /// GUI event until a selected container accepts the type, which clears it again.
    /// </summary>
    private bool _requestingSetContainerType;

    /// <summary>
    /// Main camera FOV captured in Awake, restored by the ResetFOV button.
    /// </summary>
    private float _defaultFOV;

    public bool _guiEnabled = true;
    /// <summary>
    /// Text typed into the container-type field, passed to SetMaterialContainer as the item type.
    /// </summary>
    private string _containerSetType = string.Empty;
    private float _fovSpeed = 20;
    public UIResearchUnlockButtonRedo _researchButton;

    /// <summary>
    /// Armed by Alpha0; the next left click casts the lock-on ray and disarms it.
    /// </summary>
    private bool _waitingLockOnRayCast = false;

    /// <summary>
    /// Assigned to each MirrorReflection's reflectionMask by ToggleWaterReflections: _reflectionOn
    /// while the toggle is on, _reflectionOff otherwise.
    /// </summary>
    public LayerMask _reflectionOff;
    public LayerMask _reflectionOn;
    /// <summary>
    /// Starts false, so the first ToggleWaterReflections call applies _reflectionOn.
    /// </summary>
    private bool _waterReflectionsOn = false;
    private int _currentProfileCount = 0;

    /// <summary>
    /// Starts true, so the first ToggleHighlightEdges call hides the selection and hover renderers.
    /// </summary>
    private bool _highlightEdgesActive = true;
    /// <summary>
    /// Divided by 100 in MoveOrbitPointHeightOffset, so 5 moves the look-at height 0.05 units per
    /// frame while an arrow key is held.
    /// </summary>
    private float _orbitPointUpDownSpeed = 5f;

    public GameObject _stopMotionCamera;

    /// <summary>
    /// Tracks the canvas enabled state that ToggleUI flips with the M key.
    /// </summary>
    private bool _canvasEnabled = true;
    /// <summary>
    /// MAPFX objects that ToggleMapFX switched off; inactive objects drop out of tag searches, so
    /// this list is how they are found again.
    /// </summary>
    private List<GameObject> _hiddenMapFx = new List<GameObject>();
    public UIPauseButton _pauseButton;

    void OnGUI()
    {
        if (_guiEnabled)
        {

            RtsCamera rtsC = Camera.main.transform.GetComponent<RtsCamera>();
            RtsCameraMouse rtsCM = Camera.main.transform.GetComponent<RtsCameraMouse>();
            // The key and mouse components are dereferenced by the fields below without checks, so
            // both must be on the main camera.
            RtsCameraKeys rtsCK = Camera.main.transform.GetComponent<RtsCameraKeys>();



            float _floatReader = 0f;
            int _intReader = 0;
            //Highlight Edges Button
            if (GUI.Button(new Rect(1470f, 400f, 145f, 30f), "Toggle Highlight Edges"))
            {
                ToggleHighlightEdges();
            }

            //Rotation Speed
            GUI.Button(new Rect(1470f, 430f, 115f, 30f), "RotationSpeed");
            _floatReader = 0;
            // TextField shows the current value and returns the edited text; only text that parses
            // as an int is written back. Anything else, such as an empty field or 2.5, leaves the
            // value unchanged, so the next GUI event redraws the old number.
            if (int.TryParse(GUI.TextField(new Rect(1585f, 430f, 95f, 30f), rtsCK.RotateSpeed.ToString()), out _intReader))
            {
                rtsCK.RotateSpeed = _intReader;
            }
            //Pan Speed
            GUI.Button(new Rect(1470f, 460f, 115f, 30f), "PanSpeed");
            _floatReader = 0;
            if (int.TryParse(GUI.TextField(new Rect(1585f, 460f, 95f, 30f), rtsCK.MoveSpeed.ToString()), out _intReader))
            {
                rtsCK.MoveSpeed = _intReader;
            }
            //MoveInSpeed
            GUI.Button(new Rect(1470f, 490f, 115f, 30f), "MoveInSpeed");
            _floatReader = 0;
            if (int.TryParse(GUI.TextField(new Rect(1585f, 490f, 95f, 30f), rtsCM.ZoomSpeed.ToString()), out _intReader))
            {
                // Written to both the mouse and key components so wheel and keyboard zoom use the
                // same value.
                rtsCM.ZoomSpeed = _intReader;
                rtsCK.ZoomSpeed = _intReader;
            }
            //HeightSpeed
            GUI.Button(new Rect(1470f, 520f, 115f, 30f), "HeightSpeed");
            _floatReader = 0;
            // _orbitPointUpDownSpeed and _fovSpeed are floats, but parsing as int means only whole
            // numbers can be entered for them.
            if (int.TryParse(GUI.TextField(new Rect(1585f, 520f, 95f, 30f), _orbitPointUpDownSpeed.ToString()), out _intReader))
            {
                _orbitPointUpDownSpeed = _intReader;
            }
            //FovSpeed
            GUI.Button(new Rect(1470f, 550f, 115f, 30f), "FovSpeed");
            _floatReader = 0;
            if (int.TryParse(GUI.TextField(new Rect(1585f, 550f, 95f, 30f), _fovSpeed.ToString()), out _intReader))
            {
                _fovSpeed = _intReader;
            }

            if (GUI.Button(new Rect(1470f, 580f, 155f, 30f), "ToggleStopmotionActive"))
            {
                ToggleStopMotionCameraActive();
            }

            if (GUI.Button(new Rect(1470f, 610f, 145f, 30f), "TogglePostProfile"))
            {
                ToggleAntEffect();
            }

            if (GUI.Button(new Rect(1470f, 640f, 145f, 30f), "ToggleWaterReflect"))
            {
                ToggleWaterReflections();
            }
            if (GUI.Button(new Rect(1470f, 670f, 170f, 30f), "ToggleResearchRequirements"))
            {
                if (_researchButton != null)
                {
                    // Flipped only when a research button is assigned; otherwise the click does
                    // nothing.
                    _researchButton._developerIgnoreRequiredResearchMaterials = !_researchButton._developerIgnoreRequiredResearchMaterials;
                }
            }
            if (GUI.Button(new Rect(1470f, 700f, 100f, 30f), "ResetFOV"))
            {
                // Restores the FOV captured in Awake, undoing any K/I adjustment.
                Camera.main.fieldOfView = _defaultFOV;
            }


            // These label buttons ignore their click result and serve only as captions for the
            // text fields beside them.
            GUI.Button(new Rect(1470f, 730f, 115f, 30f), "TiltSpeed");
            _floatReader = 0;
            if (int.TryParse(GUI.TextField(new Rect(1585f, 730f, 95f, 30f), rtsCK.TiltSpeed.ToString()), out _intReader))
            {
                rtsCK.TiltSpeed = _intReader;
            }

            if (GUI.Button(new Rect(1470f, 760f, 145f, 30f), "Enable/Disable Cam Col"))
            {
                EnableDisableCollisionsCamera();
            }



            _floatReader = 0;
            // The typed string takes effect only once SetContainerType is armed and a container is
            // selected.
            _containerSetType = GUI.TextField(new Rect(1470f, 790f, 95f, 30f), _containerSetType);

            if (GUI.Button(new Rect(1470f, 820f, 160f, 30f), "SetContainerType " + _requestingSetContainerType))
            {
                _requestingSetContainerType = !_requestingSetContainerType;
            }
            // Runs on every GUI event while armed, so it keeps polling the current selection until
            // an object with BasicContainerStandalone is selected.
            if (_requestingSetContainerType)
            {
                SetMaterialContainer(_containerSetType);
            }

            if (GUI.Button(new Rect(1470f, 850f, 160f, 30f), "ToggleMapFx"))
            {
                ToggleMapFX();
            }

            if (GUI.Button(new Rect(1470f, 880f, 220f, 30f), "ToggleSmoothMove"))
            {
                // Reads and writes the same component, so each click inverts whatever smoothing
                // state it currently has.
                Camera.main.transform.GetComponent<RtsCamera>()._movementSmooth = !Camera.main.transform.GetComponent<RtsCamera>()._movementSmooth;
            }
            if (GUI.Button(new Rect(1470f, 910f, 220f, 30f), "ToggleRigGhost"))
            {
                // Shows or hides only the first child's MeshRenderer on the drag selector's
                // mining-rig ghost, so that ghost needs a child carrying a MeshRenderer.
                Camera.main.transform.GetComponent<DragSelecter>()._miningRigGhost.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = !Camera.main.transform.GetComponent<DragSelecter>()._miningRigGhost.transform.GetChild(0).GetComponent<MeshRenderer>().enabled;
            }
        }
    }

    /// <summary>
    /// Flips each tagged object independently, so objects already in mixed states stay mixed.
    /// FindGameObjectsWithTag sees only active objects, so anything switched off here is remembered
    /// for the next call.
    /// </summary>
    public void ToggleMapFX()
    {
        List<GameObject> _myFx = new List<GameObject>(GameObject.FindGameObjectsWithTag("MAPFX"));
        foreach (GameObject hidden in _hiddenMapFx)
        {
            // Skips destroyed entries and ones reactivated elsewhere and already found by tag, so
            // no object is flipped twice in one call.
            if (hidden != null && !_myFx.Contains(hidden))
            {
                _myFx.Add(hidden);
            }
        }
        // Cleared before the flip loop so afterwards it holds exactly the objects this call hides.
        _hiddenMapFx.Clear();
        foreach (GameObject go in _myFx)
        {
            if (go.gameObject.activeSelf)
            {
                go.gameObject.SetActive(false);
                _hiddenMapFx.Add(go.gameObject);
            }
            else if (!go.gameObject.activeSelf) {
                go.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies the typed item type to the currently selected non-factory object when it has a
    /// BasicContainerStandalone, sets its amount to 999999 and disarms the request; no selection or
    /// a non-container leaves the request armed.
    /// </summary>
    public void SetMaterialContainer(string setType)
    {
        PlayerSelectionAndHover selObj = Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedNonFactoryObject;
        if (selObj != null) 
        {
            if (selObj.transform.GetComponent<BasicContainerStandalone>() != null)
            {
                _requestingSetContainerType = false;
                selObj.transform.GetComponent<BasicContainerStandalone>()._singleItemType = setType;
                selObj.transform.GetComponent<BasicContainerStandalone>()._ItemAmount = 999999;
            }
        }

    }


    /// <summary>
    /// Must run before any K/I change for ResetFOV to return to the scene's starting FOV; also sets
    /// RtsCamera.MinTilt to -85.
    /// </summary>
    void Awake()
    {
        _defaultFOV = Camera.main.fieldOfView;

        Camera.main.transform.GetComponent<RtsCamera>().MinTilt = -85;
    }
    /// <summary>
    /// Flips RtsCamera's _trailerIgnoreGetHeight for the Enable/Disable Cam Col button.
    /// </summary>
    void EnableDisableCollisionsCamera()
    {
        Camera.main.transform.GetComponent<RtsCamera>()._trailerIgnoreGetHeight = !Camera.main.transform.GetComponent<RtsCamera>()._trailerIgnoreGetHeight;
    }
    /// <summary>
    /// Sets every selection and hover renderer to the new flag rather than flipping each, so all
    /// end in one state. Only each object's root and two child levels are changed, and objects
    /// inactive at call time are skipped and keep their previous state.
    /// </summary>
    void ToggleHighlightEdges()
    {
        _highlightEdgesActive = !_highlightEdgesActive;

        GameObject[] g;
        g = FindObjectsOfType<GameObject>();
        foreach (GameObject go in g)
        {
            if (go.activeInHierarchy)
            {
                PlayerSelectionAndHover ch = go.transform.GetComponent<PlayerSelectionAndHover>();
                if (ch != null)
                {
                    if (ch._selectionObject != null)
                    {
                        if (ch._selectionObject.GetComponent<MeshRenderer>() != null)
                        {
                            ch._selectionObject.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                        }

                        foreach (Transform t in ch._selectionObject.transform)
                        {
                            if (t.GetComponent<MeshRenderer>() != null)
                            {
                                t.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                            }
                            foreach (Transform t1 in t)
                            {
                                if (t1.GetComponent<MeshRenderer>() != null)
                                {
                                    t1.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                                }
                            }
                        }
                    }
                    if (ch._hoverObject != null)
                    {
                        if (ch._hoverObject.GetComponent<MeshRenderer>() != null)
                        {
                            ch._hoverObject.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                        }
                        foreach (Transform t in ch._hoverObject.transform)
                        {
                            if (t.GetComponent<MeshRenderer>() != null)
                            {
                                t.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                            }
                            foreach (Transform t1 in t)
                            {
                                if (t1.GetComponent<MeshRenderer>() != null)
                                {
                                    t1.GetComponent<MeshRenderer>().enabled = _highlightEdgesActive;
                                }
                            }
                        }
                    } 
                }
            }
        }
    }
    /// <summary>
    /// Unlike the panel fields, which write the RtsCameraKeys values, these three add a delta to
    /// the RtsCameraMouse values.
    /// </summary>
    void ChangeRotationSpeed(float value)
    {
        Camera.main.transform.GetComponent<RtsCameraMouse>().RotateSpeed += value;
    }
    void ChangePanSpeed(float value)
    {
        Camera.main.transform.GetComponent<RtsCameraMouse>().PanSpeed += value;
    }
    void ChangeZoomSpeed(float value)
    {
        Camera.main.transform.GetComponent<RtsCameraMouse>().ZoomSpeed += value;
    }
    void ChangeOrbitUpDownSpeed(float value)
    {
        _orbitPointUpDownSpeed += value;
    }
    void MoveOrbitPointHeightOffset(float multitplier)
    {
        RtsCamera rtsC = Camera.main.transform.GetComponent<RtsCamera>();
        // The compound assignment inside Clamp first writes the unclamped sum to
        // LookAtHeightOffset; the next line overwrites it with the value clamped to 1.5..200.
        // Example: offset 199.98, speed 5, multiplier 1 gives 200.03, stored as 200.
        float _lookAtHeightOffset = Mathf.Clamp(rtsC.LookAtHeightOffset += (_orbitPointUpDownSpeed / 100) * multitplier, 1.5f, 200);
        Camera.main.transform.GetComponent<RtsCamera>().LookAtHeightOffset = _lookAtHeightOffset;
    }
    void ToggleUI()
    {
        _canvasEnabled = !_canvasEnabled;
        // Needs a CanvasReferenceWorldSprite on the main camera whose _canvasReference carries a
        // Canvas; disabling the Canvas hides its UI without deactivating any objects.
        Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.GetComponent<Canvas>().enabled = _canvasEnabled;
    }

    /// <summary>
    /// Called every Update. A left click while armed disarms first, then casts up to 1000 units and
    /// follows the root object of the hit collider; a miss leaves nothing followed, since Alpha0
    /// already cleared it. While an object is followed, LookAt moves to its position each frame.
    /// </summary>
    void ShootLockOnRayCast()
    {
        if (Input.GetMouseButtonDown(0) && _waitingLockOnRayCast)
        {
            _waitingLockOnRayCast = false;
            RaycastHit hit;
            Ray ray;
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                Camera.main.transform.GetComponent<RtsCamera>()._followObject = hit.transform.root.gameObject;
            }
        }
        if (Camera.main.transform.GetComponent<RtsCamera>()._followObject != null)
        {
            Camera.main.transform.GetComponent<RtsCamera>().LookAt = Camera.main.transform.GetComponent<RtsCamera>()._followObject.transform.position;
        }
    }

    /// <summary>
    /// Only Water-tagged objects with a CalmWater MirrorReflection change; the flag flips even when
    /// none exist.
    /// </summary>
    void ToggleWaterReflections()
    {
        _waterReflectionsOn = !_waterReflectionsOn;
        GameObject[] _waters = GameObject.FindGameObjectsWithTag("Water");
        foreach (GameObject go in _waters)
        {
            if (go.GetComponent<CalmWater.MirrorReflection>() != null)
            {
                if (_waterReflectionsOn)
                {
                    go.GetComponent<CalmWater.MirrorReflection>().reflectionMask = _reflectionOn;
                }
                else
                {
                    go.GetComponent<CalmWater.MirrorReflection>().reflectionMask = _reflectionOff;
                }
            }
        }
    }

    void ToggleAntEffect()
    {
        // Flips depth of field on the profile object held by the main camera's
        // PostProcessingBehaviour, so any other camera using that same profile changes too.
        Camera.main.transform.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.depthOfField.enabled = !Camera.main.transform.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.depthOfField.enabled;
    }

    void ToggleStopMotionCameraActive()
    {
        if (_stopMotionCamera != null)
        {
            // Does nothing when no stop-motion camera is assigned.
            _stopMotionCamera.gameObject.SetActive(!_stopMotionCamera.gameObject.activeSelf);
        }
    }
    void Update()
	{
        // Alpha0 arms or disarms lock-on and always releases the followed object, so pressing it
        // twice stops following without picking a new target.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            _waitingLockOnRayCast = !_waitingLockOnRayCast;
            Camera.main.transform.GetComponent<RtsCamera>()._followObject = null;
        }

        ShootLockOnRayCast();


        if (Input.GetKeyDown(KeyCode.M))
        {
            ToggleUI();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            _guiEnabled = !_guiEnabled;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            MoveOrbitPointHeightOffset(1f);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            MoveOrbitPointHeightOffset(-1f);
        }

        if (Input.GetKey(KeyCode.K))
        {
            // Changes are per frame, not scaled by deltaTime, so the rate of change follows the
            // frame rate.
            Camera.main.fieldOfView += _fovSpeed / 100f;
        }
        if (Input.GetKey(KeyCode.I))
        {
            Camera.main.fieldOfView -= _fovSpeed / 100f;
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            // Requires _pauseButton to be assigned; P runs the same behaviour as clicking it.
            _pauseButton.OnMouseClickBehavior();
        }
    }
}
