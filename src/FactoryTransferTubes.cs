/*
 * Links transfer tubes to up to three typed containers, one slot each for types 0, 1 and 2. Each
 * type keeps its registered tubes in a dictionary keyed by transform instance ID, whether or not a
 * container is present. When a container fills a slot, every registered tube of that type is
 * pointed at it and appended to its _inputTransferTubeList. Tubes registered later are linked as
 * they arrive. Removing a type's last tube, or removing the container, unlinks any remaining tubes
 * and empties the slot. The tubes stay registered for a later container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryTransferTubes : MonoBehaviour {
    /// <summary>
    /// One container per type. Null means that type has no container, and its tubes stay registered
    /// but unlinked.
    /// </summary>
    public BasicContainerStandalone _0typeContainer;
    public BasicContainerStandalone _1typeContainer;
    public BasicContainerStandalone _2typeContainer;

    /// <summary>
    /// Registered tubes per type, keyed by tube.transform.GetInstanceID(). AddTube fills these even
    /// while the slot's container is null, so AddContainer can link them later.
    /// </summary>
    public Dictionary<int, TransferTubeSimple> _tubes0 = new Dictionary<int, TransferTubeSimple>( );
    public Dictionary<int, TransferTubeSimple> _tubes1 = new Dictionary<int, TransferTubeSimple>( );
    public Dictionary<int, TransferTubeSimple> _tubes2 = new Dictionary<int, TransferTubeSimple>( );

    /// <summary>
    /// Returns the slot's container transform. It returns null when the slot is empty or the type
    /// is not 0, 1 or 2.
    /// </summary>
    public Transform GetContainerOfType ( int type ) {
        if ( type == 0 ) {
            if ( _0typeContainer == null ) {
                return null;
            } else {
                return _0typeContainer.transform;
            }
        } else if ( type == 1 ) {
            if ( _1typeContainer == null ) {
                return null;
            } else {
                return _1typeContainer.transform;
            }
        } else if ( type == 2 ) {
            if ( _2typeContainer == null ) {
                return null;
            } else {
                return _2typeContainer.transform;
            }
        } else {
            return null;
        }
    }

    /// <summary>
    /// Registers a tube under its type and, if that type's container exists, makes the container
    /// its output. A null tube or a type outside 0 to 2 is ignored.
    /// </summary>
    public void AddTube ( TransferTubeSimple tube, int tubeType ) {
        if ( tube != null ) {
            if ( tubeType == 0 ) {
                // Dictionary.Add throws ArgumentException if this instance ID is already
                // registered. A tube must be removed before it is added again under the same type.
                _tubes0.Add( tube.transform.GetInstanceID( ), tube );
                if ( _0typeContainer != null ) {
                    // A linear scan of the container's input list by instance ID keeps the tube
                    // from being listed twice when it is already there.
                    bool shouldAdd = true;
                    foreach ( TransferTubeSimple tubeInList in _0typeContainer._inputTransferTubeList ) {
                        if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            shouldAdd = false;
                            break;
                        }
                    }
                    if ( shouldAdd ) {
                        // The tube's output is redirected only when it is newly listed.
                        // _outputType is set to the string "container".
                        tube._outputType = "container";
                        tube._outputContainer = _0typeContainer;
                        _0typeContainer._inputTransferTubeList.Add( tube );
                    }
                    // UpdateSurroundingEquillibriumListStart is called whether or not the tube was
                    // newly added, so it runs once per AddTube call for this type.
                    _0typeContainer.UpdateSurroundingEquillibriumListStart( );
                }
            } else if ( tubeType == 1 ) {
                _tubes1.Add( tube.transform.GetInstanceID( ), tube );
                if ( _1typeContainer != null ) {
                    bool shouldAdd = true;
                    foreach ( TransferTubeSimple tubeInList in _1typeContainer._inputTransferTubeList ) {
                        if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            shouldAdd = false;
                            break;
                        }
                    }
                    if ( shouldAdd ) {
                        tube._outputType = "container";
                        tube._outputContainer = _1typeContainer;
                        _1typeContainer._inputTransferTubeList.Add( tube );
                    }
                    _1typeContainer.UpdateSurroundingEquillibriumListStart( );
                }
            } else if ( tubeType == 2 ) {
                _tubes2.Add( tube.transform.GetInstanceID( ), tube );
                if ( _2typeContainer != null ) {
                    bool shouldAdd = true;
                    foreach ( TransferTubeSimple tubeInList in _2typeContainer._inputTransferTubeList ) {
                        if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            shouldAdd = false;
                            break;
                        }
                    }
                    if ( shouldAdd ) {
                        tube._outputType = "container";
                        tube._outputContainer = _2typeContainer;
                        _2typeContainer._inputTransferTubeList.Add( tube );
                    }
                    _2typeContainer.UpdateSurroundingEquillibriumListStart( );
                }
            }
        }
    }
    /// <summary>
    /// Unregisters a tube and drops it from its type's container input list. Null tubes and types
    /// outside 0 to 2 are ignored. Removing the type's last registered tube also detaches the
    /// container through RemoveContainer.
    /// </summary>
    public void RemoveTube ( TransferTubeSimple tube, int tubeType ) {
        if ( tube != null ) {
            if ( tubeType == 0 ) {
                // Dictionary.Remove returns false rather than throwing when the ID is absent, so
                // an unregistered tube passes this step with no change.
                _tubes0.Remove( tube.transform.GetInstanceID( ) );
                if ( _0typeContainer != null ) {
                    // i counts every entry, null ones included, so it stays a valid list index.
                    // With the list [A, null, B] and B being removed, A and the null advance i to
                    // 2, and B matches there.
                    int i = 0;
                    bool removeTube = false;
                    foreach ( TransferTubeSimple tubeInList in _0typeContainer._inputTransferTubeList ) {
                        if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            removeTube = true;
                            break;
                        }
                        i++;
                    }
                    // RemoveAt runs after the loop has broken out, so the list is not modified
                    // while foreach enumerates it. Only the first match is removed.
                    if ( removeTube ) {
                        _0typeContainer._inputTransferTubeList.RemoveAt( i );
                    }
                    // The count is checked after this tube's own entry is gone, so removing the
                    // only tube (count 1 to 0) detaches the container. With no container, this
                    // branch is skipped entirely.
                    if ( _tubes0.Count == 0 ) {
                        RemoveContainer( _0typeContainer, 0 );
                    }
                }
            } else if ( tubeType == 1 ) {
                // Type 1 and, below, type 2 follow the same steps with their own dictionary and
                // container.
                _tubes1.Remove( tube.transform.GetInstanceID( ) );
                if ( _1typeContainer != null ) {
                    int i = 0;
                    bool removeTube = false;
                    foreach ( TransferTubeSimple tubeInList in _1typeContainer._inputTransferTubeList ) {
                        if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            removeTube = true;
                            break;
                        }
                        i++;
                    }
                    if ( removeTube ) {
                        _1typeContainer._inputTransferTubeList.RemoveAt( i );
                    }
                    if ( _tubes1.Count == 0 ) {
                        RemoveContainer( _1typeContainer, 1 );
                    }
                }
            } else if ( tubeType == 2 ) {
                _tubes2.Remove( tube.transform.GetInstanceID( ) );
                if ( _2typeContainer != null ) {
                    int i = 0;
                    bool removeTube = false;
                    foreach ( TransferTubeSimple tubeInList in _2typeContainer._inputTransferTubeList ) {
                        if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                            removeTube = true;
                            break;
                        }
                        i++;
                    }
                    if ( removeTube ) {
                        _2typeContainer._inputTransferTubeList.RemoveAt( i );
                    }
                    if ( _tubes2.Count == 0 ) {
                        RemoveContainer( _2typeContainer, 2 );
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills an empty slot with the given container and links every registered tube of that type to
    /// it. If the slot is already taken, the call does nothing: the existing container stays, and
    /// the new one is not marked.
    /// </summary>
    public void AddContainer ( BasicContainerStandalone container, int tubeType ) {
        if ( tubeType == 0 ) {
            if ( _0typeContainer == null ) {
                _0typeContainer = container;
                // The container must carry an AddContainerToUndergroundFactory component whose
                // display object for this type is assigned. Otherwise these writes throw on a null
                // reference. They mark the container as added with type 0 and show its type 0
                // display.
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = true;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._underGroundType = 0;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType0.gameObject.SetActive( true );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType0.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = true;

                // Null entries in the dictionary are skipped. Each other tube is pointed at the
                // container and listed, unless its instance ID is already in the input list.
                foreach ( TransferTubeSimple tube in _tubes0.Values ) {
                    if ( tube != null ) {
                        bool shouldAdd = true;
                        foreach ( TransferTubeSimple tubeInList in _0typeContainer._inputTransferTubeList ) {
                            if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                shouldAdd = false;
                                break;
                            }
                        }
                        if ( shouldAdd ) {
                            tube._outputType = "container";
                            tube._outputContainer = _0typeContainer;
                            _0typeContainer._inputTransferTubeList.Add( tube );
                            // Unlike in AddTube, the update runs once per tube actually added
                            // here. Linking three new tubes calls it three times, and linking none
                            // calls it zero times.
                            _0typeContainer.UpdateSurroundingEquillibriumListStart( );
                        }
                    }
                }
            }
        } else if ( tubeType == 1 ) {
            // Types 1 and 2 repeat this with _displayUndergroundType1 and _displayUndergroundType2
            // and their own tube dictionaries.
            if ( _1typeContainer == null ) {
                _1typeContainer = container;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = true;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._underGroundType = 1;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType1.gameObject.SetActive( true );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType1.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = true;

                foreach ( TransferTubeSimple tube in _tubes1.Values ) {
                    if ( tube != null ) {
                        bool shouldAdd = true;
                        foreach ( TransferTubeSimple tubeInList in _1typeContainer._inputTransferTubeList ) {
                            if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                shouldAdd = false;
                                break;
                            }
                        }
                        if ( shouldAdd ) {
                            tube._outputType = "container";
                            tube._outputContainer = _1typeContainer;
                            _1typeContainer._inputTransferTubeList.Add( tube );
                            _1typeContainer.UpdateSurroundingEquillibriumListStart( );
                        }
                    }
                }
            }
        } else if ( tubeType == 2 ) {
            if ( _2typeContainer == null ) {
                _2typeContainer = container;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = true;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._underGroundType = 2;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType2.gameObject.SetActive( true );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType2.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = true;

                foreach ( TransferTubeSimple tube in _tubes2.Values ) {
                    if ( tube != null ) {
                        bool shouldAdd = true;
                        foreach ( TransferTubeSimple tubeInList in _2typeContainer._inputTransferTubeList ) {
                            if ( tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                shouldAdd = false;
                                break;
                            }
                        }
                        if ( shouldAdd ) {
                            tube._outputType = "container";
                            tube._outputContainer = _2typeContainer;
                            _2typeContainer._inputTransferTubeList.Add( tube );
                            _2typeContainer.UpdateSurroundingEquillibriumListStart( );
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Empties a filled slot. It hides the type's display on the container and clears the added
    /// flag. It then unlinks each registered non-null tube by clearing its output type and
    /// container and dropping it from the input list. Does nothing if the slot is already empty.
    /// </summary>
    public void RemoveContainer ( BasicContainerStandalone container, int tubeType ) {
        if ( tubeType == 0 ) {
            if ( _0typeContainer != null ) {
                // Display and flag changes go to the passed container, while the list edits below
                // use the one stored in the slot. RemoveTube passes the stored one, so there both
                // are the same object.
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType0.gameObject.SetActive( false );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = false;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType0.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = false;
                foreach ( TransferTubeSimple tube in _tubes0.Values ) {
                    if ( tube != null ) {
                        // _outputType becomes an empty string, replacing the "container" value set
                        // when the tube was linked.
                        tube._outputType = string.Empty;
                        tube._outputContainer = null;
                        bool removeTube = false;
                        int i = 0;
                        // The same null-aware index count used in RemoveTube finds the tube's
                        // position. RemoveAt runs only after this loop exits.
                        foreach ( TransferTubeSimple tubeInList in _0typeContainer._inputTransferTubeList ) {
                            if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                removeTube = true;
                                break;
                            }
                            i++;
                        }
                        if ( removeTube ) {
                            _0typeContainer._inputTransferTubeList.RemoveAt( i );
                        }
                    }
                }
                // Tubes stay in _tubes0, so a later AddContainer for type 0 relinks all of them.
                _0typeContainer = null;
            }
        } else if ( tubeType == 1 ) {
            // Types 1 and 2 follow the same steps with their own displays, dictionaries and slots.
            if ( _1typeContainer != null ) {
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = false;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType1.gameObject.SetActive( false );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType1.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = false;
                foreach ( TransferTubeSimple tube in _tubes1.Values ) {
                    if ( tube != null ) {
                        tube._outputType = string.Empty;
                        tube._outputContainer = null;
                        bool removeTube = false;
                        int i = 0;
                        foreach ( TransferTubeSimple tubeInList in _1typeContainer._inputTransferTubeList ) {
                            if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                removeTube = true;
                                break;
                            }
                            i++;
                        }
                        if ( removeTube ) {
                            _1typeContainer._inputTransferTubeList.RemoveAt( i );
                        }
                    }
                }
                _1typeContainer = null;
            }
        } else if ( tubeType == 2 ) {
            if ( _2typeContainer != null ) {
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._currentlyAddedToUndergroundFactory = false;
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType2.gameObject.SetActive( false );
                container.transform.GetComponent<AddContainerToUndergroundFactory>( )._displayUndergroundType2.transform.GetComponent<ShouldEnableRenderer>( )._shouldEnable = false;

                foreach ( TransferTubeSimple tube in _tubes2.Values ) {
                    if ( tube != null ) {
                        tube._outputType = string.Empty;
                        tube._outputContainer = null;
                        bool removeTube = false;
                        int i = 0;
                        foreach ( TransferTubeSimple tubeInList in _2typeContainer._inputTransferTubeList ) {
                            if ( tubeInList != null && tubeInList.transform.GetInstanceID( ) == tube.transform.GetInstanceID( ) ) {
                                removeTube = true;
                                break;
                            }
                            i++;
                        }
                        if ( removeTube ) {
                            _2typeContainer._inputTransferTubeList.RemoveAt( i );
                        }
                    }
                }
                _2typeContainer = null;
            }
        }
    }
}
