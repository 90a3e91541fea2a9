/*
 * Builds and removes the highlight shown over a run of linked conveyor stations when one of them
 * is hovered or selected. SelectAndCollectScrollObjects walks the station's forward and backward
 * links to get an ordered list of stations, and a dictionary of instance IDs keeps a loop of
 * stations from repeating. TurnOnSelectObjects then moves one pre-made piece from each listed
 * station under a freshly instantiated constructor object, choosing start, end, mid, transition or
 * single pieces by the run length. The DestroyExistingSelectHover methods walk the links again and
 * destroy the constructor stored on PlayerSelectionAndHover.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoverSelectObjects : MonoBehaviour
{
	/// <summary>
	/// When set, TurnOnSelectObjects resets the HighlightEdgeScroll on certain placed pieces and
	/// switches it on or off. When clear, those components are left as they are.
	/// </summary>
	public bool _appliesScroll;
	/// <summary>
	/// Instantiated on every SelectAndCollectScrollObjects call. The copy must carry a
	/// CLSHighlightConstructor, whose _timeStamp is set at once, and it becomes the parent of every
	/// piece placed for the run.
	/// </summary>
	public GameObject _CLSHighlightConstructorPrefab;
	public PlayerSelectionAndHover _myPlayerSelectionHover;
	/// <summary>
	/// Read without a null check in every walk, so it must be assigned before any method here runs.
	/// Its forward and backward links and its _loadingStation flag decide which stations join a
	/// run.
	/// </summary>
	public ConveyorUnloadingStation _myLoadStation;
	/// <summary>
	/// Pieces for this station, one for each position a station can take in a run.
	/// TurnOnSelectObjects reparents one of them under a constructor, so they can end up outside
	/// this object's hierarchy.
	/// </summary>
	public GameObject _selectObjectStartHighlightConveyorUnloadingStation;
	public GameObject _selectObjectSecondStartHighlightConveyorUnloadingStation;
	public GameObject _selectObjectMidHighlightConveyorUnloadingStation;
	public GameObject _selectObjectSecondEndHighlightConveyorUnloadingStation;
	public GameObject _selectObjectEndHighlightConveyorUnloadingStation;
	public GameObject _selectObjectTransFullConveyorUnloadingStation;
	public GameObject _selectObjectSingleConveyorUnloadingStation;

	/// <summary>
	/// Only "ConveyorUnloadingStation" is handled. Any other value, including the empty default,
	/// makes SelectAndCollectScrollObjects and TurnOnSelectObjects do nothing.
	/// </summary>
	public string _myHoverSelectType = string.Empty;

	/// <summary>
	/// The ordered run, back end first, built by SelectAndCollectScrollObjects. TurnOnSelectObjects
	/// removes entries as it places pieces, so afterwards the list no longer holds the whole run.
	/// </summary>
	List<GameObject> _selectObjects = new List<GameObject>();

	void OnDestroy()
	{
		// Each piece is checked on its own because any of them can be unassigned or already
		// destroyed, and Unity reports a destroyed object as equal to null.
		if (_selectObjectStartHighlightConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectStartHighlightConveyorUnloadingStation);
		}

		if (_selectObjectSecondStartHighlightConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectSecondStartHighlightConveyorUnloadingStation);
		}

		if (_selectObjectMidHighlightConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectMidHighlightConveyorUnloadingStation);
		}

		if (_selectObjectSecondEndHighlightConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectSecondEndHighlightConveyorUnloadingStation);
		}

		if (_selectObjectEndHighlightConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectEndHighlightConveyorUnloadingStation);
		}

		if (_selectObjectTransFullConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectTransFullConveyorUnloadingStation);
		}

		if (_selectObjectSingleConveyorUnloadingStation != null)
		{
			Destroy(_selectObjectSingleConveyorUnloadingStation);
		}
	}

	//These two functions are where a highlighted construction set begins how it "destructs" itself by going forward and backward and destroying every already highlighted construction set.
    public void DestroyExistingSelectHoverForward(bool hover, Dictionary<int, byte> checkContains)
	{
        // A station whose instance ID is already in the dictionary returns at once. This ends the
        // walk on a closed loop of stations and keeps one station from being handled twice. Only
        // the key is read, never the byte value.
        if (!checkContains.ContainsKey(transform.GetInstanceID()))
        {
            checkContains.Add(transform.GetInstanceID(), 0);

            // The hover branch clears the stored hover object and the other branch clears the
            // selection object. Both branches continue through the forward neighbour's
            // _myHoverObjects component.
            if (hover)
            {
                // GetComponent must find a CLSHighlightConstructor on the stored object, or the
                // call throws. Destroy also removes any children still attached, and
                // DetachMyChildren is called on the object before it.
                if (_myPlayerSelectionHover != null && _myPlayerSelectionHover._hoverObject != null)
                {
                    _myPlayerSelectionHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionHover._hoverObject);
                }

                if (_myLoadStation._forwardUnloadingStation != null)
                {
                    // The neighbour is followed only when both stations have the same
                    // _loadingStation value, both true or both false. A loading station next to an
                    // unloading one ends the walk there. Every walk in this class uses this same
                    // test.
                    if ((_myLoadStation._loadingStation && _myLoadStation._forwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._forwardUnloadingStation._loadingStation))
                    {
                        _myLoadStation._forwardUnloadingStation._myHoverObjects.DestroyExistingSelectHoverForward(hover, checkContains);
                    }
                }
            }
            else
            {
                if (_myPlayerSelectionHover != null && _myPlayerSelectionHover._selectionObject != null)
                {
                    _myPlayerSelectionHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionHover._selectionObject);
                }

                if (_myLoadStation._forwardUnloadingStation != null)
                {
                    if ((_myLoadStation._loadingStation && _myLoadStation._forwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._forwardUnloadingStation._loadingStation))
                    {
                        _myLoadStation._forwardUnloadingStation._myHoverObjects.DestroyExistingSelectHoverForward(hover, checkContains);
                    }
                }
            }
        }
	}

	public void DestroyExistingSelectHoverBackward(bool hover, Dictionary<int, byte> checkContains)
	{
        // Uses the same guard as the forward walk on the caller's dictionary, so a station already
        // handled going forward is not handled again here.
        if (!checkContains.ContainsKey(transform.GetInstanceID()))
        {
            checkContains.Add(transform.GetInstanceID(), 0);

            if (hover)
            {
                if (_myPlayerSelectionHover != null && _myPlayerSelectionHover._hoverObject != null)
                {
                    _myPlayerSelectionHover._hoverObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionHover._hoverObject);
                }

                if (_myLoadStation._backwardUnloadingStation != null)
                {
                    if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
                    {
                        _myLoadStation._backwardUnloadingStation._myHoverObjects.DestroyExistingSelectHoverForward(hover, checkContains);
                    }
                }
            }
            else
            {
                if (_myPlayerSelectionHover != null && _myPlayerSelectionHover._selectionObject != null)
                {
                    _myPlayerSelectionHover._selectionObject.GetComponent<CLSHighlightConstructor>().DetachMyChildren();
                    Destroy(_myPlayerSelectionHover._selectionObject);
                }

                if (_myLoadStation._backwardUnloadingStation != null)
                {
                    if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
                    {
                        _myLoadStation._backwardUnloadingStation._myHoverObjects.DestroyExistingSelectHoverForward(hover, checkContains);
                    }
                }
            }
        }
	}

	//This function is used to start the process of destroy the existing highlighted construction sets of either type (hover or select).
    public void DestroyExistingSelectHover(bool hover)
	{
		//Flags used so that if the hoverobjects or selected objects loop around in on themselves, this will not create an infinite loop.
        Dictionary<int, byte> checkContains = new Dictionary<int, byte>();

        // The forward walk records this station first. The backward step below therefore starts at
        // the backward neighbour, and the shared dictionary keeps it from re-entering this
        // station.
        DestroyExistingSelectHoverForward(hover, checkContains);
        if (_myLoadStation._backwardUnloadingStation != null)
        {
            if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
            {
                // Hover goes through the neighbour's _myHoverObjects component and selection
                // through its _mySelectObjects component, so each walk stays on one kind of
                // highlight.
                if (hover)
                {
                    _myLoadStation._backwardUnloadingStation._myHoverObjects.DestroyExistingSelectHoverBackward(hover, checkContains);
                }
                else
                {
                    _myLoadStation._backwardUnloadingStation._mySelectObjects.DestroyExistingSelectHoverBackward(hover, checkContains);
                }
            }
        }
	}

	//This function is the start of collecting necessary select objects in the entire complete set and sending signals around to construct and place them to highlight a series of objects.
	public void SelectAndCollectScrollObjects(bool hover, float timeStamp)
	{
		// Any other type value leaves _selectObjects and the stored hover or selection object
		// untouched.
		switch (_myHoverSelectType)
		{
		case "ConveyorUnloadingStation":
            // Cleared on every call, because the collect walks only append or insert and never
            // remove.
            _selectObjects.Clear();

            // A new dictionary for each call, so stations visited in an earlier collection do not
            // block this one.
            Dictionary<int, bool> checkContainsDict = new Dictionary<int, bool>();

			// The forward walk appends this station first and then each forward neighbour in turn.
			// The list therefore runs from this station to the front end of the run.
			CollectScrollObjectsForwardConveyorUnloadingStation(_selectObjects, checkContainsDict, hover);

            // The dictionary is new and the forward walk always records this station, so this test
            // holds. The backward walk then starts at the backward neighbour, which inserts itself
            // and each station behind it at index 0. Example: for stations A, B and C linked
            // forward with B hovered, the forward walk gives [B, C] and the backward walk makes it
            // [A, B, C].
            if (checkContainsDict.ContainsKey(transform.GetInstanceID()))
            {
			    if (_myLoadStation._backwardUnloadingStation != null)
			    {
			        if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
			        {
			        	if (hover)
			        	{
			        		if (_myLoadStation._backwardUnloadingStation._myHoverObjects != null)
			        		{
				            	_myLoadStation._backwardUnloadingStation._myHoverObjects.CollectScrollObjectsBackwardConveyorUnloadingStation(_selectObjects, checkContainsDict, hover);
				            }
			            }
			            else
			            {
			            	if (_myLoadStation._backwardUnloadingStation._mySelectObjects != null)
			            	{
				            	_myLoadStation._backwardUnloadingStation._mySelectObjects.CollectScrollObjectsBackwardConveyorUnloadingStation(_selectObjects, checkContainsDict, hover);
				            }
			            }
			        }
		       	}
            }
            else
            {
            	CollectScrollObjectsBackwardConveyorUnloadingStation(_selectObjects, checkContainsDict, hover);
            }

			// A new constructor is made on each call. The reference stored earlier on
			// _myPlayerSelectionHover is replaced below and is not destroyed here;
			// DestroyExistingSelectHover does that removal.
			GameObject _CLSCreateTemp = (GameObject)Instantiate(_CLSHighlightConstructorPrefab);        
			_CLSCreateTemp.transform.GetComponent<CLSHighlightConstructor>()._timeStamp = timeStamp;
	        // Passes _selectObjects itself, so the pieces come from the stations in the run and
	        // the list shrinks as they are placed.
	        TurnOnSelectObjects(_selectObjects, _CLSCreateTemp.transform, hover);

	        //The newly made highlighted construction set is chained to it's hover object pointer or select objectpointer.
			if (hover)
        	{
            	// The reference is stored before the station's send call, so it is already in
            	// place when that call runs.
            	_myPlayerSelectionHover._hoverObject = _CLSCreateTemp;

        		_myLoadStation.SendHoverObjectForwardBackward(_myPlayerSelectionHover._hoverObject);
            }
            else
            {
            	_myPlayerSelectionHover._selectionObject = _CLSCreateTemp;

        		_myLoadStation.SendSelectObjectForwardBackward(_myPlayerSelectionHover._selectionObject);
            }
			break;
	    }
	}

	//This function puts the high level component selects into the highlighted construction set.
	public void TurnOnSelectObjects(List<GameObject> turnOnList, Transform setParent, bool hover)
	{
		//Which highlight pieces are used depends on how many objects will be highlighted.
		if (turnOnList.Count > 0)
		{
			// An empty list places nothing. The case is chosen by _selectObjects.Count rather than
			// turnOnList.Count, and the indexing below only matches when turnOnList is
			// _selectObjects itself, as in SelectAndCollectScrollObjects.
			if (hover)
			{
				// Each piece is taken from the listed station's own
				// ConveyorUnloadingStation._myHoverObjects, not from this component.
				switch (_myHoverSelectType)
				{
				case "ConveyorUnloadingStation":
					// Layout for more than three stations: the first gets Start, the second
					// SecondStart, the last End, the second to last SecondEnd, and every station
					// between gets Mid. Example with six stations A to F: A Start, B SecondStart,
					// F End, E SecondEnd, C and D Mid. The removals use up the four end entries,
					// and C and D remain in the list after the loop.
					if (_selectObjects.Count > 3)
					{
						// SetParent makes each piece the constructor's last child. If the
						// constructor starts with no children, the order is Start 0, SecondStart
						// 1, End 2, SecondEnd 3, with mids from 4. The GetChild indices below
						// depend on that order.
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectSecondStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						// The SecondStart piece's scroll is reset to offset zero and switched on.
						// It is the only scroll this case enables.
						if (_appliesScroll)
						{
							if (setParent.GetChild(1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(1).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								setParent.GetChild(1).GetComponent<HighlightEdgeScroll>().enabled = true;
							}
						}
						turnOnList.RemoveAt(0);
						// After the two front removals, Count-1 is the last station of the run.
						turnOnList[turnOnList.Count-1].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(turnOnList.Count-1);
						turnOnList[turnOnList.Count-1].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectSecondEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						if (_appliesScroll)
						{
							// childCount-1 is the SecondEnd piece just placed, and its scroll is
							// reset and switched off.
							if (setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(setParent.childCount-1).transform.GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								setParent.GetChild(setParent.childCount-1).transform.GetComponent<HighlightEdgeScroll>().enabled = false;
							}
						}
						turnOnList.RemoveAt(turnOnList.Count-1);
						// i counts the mids placed so far, so child i+4 is the mid just added. The
						// first mid is child 4, the second child 5.
						int i = 0;
						foreach (GameObject tempObj in turnOnList)
						{
							tempObj.transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectMidHighlightConveyorUnloadingStation.transform.SetParent(setParent);
							if (_appliesScroll)
							{
								if (setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>() != null)
								{
									setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>().enabled = false;
									setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								}
							}
							i++;
						}
					}
					else if (_selectObjects.Count == 3)
					{
						// Layout for three stations: Start on the first, TransFull on the middle,
						// End on the last. The middle piece is the last child when it is checked,
						// and its scroll is switched on and reset. All three entries are removed.
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectTransFullConveyorUnloadingStation.transform.SetParent(setParent);
						if (_appliesScroll)
						{
							if (setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>().enabled = true;
								setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
							}
						}
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
					}
					else if (_selectObjects.Count == 2)
					{
						// Two stations get only Start and End pieces, with no scroll changes.
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
					}
					else
					{
						// A single station gets its Single piece, and its entry is removed whether
						// or not it was null.
						if (turnOnList[0] != null)
						{
							turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._myHoverObjects._selectObjectSingleConveyorUnloadingStation.transform.SetParent(setParent);
						}
						turnOnList.RemoveAt(0);
					}
					break;
				}
			}
			else
			{
				// Same layouts and child indices as the hover branch, with the pieces taken from
				// each station's _mySelectObjects component.
				switch (_myHoverSelectType)
				{
				case "ConveyorUnloadingStation":
					if (_selectObjects.Count > 3)
					{
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectSecondStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						if (_appliesScroll)
						{
							if (setParent.GetChild(1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(1).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								setParent.GetChild(1).GetComponent<HighlightEdgeScroll>().enabled = true;
							}
						}
						turnOnList.RemoveAt(0);
						turnOnList[turnOnList.Count-1].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(turnOnList.Count-1);
						turnOnList[turnOnList.Count-1].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectSecondEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						if (_appliesScroll)
						{
							if (setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(setParent.childCount-1).transform.GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								setParent.GetChild(setParent.childCount-1).transform.GetComponent<HighlightEdgeScroll>().enabled = false;
							}
						}
						turnOnList.RemoveAt(turnOnList.Count-1);
						int i = 0;
						foreach (GameObject tempObj in turnOnList)
						{
							tempObj.transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectMidHighlightConveyorUnloadingStation.transform.SetParent(setParent);
							if (_appliesScroll)
							{
								if (setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>() != null)
								{
									setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>().enabled = false;
									setParent.GetChild(i+4).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
								}
							}
							i++;
						}
					} 
					else if (_selectObjects.Count == 3)
					{
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectTransFullConveyorUnloadingStation.transform.SetParent(setParent);
						if (_appliesScroll)
						{
							if (setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>() != null)
							{
								setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>().enabled = true;
								setParent.GetChild(setParent.childCount-1).GetComponent<HighlightEdgeScroll>().SetDefaultOffset();
							}
						}
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
					}
					else if (_selectObjects.Count == 2)
					{
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectStartHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectEndHighlightConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
					}
					else
					{
						turnOnList[0].transform.GetComponent<ConveyorUnloadingStation>()._mySelectObjects._selectObjectSingleConveyorUnloadingStation.transform.SetParent(setParent);
						turnOnList.RemoveAt(0);
					}
					break;
				}
			}
		}
	}	

	//This function collects all necessary components on a forward network to highlight as a highlighted construction set.
	public void CollectScrollObjectsForwardConveyorUnloadingStation(List<GameObject> addList, Dictionary<int, bool> checkContainsDict, bool hover)
	{
		// Appends this station and records its ID, then recurses into the forward neighbour's
		// component of the matching kind when it exists and passes the _loadingStation test. A
		// recorded ID ends the walk, so a ring of stations is listed once. Each station in the run
		// adds one level of recursion.
		if (!checkContainsDict.ContainsKey(transform.GetInstanceID()))
		{
			addList.Add(transform.gameObject);
			checkContainsDict.Add(transform.GetInstanceID(), false);	
			
			if (_myLoadStation._forwardUnloadingStation != null)
			{
		    	if (hover)
				{
					if (_myLoadStation._forwardUnloadingStation._myHoverObjects != null)
					{
						if ((_myLoadStation._loadingStation && _myLoadStation._forwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._forwardUnloadingStation._loadingStation))
				        {
							_myLoadStation._forwardUnloadingStation._myHoverObjects.CollectScrollObjectsForwardConveyorUnloadingStation(addList, checkContainsDict, hover);
						}
		            }
		        }
		        else
		        {
					if (_myLoadStation._forwardUnloadingStation._mySelectObjects != null)
					{
						if ((_myLoadStation._loadingStation && _myLoadStation._forwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._forwardUnloadingStation._loadingStation))
				        {
							_myLoadStation._forwardUnloadingStation._mySelectObjects.CollectScrollObjectsForwardConveyorUnloadingStation(addList, checkContainsDict, hover);
						}
		            }
		        }
		    }
	    }
	}

	//This function collects all necessary components on a backward network to highlight as a highlighted construction set.
	public void CollectScrollObjectsBackwardConveyorUnloadingStation(List<GameObject> addList, Dictionary<int, bool> checkContainsDict, bool hover)
	{
		if (!checkContainsDict.ContainsKey(transform.GetInstanceID()))
		{
			// Inserting at index 0 puts each station further back ahead of those already listed,
			// so the finished list reads from the back end to the front end. Each insert shifts
			// the whole list along by one.
			addList.Insert(0, transform.gameObject);
			checkContainsDict.Add(transform.GetInstanceID(), false);

			if (_myLoadStation._backwardUnloadingStation != null)
			{
				if (hover)
				{
					if (_myLoadStation._backwardUnloadingStation._myHoverObjects != null)
					{						
						// Like the forward walk, it follows the backward neighbour's hover or
						// select component according to hover, and only across stations that pass
						// the _loadingStation test.
						if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
		        		{
							_myLoadStation._backwardUnloadingStation._myHoverObjects.CollectScrollObjectsBackwardConveyorUnloadingStation(addList, checkContainsDict, hover);
						}
		            }
		        }
		        else
		        {
					if (_myLoadStation._backwardUnloadingStation._mySelectObjects != null)
					{						
						if ((_myLoadStation._loadingStation && _myLoadStation._backwardUnloadingStation._loadingStation) || (!_myLoadStation._loadingStation && !_myLoadStation._backwardUnloadingStation._loadingStation))
		        		{
							_myLoadStation._backwardUnloadingStation._mySelectObjects.CollectScrollObjectsBackwardConveyorUnloadingStation(addList, checkContainsDict, hover);
						}
		            }	
		        }
			}
		}
	}
}
