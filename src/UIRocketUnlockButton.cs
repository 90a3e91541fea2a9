/*
 * Sells one building unlock for a fixed price. When the main camera's PlayerMoney holds at least
 * _upgradeCost and HasPrerequisiteUpgrades passes, a click deducts the cost and sets the Upgrades
 * flag keyed by _lockType. It then hands off to the linked UISelectObjectButton so the newly
 * unlocked item becomes the selected one. The same prerequisite test drives the purchase, the
 * hover feedback and the dimmed look. OnEnable and Update recompute whether the button is buyable
 * and drop it to about half alpha when not. Both PlayerMoney and Upgrades are read from components
 * on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRocketUnlockButton : UIButtonGeneral
{
    /// <summary>
    /// Deactivated after a successful purchase so the unlock panel closes.
    /// </summary>
    public UnityEngine.GameObject _disableObject;

    /// <summary>
    /// Price taken from PlayerMoney._money; a purchase needs money greater than or equal to this,
    /// so holding exactly 300000 with the default succeeds and leaves 0.
    /// </summary>
    public int _upgradeCost = 300000;
    /// <summary>
    /// Key matched by both UnlockMyUpgrade and HasPrerequisiteUpgrades; an empty or unrecognised
    /// value has no prerequisite and sets no flag when bought, though the cost is still deducted.
    /// </summary>
    public string _lockType = string.Empty;

    /// <summary>
    /// Selection button for the same item, clicked programmatically once the purchase completes.
    /// </summary>
    public UISelectObjectButton _selectRocket;
    public UnityEngine.UI.Image _lockImage;
    public string _description;
    /// <summary>
    /// Shown on hover while a prerequisite is missing, and hidden on exit and whenever this
    /// component is disabled.
    /// </summary>
    public UnityEngine.GameObject _cantDoWarningHover;

    /// <summary>
    /// Its alpha is the buyable indicator: 1 when prerequisite and money are both satisfied, 0.49
    /// otherwise.
    /// </summary>
    public UnityEngine.UI.Image _greyOutButton;
    public UnityEngine.UI.Text _greyOutText;



    /// <summary>
    /// Both conditions are checked before anything changes, so a click with too little money or a
    /// missing prerequisite does nothing at all, not even a sound.
    /// </summary>
    public override void OnMouseClickBehavior()
    {
        if (UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money >= _upgradeCost && HasPrerequisiteUpgrades())
        {
            PurchaseNoise();
            UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._doingMonthlyCharge = false;

            // For example, with _money at 450000 and the default cost, 150000 remains.
            UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money -= _upgradeCost;

            UnlockMyUpgrade();

            // Cleared first so the following click call sees an unselected button and runs its
            // full selection path; an already enabled highlight would make that call do nothing.
            _selectRocket._selectionHighlight.enabled = false;
            _selectRocket.OnMouseClickBehavior();
            // The lock icon and unlock panel are hidden only on success; a failed click leaves
            // them as they were.
            _lockImage.enabled = false;
            _disableObject.gameObject.SetActive(false);
        }
    }

    private void UnlockMyUpgrade()
    {

        // Several lock types share one flag, so buying any one of them unlocks its whole group;
        // for example the single, putdown and pickup claw tracks all set _unlockedClawTrain.
        switch (_lockType)
        {
            case "GreenHouse":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedGreenhouse = true;
                    break;
                }
            case "RedFarm":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm = true;
                    break;
                }
            case "GreenFarm":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm = true;
                    break;
                }
            case "ClawTrackSingle":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
                    break;
                }
            case "ClawTrackPitStop":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedClawPitStop = true;
                    break;
                }
            case "ClawTrackPutDown":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
                    break;
                }
            case "ClawTrackPickUp":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain = true;
                    break;
                }
            case "Combiner":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedCombiner = true;
                    break;
                }
            case "TrainTrackSingle":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
                    break;
                }
            case "TrainSilo":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
                    break;
                }
            case "TrainTunnelEntrance":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
                    break;
                }
            case "TrainTunnelExit":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
                    break;
                }

            case "TrainTrackSMoveL":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain = true;
                    break;
                }
            case "OilRig":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedOilDerrick = true;
                    break;
                }
            case "StraightPipe":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks = true;
                    break;
                }
            case "WaterReservoir":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks = true;
                    break;
                }
            case "Rocket":
                {
                    UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedRocket = true;
                    break;
                }
        }

    }

    /// <summary>
    /// The highlight and its extra object appear only when the prerequisite is met and money covers
    /// the cost. With a missing prerequisite the warning panel is shown instead. With the
    /// prerequisite met but too little money, nothing changes.
    /// </summary>
    public override void OnMouseEnterBehavior()
    {
        if (HasPrerequisiteUpgrades())
        {
            if (_highlight != null && UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money >= _upgradeCost)
            {
                _highlight.enabled = true;
                if (_onMouseEnterGameobject != null)
                {
                    _onMouseEnterGameobject.gameObject.SetActive(true);
                }
            }

        }
        else
        {
            if (_cantDoWarningHover != null)
            {
                _cantDoWarningHover.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Evaluates the same two conditions at exit time and undoes only what they currently select.
    /// </summary>
    public override void OnMouseExitBehavior()
    {
        if (HasPrerequisiteUpgrades())
        {
            if (_highlight != null && UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money >= _upgradeCost)
            {
                _highlight.enabled = false;
                if (_onMouseEnterGameobject != null)
                {
                    _onMouseEnterGameobject.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (_cantDoWarningHover != null)
            {
                _cantDoWarningHover.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Returns the Upgrades flag that must already be set before this lock type can be bought: the
    /// greenhouse needs the farm, and both farms need waterworks. Every other lock type, including
    /// an empty one, returns true.
    /// </summary>
    private bool HasPrerequisiteUpgrades()
    {
        switch (_lockType)
        {
            case "GreenHouse":
                {
                    return UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm;
                }
            case "RedFarm":
                {
                    return UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
                }
            case "GreenFarm":
                {
                    return UnityEngine.Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks;
                }
            default:
                {
                    return true;
                }
        }
    }

    public void SetUnlocked()
    {

    }

    /// <summary>
    /// Sets the dimmed state as soon as the panel appears, so it is right before the first Update
    /// runs.
    /// </summary>
    private void OnEnable()
    {
        if (HasPrerequisiteUpgrades() && UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money >= _upgradeCost)
        {
            _greyOutButton.color = new Color(1, 1, 1, 1f);
        }
        else
        {
            _greyOutButton.color = new Color(1, 1, 1, .49f);
        }
    }

    /// <summary>
    /// Hides the warning so one shown on hover does not remain after the button is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (_cantDoWarningHover != null)
        {
            _cantDoWarningHover.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-evaluated every frame so the dimming follows money changes; for example, the button
    /// brightens on the frame _money reaches _upgradeCost.
    /// </summary>
    void Update()
    {
        if (HasPrerequisiteUpgrades() && UnityEngine.Camera.main.transform.GetComponent<PlayerMoney>()._money >= _upgradeCost)
        {
            _greyOutButton.color = new Color(1, 1, 1, 1f);
        }
        else
        {
            _greyOutButton.color = new Color(1, 1, 1, .49f);
        }
    }


}
