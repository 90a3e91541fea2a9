/*
 * Lets prices be typed into the Inspector and pushed onto the build ghosts of the camera's
 * DragSelecter, both in the editor and at play time. Ticking _setPrices triggers a single pass in
 * Update. During that pass, SetGhostPrices writes each price to a ghost and to the
 * PlayerSelectionAndHover components tied to it, so the build cost, purchase amount and sale
 * prices all agree.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetPricesEditor : MonoBehaviour
{
    /// <summary>
    /// These are Inspector defaults; a value takes effect only when the next price pass copies it.
    /// </summary>
    public int _factoryFloorPrice = 500;
    public int _mineTrackSinglePrice = 25;
    public int _mineTrackTurnPrice = 200;
    public int _conveyorPrice = 25;
    public int _conveyorTurnPrice = 25;
    public int _containerSmallPrice = 10000;
    public int _transferTubeD2D3LPrice = 3000;
    public int _transferTubeD2DPrice = 1000;
    public int _transferClawPrice = 250;
    public int _clawPickUpPrice = 1000;
    public int _clawPutDownPrice = 1000;
    public int _powerPolePrice = 500;
    public int _truckTunnelPrice = 10000;
    public int _greenFarmPrice = 15000;
    public int _redFarmPrice = 15000;
    public int _greenHousePrice = 10000;
    public int _combinerPrice = 20000;
    public int _crateMakerPrice = 20000;
    public int _miningRigPrice = 15000;
    public int _oilRigPrice = 15000;
    public int _refinerPrice = 10000;
    public int _rocketPrice = 100000;
    public int _waterReservoirPrice = 20000;
    public int _trainSiloPrice = 5000;
    public int _researchDomePrice = 5000;
    public int _droneBayPrice = 10000;
    public int _dronePrice = 5000;
    public int _doorPrice = 1000;
    public int _powerStationPrice = 25000;
    public int _transferTubeD2TPrice = 1000;
    public int _transferTubeT2DPrice = 1000;
    public int _trainTunnelPrice = 10000;
    public int _truckTrackClawPrice = 7000;

    /// <summary>
    /// One-shot trigger: it is set to true in the Inspector, and Update clears it after applying
    /// the prices once.
    /// </summary>
    public bool _setPrices = false;

    // Update is called once per frame
    void Update()
    {
        if(_setPrices == true)
        {
            // It is cleared before the work, so each tick of the box gives one pass rather than a
            // pass every frame.
            _setPrices = false;

            // Needs a main camera carrying a DragSelecter. The floor price goes straight into its
            // per-unit floor cost.
            DragSelecter dragS = Camera.main.transform.GetComponent<DragSelecter>();

            dragS._costOfBuildingFloorUnit = _factoryFloorPrice;

            SetGhostPrices(dragS._truckTrackClawGhost, _truckTrackClawPrice);

            SetGhostPrices(dragS._container1x1Ghost, _containerSmallPrice);
            SetGhostPrices(dragS._transfterTubeD2D3Ghost, _transferTubeD2D3LPrice);
            SetGhostPrices(dragS._transfterTubeD2DGhost, _transferTubeD2DPrice);
            SetGhostPrices(dragS._transfterClawGhost, _transferClawPrice);
            SetGhostPrices(dragS._clawPickUpGhost, _clawPickUpPrice);
            SetGhostPrices(dragS._clawPutDownGhost, _clawPutDownPrice);

            SetGhostPrices(dragS._powerPoleGhost, _powerPolePrice);
            // The entrance and exit ghosts of each tunnel share one price. With _truckTunnelPrice
            // at 10000, both truck tunnel ends cost 10000, and the same holds for the train tunnel
            // with _trainTunnelPrice.
            SetGhostPrices(dragS._truckTunnelEntranceGhost, _truckTunnelPrice);
            SetGhostPrices(dragS._truckTunnelExitGhost, _truckTunnelPrice);
            SetGhostPrices(dragS._greenFarmGhost, _greenFarmPrice);
            SetGhostPrices(dragS._redFarmGhost, _redFarmPrice);
            SetGhostPrices(dragS._greenHouseGhost, _greenHousePrice);
            SetGhostPrices(dragS._combinerGhost, _combinerPrice);
            SetGhostPrices(dragS._boxMakerGhost, _crateMakerPrice);
            SetGhostPrices(dragS._miningRigGhost, _miningRigPrice);
            SetGhostPrices(dragS._oilRigGhost, _oilRigPrice);
            SetGhostPrices(dragS._refinerGhost, _refinerPrice);
            SetGhostPrices(dragS._rocketGhost, _rocketPrice);
            SetGhostPrices(dragS._waterReservoirGhost, _waterReservoirPrice);
            SetGhostPrices(dragS._trainSiloGhost, _trainSiloPrice);
            SetGhostPrices(dragS._researchBayGhost, _researchDomePrice);
            SetGhostPrices(dragS._droneBayGhost, _droneBayPrice);
            SetGhostPrices(dragS._droneGhost, _dronePrice);
            SetGhostPrices(dragS._doorGhost, _doorPrice);
            SetGhostPrices(dragS._powerStationGhost, _powerStationPrice);
            SetGhostPrices(dragS._transfterTubeD2T, _transferTubeD2TPrice);
            SetGhostPrices(dragS._transfterTubeT2D, _transferTubeT2DPrice);
            SetGhostPrices(dragS._trainTunnelEntranceGhost, _trainTunnelPrice);
            SetGhostPrices(dragS._trainTunnelExitGhost, _trainTunnelPrice);
        }
    }

    /// <summary>
    /// Sets the ghost's _price. It then sets the purchase amount, sale price and factory original
    /// sale price to the same value on three targets: the prefab's PlayerSelectionAndHover, each
    /// entry of _setPriceList, and separatePSH when one is given.
    /// </summary>
    void SetGhostPrices(GhostTrackInfo ghost, int price, PlayerSelectionAndHover separatePSH = null)
    {
        
        ghost._price = price;
        // A ghost with no prefab, or whose prefab lacks PlayerSelectionAndHover, still gets its
        // _price and its list entries updated.
        if(ghost._prefabReference != null && ghost._prefabReference.GetComponent<PlayerSelectionAndHover>() != null)
        {
            ghost._prefabReference.GetComponent<PlayerSelectionAndHover>()._purchaseAmount = price;
            ghost._prefabReference.GetComponent<PlayerSelectionAndHover>()._myObjectSalePrice = price;
            ghost._prefabReference.GetComponent<PlayerSelectionAndHover>()._myObjectSalePriceFactoryOriginal = price;
        }
            foreach(PlayerSelectionAndHover psAndH in ghost._setPriceList)
            {
                psAndH._purchaseAmount = price;
                psAndH._myObjectSalePrice = price;
                psAndH._myObjectSalePriceFactoryOriginal = price;
            }
            if(separatePSH != null)
            {
                separatePSH._purchaseAmount = price;
                separatePSH._myObjectSalePrice = price;
                separatePSH._myObjectSalePriceFactoryOriginal = price;
            }
    }
}
