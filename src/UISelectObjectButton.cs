/*
 * Build palette button that, when clicked, makes its item the one DragSelecter will place,
 * provided the item is unlocked. A UIOpenMenuCache on the UI root remembers the open panel and
 * selection highlight. Selecting one button therefore first closes the previous button's panel and
 * highlight, keeping one selection at a time under that root. Unlock state comes from Upgrades
 * flags looked up by _mySelectedObjectName, and a null _playerUpgrades treats the item as always
 * available. Start restores the selection for a button whose highlight begins enabled.
 * UIRocketUnlockButton calls the click handler directly after a purchase.
 */
using UnityEngine;

public class UISelectObjectButton : UIButtonGeneral
{
    /// <summary>
    /// Panel opened while this button is selected; it is stored in the menu cache so the next
    /// selection can close it.
    /// </summary>
    public GameObject _uiOpenObject;
    public GameObject _myBackgroundTurnOnObject;

    public GameObject _myBackGroundTurnOffObject;

    /// <summary>
    /// Name handed to DragSelecter._currentlySelectedObject and also used as the unlock lookup key.
    /// </summary>
    public string _mySelectedObjectName = string.Empty;
    /// <summary>
    /// When null, no unlock check is made: the button is always selectable and always highlights on
    /// hover.
    /// </summary>
    public Upgrades _playerUpgrades;

    /// <summary>
    /// Closed whenever this button makes a selection or is disabled.
    /// </summary>
    public GameObject _rocketUnlockOpenObject;
    public UnityEngine.UI.Image _lockImage;

    /// <summary>
    /// Hover panel, skipped on enter while the cached unlock panel is active.
    /// </summary>
    public UnityEngine.GameObject _uiHoverInfo;

    /// <summary>
    /// Names not listed here count as unlocked.
    /// </summary>
    private bool PlayerHasMyUpgrade()
    {
        // Several names share one flag. For example, the five claw track names Single, Turn,
        // PutDown, PickUp and UpLevel all read _unlockedClawTrain, while PitStop and Bounce each
        // read a flag of their own.
        switch (_mySelectedObjectName)
        {
            case "GreenHouse":
                {
                    return _playerUpgrades._unlockedGreenhouse;
                }
            case "RedFarm":
                {
                    return _playerUpgrades._unlockedFarm;
                }
            case "GreenFarm":
                {
                    return _playerUpgrades._unlockedFarm;
                }
            case "ClawTrackSingle":
                {
                    return _playerUpgrades._unlockedClawTrain;
                }
            case "ClawTrackTurn":
                {
                    return _playerUpgrades._unlockedClawTrain;
                }
            case "ClawTrackPutDown":
                {
                    return _playerUpgrades._unlockedClawTrain;
                }
            case "ClawTrackPickUp":
                {
                    return _playerUpgrades._unlockedClawTrain;
                }
            case "ClawTrackUpLevel":
                {
                    return _playerUpgrades._unlockedClawTrain;
                }
            case "Combiner":
                {
                    return _playerUpgrades._unlockedCombiner;
                }
            case "TrainTrackSingle":
                {
                    return _playerUpgrades._unlockedTrain;
                }
            case "TrainSilo":
                {
                    return _playerUpgrades._unlockedTrain;
                }
            case "TrainTunnelEntrance":
                {
                    return _playerUpgrades._unlockedTrain;
                }
            case "TrainTunnelExit":
                {
                    return _playerUpgrades._unlockedTrain;
                }

            case "TrainTrackSMoveL":
                {
                    return _playerUpgrades._unlockedTrain;
                }
            case "OilRig":
                {
                    return _playerUpgrades._unlockedOilDerrick;
                }
            case "StraightPipe":
                {
                    return _playerUpgrades._unlockedWaterworks;
                }
            case "UpLevelPipe":
                {
                    return _playerUpgrades._unlockedWaterworks;
                }
            case "PipeSmoveL":
                {
                    return _playerUpgrades._unlockedWaterworks;
                }
            case "WaterReservoir":
                {
                    return _playerUpgrades._unlockedWaterworks;
                }
            case "Rocket":
                {
                    return _playerUpgrades._unlockedRocket;
                }
            case "Underground":
                {
                    return _playerUpgrades._unlockedUnderground;
                }
            case "UndergroundYellow":
                {
                    return _playerUpgrades._unlockedUnderground;
                }
            case "UndergroundBlue":
                {
                    return _playerUpgrades._unlockedUnderground;
                }
            case "UndergroundGreen":
                {
                    return _playerUpgrades._unlockedUnderground;
                }
            case "Refiner":
                {
                    return _playerUpgrades._unlockedRefinerFactory;
                }
            case "Factory":
                {
                    return _playerUpgrades._unlockedRefinerFactory;
                }
            case "Door":
                {
                    return _playerUpgrades._unlockedRefinerFactory;
                }
            case "Conveyor":
                {
                    return _playerUpgrades._unlockedConveyor;
                }
            case "TransferClaw":
                {
                    return _playerUpgrades._unlockedConveyor;
                }
            case "ConveyorTurnRight":
                {
                    return _playerUpgrades._unlockedConveyor;
                }
            case "ConveyorTurnLeft":
                {
                    return _playerUpgrades._unlockedConveyor;
                }
            case "ClawTrackPitStop":
                {
                    return _playerUpgrades._unlockedClawPitStop;
                }
            case "ClawTrackBounce":
                {
                    return _playerUpgrades._unlockedCrateGate;
                }
        }

        return true;
    }

    /// <summary>
    /// The tether and recent-build resets run before every other check, so they happen even on
    /// clicks that change nothing else. Without _selectionHighlight nothing further happens.
    /// Clicking an already highlighted button, or one whose item is locked, leaves the current
    /// selection as it is.
    /// </summary>
    public override void OnMouseClickBehavior()
    {
        UnityEngine.Camera.main.transform.GetComponent<DragSelecter>().SetPowerPoleTether(false);
        UnityEngine.Camera.main.transform.GetComponent<DragSelecter>().ResetRecentlyBuiltObject();
        if (_selectionHighlight != null)
        {
            // These background swaps run before the highlight and unlock tests, so they happen
            // even when the item is locked or already selected.
            if (_myBackgroundTurnOnObject != null)
            {
                _myBackgroundTurnOnObject.gameObject.SetActive(true);
            }
            if (_myBackGroundTurnOffObject != null)
            {
                _myBackGroundTurnOffObject.gameObject.SetActive(false);
            }



            // The cache on the root holds the previous selection's panel, unlock panel and
            // highlight, shared by every button under the same root.
            UIOpenMenuCache openMenuCacheComponent = this.transform.root.GetComponent<UIOpenMenuCache>();
            if (_selectionHighlight.enabled == false)
            {
                SelectNoise();
                // A null _playerUpgrades skips the unlock check; this branch and the
                // PlayerHasMyUpgrade branch run the same selection steps.
                if (_playerUpgrades == null)
                {
                    UnityEngine.Camera.main.transform.GetComponent<DragSelecter>().SetPowerPoleTether(false);
                    // Closing the previous panel, unlock panel and highlight before storing this
                    // button's own keeps only one selection open; the unlock cache is closed but
                    // not replaced.
                    if (openMenuCacheComponent._uiOpenObjectCache != null)
                    {
                        openMenuCacheComponent._uiOpenObjectCache.gameObject.SetActive(false);
                    }
                    if (openMenuCacheComponent._uiOpenUnlockCache != null)
                    {
                        openMenuCacheComponent._uiOpenUnlockCache.gameObject.SetActive(false);
                    }

                    if (openMenuCacheComponent._uiObjectSelectionCache != null)
                    {
                        openMenuCacheComponent._uiObjectSelectionCache.enabled = false;
                    }
                    openMenuCacheComponent._uiOpenObjectCache = _uiOpenObject;
                    openMenuCacheComponent._uiObjectSelectionCache = _selectionHighlight;
                    _selectionHighlight.enabled = true;
                    if (_uiOpenObject != null)
                    {
                        _uiOpenObject.SetActive(true);
                    }
                    // From here DragSelecter places this item, and the cursor switches to build
                    // mode and leaves delete mode.
                    UnityEngine.Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = _mySelectedObjectName;
                    CurosorSetter curosorSetter = this.transform.root.GetComponent<CurosorSetter>();
                    curosorSetter._attemptingBuild = true;
                    curosorSetter._attemptingDelete = false;

                    if (_rocketUnlockOpenObject != null)
                    {
                        _rocketUnlockOpenObject.gameObject.SetActive(false);
                    }

                }
                else if (PlayerHasMyUpgrade())
                {
                    // Reached only when the item's flag is set or its name is absent from the
                    // lookup.
                    UnityEngine.Camera.main.transform.GetComponent<DragSelecter>().SetPowerPoleTether(false);

                    if (openMenuCacheComponent._uiOpenObjectCache != null)
                    {
                        openMenuCacheComponent._uiOpenObjectCache.gameObject.SetActive(false);
                    }
                    if (openMenuCacheComponent._uiOpenUnlockCache != null)
                    {
                        openMenuCacheComponent._uiOpenUnlockCache.gameObject.SetActive(false);
                    }

                    if (openMenuCacheComponent._uiObjectSelectionCache != null)
                    {
                        openMenuCacheComponent._uiObjectSelectionCache.enabled = false;
                    }
                    openMenuCacheComponent._uiOpenObjectCache = _uiOpenObject;
                    openMenuCacheComponent._uiObjectSelectionCache = _selectionHighlight;
                    // With this highlight enabled, a later click on the same button does nothing
                    // until another button's selection disables it through the cache.
                    _selectionHighlight.enabled = true;
                    if (_uiOpenObject != null)
                    {
                        _uiOpenObject.SetActive(true);
                    }
                    UnityEngine.Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = _mySelectedObjectName;

                    CurosorSetter curosorSetter = this.transform.root.GetComponent<CurosorSetter>();
                    curosorSetter._attemptingBuild = true;
                    curosorSetter._attemptingDelete = false;

                    if (_rocketUnlockOpenObject != null)
                    {
                        _rocketUnlockOpenObject.gameObject.SetActive(false);
                    }
                }
                else
                {
                }
            }
            else
            {
                if (_playerUpgrades != null)
                {
                }
            }
        }
    }

    /// <summary>
    /// The highlight appears only for usable items, so a locked item gets no hover highlight.
    /// </summary>
    public override void OnMouseEnterBehavior()
    {
        UIOpenMenuCache menuCacheObject = this.transform.root.GetComponent<UIOpenMenuCache>();
        bool openHoverPanel = true;
        // Only an active unlock panel blocks the hover info; a cached but hidden one does not.
        if (menuCacheObject._uiOpenUnlockCache != null)
        {
            if (menuCacheObject._uiOpenUnlockCache.gameObject.activeSelf)
            {
                openHoverPanel = false;
            }
        }

        if (_uiHoverInfo != null && openHoverPanel)
        {
            _uiHoverInfo.gameObject.SetActive(true);
        }


        if (_highlight != null)
        {
            if (_playerUpgrades == null)
            {
                _highlight.enabled = true;
            }
            else if (PlayerHasMyUpgrade())
            {
                _highlight.enabled = true;
            }

        }


    }

    /// <summary>
    /// Turns both off unconditionally, even if the enter handler left them off.
    /// </summary>
    public override void OnMouseExitBehavior()
    {
        if (_uiHoverInfo != null)
        {
            _uiHoverInfo.gameObject.SetActive(false);
        }

        if (_highlight != null)
        {
            _highlight.enabled = false;
        }
    }

    /// <summary>
    /// Closes the rocket unlock panel and hover info when this button is disabled, so they do not
    /// stay visible after the palette hides.
    /// </summary>
    private void OnDisable()
    {
        if (_rocketUnlockOpenObject != null)
        {
            _rocketUnlockOpenObject.gameObject.SetActive(false);
        }

        if (_uiHoverInfo != null)
        {
            _uiHoverInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A button whose highlight is already enabled at startup registers itself in the menu cache as
    /// the current selection and closes whatever was cached before. It also sets DragSelecter and
    /// build mode as a click would, but without the sound, the tether reset, the unlock panel close
    /// or the unlock check.
    /// </summary>
    private void Start()
    {
        if (_selectionHighlight != null)
        {
            if (_myBackgroundTurnOnObject != null)
            {

            }
            if (_myBackGroundTurnOffObject != null)
            {

            }


            UIOpenMenuCache openMenuCacheComponent = this.transform.root.GetComponent<UIOpenMenuCache>();
            if (_selectionHighlight.enabled == true)
            {


                if (openMenuCacheComponent._uiOpenObjectCache != null)
                {
                    openMenuCacheComponent._uiOpenObjectCache.gameObject.SetActive(false);
                }

                if (openMenuCacheComponent._uiObjectSelectionCache != null)
                {
                    openMenuCacheComponent._uiObjectSelectionCache.enabled = false;
                }
                openMenuCacheComponent._uiOpenObjectCache = _uiOpenObject;
                openMenuCacheComponent._uiObjectSelectionCache = _selectionHighlight;
                _selectionHighlight.enabled = true;
                if (_uiOpenObject != null)
                {
                    _uiOpenObject.SetActive(true);
                }
                UnityEngine.Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedObject = _mySelectedObjectName;

                CurosorSetter curosorSetter = this.transform.root.GetComponent<CurosorSetter>();
                curosorSetter._attemptingBuild = true;
                curosorSetter._attemptingDelete = false;

            }
        }
    }
}
