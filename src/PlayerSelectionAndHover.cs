/*
 * Drives hover, selection and deletion for a placed object, keeping the camera's DragSelecter
 * pointing at one selected factory and one selected non-factory object. Start charges the purchase
 * price and casts up to a ceiling to register the object with the factory above it, adding its
 * sale price to the factory's. Selecting opens the menu that PlayerSelectionUIMenus returns for
 * _myObjectType and fills it through UIAcceptedResourcesLoader. OnDisable plays the deletion
 * sound, refunds the sale price and, for a factory, destroys every registered child. Track pieces
 * with _trackThatSelectsTrainsToo pass hover and selection on to the trains they contain.
 */
using UnityEngine;
using System.Collections.Generic;

//attached to every placeable
public class PlayerSelectionAndHover : MonoBehaviour
{
    public Transform _audioTransform;

    /// <summary>
    /// Cached DragSelecter from the main camera, filled lazily by TurnOnSelection or
    /// TurnOffSelection; it holds the two current-selection slots.
    /// </summary>
    DragSelecter _playerObject;
    public string _myObjectType;//name that should identify the rough group of this object and which UI should come up
    /// <summary>
    /// Refund paid on deletion; for a factory it grows by each child's price registered in Start
    /// and shrinks when a child is deleted on its own.
    /// </summary>
    public int _myObjectSalePrice;
    public int _myObjectSalePriceFactoryOriginal;

    public GameObject _myObject;//reference to actual copy of the menu

    public GameObject _hoverObject;
    public GameObject _selectionObject;
    public GameObject _selectionMenu;
    public GameObject _destroyHover;
    public GameObject _notHoveringAnythingDestroyDisplay;
    public GameObject _hoveringDestroyDisplay;

    public LayerMask _ceilingCastMask;//find out which factory we are added to
    public bool _loadedFromSave;
    /// <summary>
    /// Deducted from PlayerMoney in Start unless _chargesPlayerOnCreation is off or the object was
    /// loaded from a save, so loading does not charge again.
    /// </summary>
    public int _purchaseAmount;
    public bool _chargesPlayerOnCreation = true;
    public bool _addsToFactory = true;
    public bool _turnOnMySelectionInStart;

    /// <summary>
    /// Factory this object registered with in Start, or null if no factory was found above it.
    /// </summary>
    public PlayerSelectionAndHover _factoryHolder;
    /// <summary>
    /// Children registered in Start, keyed by their transform instance ID; a factory's OnDisable
    /// walks it to destroy them, and a child deleted alone removes itself.
    /// </summary>
    public Dictionary<int, PlayerSelectionAndHover> _factoryHoldingDict = new Dictionary<int, PlayerSelectionAndHover>();
    /// <summary>
    /// When true on the holder, a child's deletion neither refunds its price nor lowers the
    /// holder's price.
    /// </summary>
    public bool _factoryDestroyMeCalled;
    /// <summary>
    /// Set by the holding factory just before it destroys this child, so the child's OnDisable
    /// skips its own refund and dictionary removal because the factory's refund already covers it.
    /// </summary>
    public bool _factoryCommandingDie;



    public bool _trackThatSelectsTrainsToo;//used for minecarts, clawtrains, trains, anything to track

    public bool _frontPickup;
    public bool _middlePickup;
    public bool _backPickup;

    


    public void TurnOnHover()
    {
        if (_hoverObject != null)
        {
            // An active selection outline takes priority, so hover stays off while the object is
            // selected.
            bool hoverThisSelection = true;
            if (_selectionObject != null && _selectionObject.gameObject.activeSelf)
            {
                hoverThisSelection = false;
            }

            if ((!_hoverObject.gameObject.activeSelf) && hoverThisSelection)
            {
                _hoverObject.gameObject.SetActive(true);

                // A hovered factory also disables the edge scroll on its selection object.
                if (_myObjectType == "Factory")
                {
                    _selectionObject.GetComponent<HighlightEdgeScroll>().enabled = false;
                }


                if (_trackThatSelectsTrainsToo)
                {
                    // Trains already showing their selection outline keep it and get no hover.
                    foreach (GameObject train in transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                    {
                        if (!train.transform.GetComponent<PlayerSelectionAndHover>()._selectionObject.gameObject.activeSelf)
                        {
                            train.transform.GetComponent<PlayerSelectionAndHover>()._hoverObject.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
            
    }

    public void TurnOffHover()
    {
        if (_hoverObject != null)
        {
            if (_hoverObject.gameObject.activeSelf)
            {
                _hoverObject.gameObject.SetActive(false);



                if (_trackThatSelectsTrainsToo)
                {
                    // Hover is removed from every contained train, whether selected or not.
                    foreach (GameObject train in transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                    {
                        train.transform.GetComponent<PlayerSelectionAndHover>()._hoverObject.gameObject.SetActive(false);
                    }
                }

            }
        }

            
    }

    void OnDestroy()
    {
        //delete audio source parent
        if (_audioTransform != null)
        {
            Destroy(_audioTransform.gameObject);
        }
    }

    /// <summary>
    /// Returns the destroy-hover object when it exists and is inactive, otherwise null; it does not
    /// activate it, leaving that to the caller.
    /// </summary>
    public GameObject TurnOnDestroyHoverSimple()
    {
        if (_destroyHover != null)
        {
            if (!_destroyHover.gameObject.activeSelf)
            {
                return _destroyHover;
                
            }
        }
        return null;
    }

    public void TurnOffDestroyHoverSimple()
    {
        if (_destroyHover != null)
        {
            if (!_destroyHover.gameObject.activeSelf)
            {
                _destroyHover.gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Swaps the camera's general info panel for the destroy panel and shows this object's sale
    /// price, so a factory shows its own price plus those of its registered children.
    /// </summary>
    public void TurnOnDestroyHover()
    {
        if (_destroyHover != null)
        {
            if (!_destroyHover.gameObject.activeSelf)
            {
                _destroyHover.gameObject.SetActive(true);


                // The two camera displays are fetched once and cached; only the first field is
                // tested, since both are assigned together.
                if (_notHoveringAnythingDestroyDisplay == null)
                {
                    _notHoveringAnythingDestroyDisplay = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>()._notHoveringAnythingDestroyDisplay;
                    _hoveringDestroyDisplay = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>()._hoveringDestroyDisplay;
                }


                //make sure the main info is off and destroy display is on
                if (_notHoveringAnythingDestroyDisplay != null)
                {
                    _notHoveringAnythingDestroyDisplay.gameObject.SetActive(false);
                }

                if (_hoveringDestroyDisplay != null)
                {
                    _hoveringDestroyDisplay.gameObject.SetActive(true);
                    _hoveringDestroyDisplay.transform.GetComponent<PlayerSelectionDestroyHover>().SetSalePrice(_myObjectSalePrice);
                }
            }
        }
    }

    //different from normal HoverExitUI because it doesn't take away the base UI. So just for when you're deleting a main object with a bunch of children
    public void TurnOffDestroyHover()
    {
        // Reverses TurnOnDestroyHover, acting only while the destroy hover is actually showing.
        if (_destroyHover != null)
        {
            if (_destroyHover.gameObject.activeSelf)
            {
                _destroyHover.gameObject.SetActive(false);

                if (_notHoveringAnythingDestroyDisplay == null)
                {
                    _notHoveringAnythingDestroyDisplay = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>()._notHoveringAnythingDestroyDisplay;
                    _hoveringDestroyDisplay = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>()._hoveringDestroyDisplay;
                }

                //make sure main display is on and destroy display is off
                if (_notHoveringAnythingDestroyDisplay != null)
                {
                    _notHoveringAnythingDestroyDisplay.gameObject.SetActive(true);
                }

                if (_hoveringDestroyDisplay != null)
                {
                    _hoveringDestroyDisplay.gameObject.SetActive(false);
                }
            }
        }
    }

    public void TurnOnSelection()
    {
        // The selection sound plays even when the object is already selected.
        Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlaySelectionClip();


        // Each stage writes a marker to DragSelecter._factoryBuildTest, so after a failure the
        // field holds the last stage reached.
        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "1";



        if (_playerObject == null)
        {
            _playerObject = Camera.main.transform.GetComponent<DragSelecter>();
        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "2";

        //deselect last thing when you select this guy
        if (_myObjectType == "Factory")
        {
            if (_playerObject._currentlySelectedFactoryObject != null)
            {
                _playerObject._currentlySelectedFactoryObject.TurnOffSelection();
            }

            
            _selectionObject.GetComponent<HighlightEdgeScroll>().enabled = true;
        }
        else
        {
            if (_playerObject._currentlySelectedNonFactoryObject != null)
            {
                _playerObject._currentlySelectedNonFactoryObject.TurnOffSelection();
            }
            

        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "3";


        if (_selectionObject != null)
        {
            if (!_selectionObject.gameObject.activeSelf)
            {
                _selectionObject.gameObject.SetActive(true);


                //turn on slection for guys that don't come up with hover because they're part of the train track
                if (_trackThatSelectsTrainsToo)
                {

                    // Track pieces also outline every contained train, since those trains are not
                    // reached through hover.
                    foreach (GameObject train in transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                    {
                        train.transform.GetComponent<PlayerSelectionAndHover>()._selectionObject.gameObject.SetActive(true);
                    }
                }

            }
        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "4";

        // The menu is looked up by _myObjectType once and cached; an unmapped type yields null and
        // no menu opens.
        if (_selectionMenu == null)
        {
            _selectionMenu = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>().GetUIMenuFromString(_myObjectType);
        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5";
        if (_selectionMenu != null)
        {
            Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = _selectionMenu.transform.name;
            // Both loader references point at this object before LoadUIFromGO; OnDisable later
            // compares _myLoadedGO with this object to decide whether to close the menu.
            _selectionMenu.transform.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO = transform.gameObject;
            Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5a";
            _selectionMenu.transform.GetComponent<UIAcceptedResourcesLoader>()._cachedGO = transform.gameObject;
            Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b";

            _selectionMenu.transform.GetComponent<UIAcceptedResourcesLoader>().LoadUIFromGO(transform.gameObject);

            Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5c";
            _selectionMenu.transform.gameObject.SetActive(true);
            Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5d";
        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "6";

        // The slot is filled last, after its previous occupant was turned off above; a factory
        // also switches its mesh with MeshSwitch(true).
        if (_myObjectType == "Factory")
        {
            _playerObject._currentlySelectedFactoryObject = this;


            transform.GetComponent<FactoryBuilding>().MeshSwitch(true);
        }
        else
        {
            _playerObject._currentlySelectedNonFactoryObject = this;
        }

        Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "7";
    }

    //for when you want to update the UI while the object is selected
    public void UpdateSelection()
    {
        // Refreshes the menu without touching the outline, slots or sound, and shows the menu
        // again if it was hidden.
        if (_selectionMenu == null)
        {
            _selectionMenu = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>().GetUIMenuFromString(_myObjectType);
        }

        if (_selectionMenu != null)
        {
            _selectionMenu.GetComponent<UIAcceptedResourcesLoader>().LoadUIFromGO(transform.gameObject);
            _selectionMenu.gameObject.SetActive(true);
        }
    }

    public void TurnOffSelection()
    {
        //prevent crashes
        if (_playerObject == null && Camera.main != null)
        {
            _playerObject = Camera.main.transform.GetComponent<DragSelecter>();
        }



        // Trains in a track lose their outline only when the track itself was showing one.
        if (_selectionObject != null)
        {
            if (_selectionObject.gameObject.activeSelf)
            {
                _selectionObject.gameObject.SetActive(false);



                //turn off slection for guys that don't come up with hover because they're part of the train track
                if (_trackThatSelectsTrainsToo)
                {
                    
                    foreach (GameObject train in transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
                    {
                        train.transform.GetComponent<PlayerSelectionAndHover>()._selectionObject.gameObject.SetActive(false);
                    }
                }
                
            }
        }


        // Menus are shared per type, so this hides the panel even when it currently shows another
        // object of the same type.
        if (_selectionMenu != null)
        {
            _selectionMenu.gameObject.SetActive(false);
        }


        if (_myObjectType == "Factory")
        {
            RaycastHit hitCeiling;
            if (_playerObject._currentlySelectedNonFactoryObject != null)
            {
                // Deselecting a factory also deselects a non-factory object whose ceiling raycast
                // lands in this factory, matched through the root of the ceiling that was hit.
                if (Physics.Raycast(_playerObject._currentlySelectedNonFactoryObject.transform.position, Vector3.up, out hitCeiling, 40, (int)_ceilingCastMask))
                {
                    FactoryBuilding ceilingFactory = hitCeiling.transform.root.GetComponent<FactoryBuilding>();
                    if (ceilingFactory != null && ceilingFactory.transform.GetInstanceID() == transform.GetInstanceID())
                    {
                        _playerObject._currentlySelectedNonFactoryObject.TurnOffSelection();
                    }
                }
            }

            // Undoes the factory's MeshSwitch(true) from selection, empties the factory slot and
            // hides the four interior wall renderers.
            FactoryBuilding building = transform.GetComponent<FactoryBuilding>();
            building.MeshSwitch(false);
            _playerObject._currentlySelectedFactoryObject = null;

            building._southWallInterior.GetComponent<MeshRenderer>().enabled = false;
            building._northWallInterior.GetComponent<MeshRenderer>().enabled = false;
            building._eastWallInterior.GetComponent<MeshRenderer>().enabled = false;
            building._westWallInterior.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            _playerObject._currentlySelectedNonFactoryObject = null;
        }
    }

    void Start()
    {
        if (_chargesPlayerOnCreation)
        {
            if (!_loadedFromSave)
            {
                // Clearing _doingMonthlyCharge makes the purchase deduction fly from the mouse
                // instead of the fixed position.
                Camera.main.transform.GetComponent<PlayerMoney>()._doingMonthlyCharge = false;
                Camera.main.transform.GetComponent<PlayerMoney>()._money -= _purchaseAmount;
            }
            
        }


#region adding to factory  
        //set up the factory here, since things can't be removed from factory when the factory dies it works out
        RaycastHit hitCeiling;
        if (_addsToFactory)
        {
            // Casts straight up for up to 80 units against the ceiling mask; the FactoryBuilding
            // on the root of the hit object becomes the holder, and nothing registers if the cast
            // misses or that root has no FactoryBuilding.
            if (Physics.Raycast(transform.position, Vector3.up, out hitCeiling, 80, (int)_ceilingCastMask))
            {
                FactoryBuilding factoryHolding = hitCeiling.transform.root.GetComponent<FactoryBuilding>();
                if (factoryHolding != null)
                {
                    factoryHolding.transform.GetComponent<PlayerSelectionAndHover>()._myObjectSalePrice += _myObjectSalePrice;
                    // The factory's sale price rises by this object's price, so 500 plus 200 gives
                    // 700; Dictionary.Add throws if this instance ID is already a key, so each
                    // object registers once.
                    factoryHolding.transform.GetComponent<PlayerSelectionAndHover>()._factoryHoldingDict.Add(transform.GetInstanceID(), this);
                    _factoryHolder = factoryHolding.transform.GetComponent<PlayerSelectionAndHover>();
                }
            }
        }


        if (_turnOnMySelectionInStart)
        {
            TurnOnSelection();
        }
        
#endregion


    }

    void OnDisable()
    {
        // Without a main camera the method returns at once, skipping sound, refunds, child cleanup
        // and menu closing.
        if (Camera.main == null)
        {
            return;
        }

        if (_audioTransform != null)
        {
            Destroy(_audioTransform.gameObject);
        }


        if (Camera.main != null)
        {
            if (Camera.main.transform.GetComponent<CameraOrientedSoundEffects>() != null)
            {
                Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayDeletionClip();
            }
        }



        

        RaycastHit hitCeiling;

        // A factory refunds its whole _myObjectSalePrice, which already includes every registered
        // child, then destroys the children without their own refunds: with a factory of 500 and
        // one child of 200, the player gets 700 once.
        if (_myObjectType == "Factory")
        {

            //give the player all the money back at this point before destroy everything 
            if (Camera.main != null)
            {
                if (Camera.main.transform.GetComponent<PlayerMoney>() != null)
                {
                    Camera.main.transform.GetComponent<PlayerMoney>()._doingObjectDeletion = true;
                    Camera.main.transform.GetComponent<PlayerMoney>()._money += _myObjectSalePrice;
                }
            }
                

            // Children are first flagged and copied into a list, and the destroy loop then works
            // through that list instead of the dictionary.
            List<PlayerSelectionAndHover> listToDestroyFrom = new List<PlayerSelectionAndHover>();



            foreach (PlayerSelectionAndHover infoHolder in _factoryHoldingDict.Values)
            {

                infoHolder._factoryCommandingDie = true;
                listToDestroyFrom.Add(infoHolder);
            }


            //delete all things added
            while (listToDestroyFrom.Count > 0)
            {
                PlayerSelectionAndHover infoHolder = listToDestroyFrom[0];
                listToDestroyFrom.RemoveAt(0);
                Destroy(infoHolder.transform.gameObject);
                
            }

            // The factory destroys its own hover object after its children.
            Destroy(_hoverObject.gameObject);
        }
        else
        {
            //give money back
            if (!_factoryCommandingDie)
            {
                if (_factoryHolder != null)
                {
                    if (!_factoryHolder._factoryDestroyMeCalled)
                    {
                        if (Camera.main != null)
                        {
                            if (Camera.main.transform.GetComponent<PlayerMoney>() != null)
                            {
                                Camera.main.transform.GetComponent<PlayerMoney>()._doingObjectDeletion = true;
                                Camera.main.transform.GetComponent<PlayerMoney>()._money += _myObjectSalePrice;
                            }
                        }
                    }
                }
                else
                {
                    if (Camera.main != null)
                    {
                        if (Camera.main.transform.GetComponent<PlayerMoney>() != null)
                        {
                            Camera.main.transform.GetComponent<PlayerMoney>()._doingObjectDeletion = true;
                            Camera.main.transform.GetComponent<PlayerMoney>()._money += _myObjectSalePrice;
                        }
                    }
                    
                }


                //take off the sale price
                //remove from the factory dicts
                if (_factoryHolder != null)
                {
                    // Removal runs even when the holder's _factoryDestroyMeCalled is set; only the
                    // price adjustment is skipped then.
                    _factoryHolder._factoryHoldingDict.Remove(transform.GetInstanceID());
                    if (!_factoryHolder._factoryDestroyMeCalled)
                    {
                        _factoryHolder._myObjectSalePrice -= _myObjectSalePrice;
                    }

                }
            }
            
        }


        //deactivate my menu, when they click from another object after I'm deleted

        if (_selectionMenu == null)
        {
            if (Camera.main != null)
            {
                _selectionMenu = Camera.main.transform.GetComponent<PlayerSelectionUIMenus>().GetUIMenuFromString(_myObjectType);
            }
        }

        

        // The shared per-type menu is closed only when it last loaded this object, so a menu
        // showing another object of the same type stays open.
        if (_selectionMenu != null)
        {
            if (_selectionMenu.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO != null)
            {
                if (_selectionMenu.GetComponent<UIAcceptedResourcesLoader>()._myLoadedGO.transform.GetInstanceID() == transform.GetInstanceID())
                {
                    TurnOffSelection();
                }
            }
        }
    }

    //invisible but still working. Don't destroy, so destroy causes don't hit
    //used for two different thigns, when it's inside another object, and when you focus on a placeable so you can hide it
    public void DeactivateNoDestroy()
    {
        // Claw pickup and putdown stations first tell the ClawTrack on their root that the station
        // at this position is off; other types are just deactivated.
        switch (_myObjectType)
        {
            case "ClawTrainPickup":
                transform.root.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(transform.position, false);
                break;
            case "ClawTrainPutdown":
                transform.root.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(transform.position, false);
                break;
        }

        // SetActive(false) also runs this component's OnDisable.
        transform.gameObject.SetActive(false);
    }
	
}
