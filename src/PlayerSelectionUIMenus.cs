/*
 * Holds references to the menu panels on the camera and lets PlayerSelectionAndHover find the
 * panel for an object's _myObjectType string. Because one panel serves every object of its family,
 * PlayerSelectionAndHover checks which object a panel last loaded before closing it. The two
 * destroy displays are read by its destroy-hover methods.
 */
using UnityEngine;

//store all the different ui menu objects, on camera
public class PlayerSelectionUIMenus : MonoBehaviour
{
    /// <summary>
    /// Menu panels, one per object family; several type strings below map to the same panel.
    /// </summary>
    public GameObject _truckTunnelExitMenu;
    public GameObject _truckTunnelEntranceMenu;
    public GameObject _trainTunnelExitMenu;
    public GameObject _trainTunnelEntranceMenu;
    public GameObject _transferTubeMenu;
    public GameObject _transferTubeT2DMenu;
    public GameObject _transferTubeD2TMenu;
    public GameObject _factoryMenu;
    public GameObject _containerMenu;
    public GameObject _transferClawMenu;
    public GameObject _loadStationMenu;
    public GameObject _unloadStationMenu;
    public GameObject _trainSiloMenu;
    public GameObject _droneBayMenu;
    public GameObject _miningRigMenu;
    public GameObject _oilDerrickMenu;
    public GameObject _farmMenu;
    public GameObject _refinerMenu;
    public GameObject _combinerMenu;
    public GameObject _researchBayMenu;
    public GameObject _minecartMenu;
    public GameObject _clawtrainMenu;
    public GameObject _launchpadMenu;
    public GameObject _waterReservoirMenu;
    public GameObject _tunnelMenu;
    public GameObject _powerStationMenu;
    public GameObject _pitStopMenu;
    public GameObject _crateMakerMenu;
    public GameObject _clawTrainPickupMenu;
    public GameObject _clawTrainPutdownMenu;
    public GameObject _clawTrainPutdownPitStopMenu;
    public GameObject _tunnelEntranceMenu;
    public GameObject _tunnelExitMenu;
    public GameObject _selectedRobotMenu;
    public GameObject _clawTrainBounceMenu;
    public GameObject _undergroundConnectorMenu;

    /// <summary>
    /// Read lazily by PlayerSelectionAndHover when it swaps the general info panel for the destroy
    /// panel and back.
    /// </summary>
    public GameObject _notHoveringAnythingDestroyDisplay;
    public GameObject _hoveringDestroyDisplay;

    /// <summary>
    /// Matching is exact and case-sensitive, and some keys contain spaces, such as "Train Silo" and
    /// "Drone Bay", so _myObjectType must match character for character. Unknown strings, and null,
    /// fall through to return null, and callers then open no menu.
    /// </summary>
    public GameObject GetUIMenuFromString(string objectName)
    {
        switch (objectName)
        {
            case "ClawBounce":
                return _clawTrainBounceMenu;
                
            case "TruckTunnelExit":
                return _truckTunnelExitMenu;
                
            case "TruckTunnelEntrance":
                return _truckTunnelEntranceMenu;
                
            case "TrainTunnelExit":
                return _trainTunnelExitMenu;
                
            case "TrainTunnelEntrance":
                return _trainTunnelEntranceMenu;
                
            case "Factory":
                return _factoryMenu;
                
            case "CrateMaker":
                return _crateMakerMenu;
                
            case "TunnelEntrance":
                return _tunnelEntranceMenu;
                
            case "TunnelExit":
                return _tunnelExitMenu;
                
            case "ClawTrainPickup":
                return _clawTrainPickupMenu;
                
            case "ClawTrainPutdown":
                return _clawTrainPutdownMenu;
                
            case "PitStop":
                return _pitStopMenu;
                
            // Both container sizes share _containerMenu.
            case "Container": 
                return _containerMenu;
                
            case "BigContainer":
                return _containerMenu;
                
            case "TransferClaw":
                return _transferClawMenu;
                
            case "LoadStation":
                return _loadStationMenu;
                
            case "UnloadStation":
                return _unloadStationMenu;
                
            // All four transfer tube keys return the single _transferTubeMenu.
            case "TransferTubeD2T":
                return _transferTubeMenu;
                
            case "TransferTubeT2D":
                return _transferTubeMenu;
                
            case "TransferTubeD2D":
                return _transferTubeMenu;
                
            case "TransferTubeD2D3":
                return _transferTubeMenu;
                
            case "Train Silo":
                return _trainSiloMenu;
                
            case "Drone Bay":
                return _droneBayMenu;
                
            case "MiningRig":
                return _miningRigMenu;
                
            case "OilRig":
                return _oilDerrickMenu;
                
            // The three farm variants share _farmMenu.
            case "Farm":
                return _farmMenu;
                
            case "FarmGreen":
                return _farmMenu;
                
            case "FarmRed":
                return _farmMenu;
                
            case "Refiner":
                return _refinerMenu;
                
            case "Combiner":
                return _combinerMenu;
                
            case "ResearchBay":
                return _researchBayMenu;
                
            // The three minecart variants share _minecartMenu, and the three claw train variants
            // below share _clawtrainMenu.
            case "MineCart":
                return _minecartMenu;
                
            case "MineCartUpLevel":
                return _minecartMenu;
                
            case "MineCartSMove":
                return _minecartMenu;
                
            case "ClawTrain":
                return _clawtrainMenu;
                
            case "ClawTrainUpLevel":
                return _clawtrainMenu;
                
            case "ClawTrainTurn":
                return _clawtrainMenu;
                
            case "LaunchPad":
                return _launchpadMenu;
                
            case "WaterReservoir":
                return _waterReservoirMenu;
                
            case "Tunnel":
                return _tunnelMenu;
                
            case "PowerStation":
                return _powerStationMenu;
                
            // This key is spelled with a lower-case s in Pitstop, so objects must use exactly
            // ClawTrainPutdownPitstop.
            case "ClawTrainPutdownPitstop":
                return _clawTrainPutdownPitStopMenu;
                
            case "Robot":
                return _selectedRobotMenu;
                
            // The three coloured underground container keys share _undergroundConnectorMenu.
            case "ContainerUndergroundYellow":
                return _undergroundConnectorMenu;
                
            case "ContainerUndergroundBlue":
                return _undergroundConnectorMenu;
                
            case "ContainerUndergroundGreen":
                return _undergroundConnectorMenu;
        }


        return null;
    }

}
