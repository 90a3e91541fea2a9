/*
 * Chooses which scaffolding model to show under a placed piece. It measures the gap between the
 * piece and whatever lies beneath it, and turns that gap into an index into _modelList.
 * CheckMyScaffoldingLevel does the measuring, with separate rules for pipes, mine carts, trains
 * and everything else; it uses box overlaps under the piece, upward raycasts for factory ceilings
 * and the level height read from the DragSelecter on the main camera. The setter methods call it,
 * activate the chosen TrainMesh, and then register that mesh, reparent it under the previous
 * model's StaticMeshCombine, or hand it back to the caller. On Awake the piece resets the
 * scaffolding of each neighbour its in-the-way boxes overlap, and _currentlyActiveModel is the
 * state the setters share and replace.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaffoldingCheck : MonoBehaviour
{
    //identifiers
    public bool _scaffoldingActive;
    /// <summary>
    /// CheckMyScaffoldingLevel tests these flags in the order pipe, mine cart, train, so only the
    /// first one set picks the branch; with none of them set the default rules run.
    /// </summary>
    public bool _isPipe;
    public bool _isMineCart;
    public bool _isClawTrack;
    public bool _isTrain;
    
    //checking
    public float _excessHeightFromCenter;
    /// <summary>
    /// Pipe and mine-cart overlaps combine _groundMask, _objectMask and the layer named
    /// FactoryPlayerSelect, while the train and default overlaps use _objectMask alone.
    /// </summary>
    public LayerMask _groundMask;
    public LayerMask _ravineMask;
    public LayerMask _objectMask;
    public LayerMask _trackFactoryCeilingMask;
    public LayerMask _factoryCeilingMask;
    public LayerMask _scaffoldingMask;
    /// <summary>
    /// Each box is overlapped at its own world position and rotation with half its collider size as
    /// extents, so the box's local size is used without the transform's scale.
    /// </summary>
    public List<BoxCollider> _myScaffoldingCheckBoxes = new List<BoxCollider>();
    /// <summary>
    /// When false, a factory ceiling above a pipe or mine cart does not end the check early, and
    /// the overlap measurement runs as usual.
    /// </summary>
    public bool _checkForFactory = true;

    //for scaffolding
    public bool _iHaveScaffolding;
    /// <summary>
    /// Used in two ways: against _scaffoldingMask to find neighbours whose scaffolding must be
    /// recomputed, and against _objectMask to collect or swap neighbours' active models.
    /// </summary>
    public List<BoxCollider> _scaffoldingInMyWayCheckBoxes = new List<BoxCollider>();
    /// <summary>
    /// Indexed by the level from CheckMyScaffoldingLevel. An index past the end falls back to the
    /// last entry, so the list needs at least one model whenever _iHaveScaffolding is set.
    /// </summary>
    public List<TrainMesh> _modelList = new List<TrainMesh>();

    /// <summary>
    /// Origin of the downward 10-unit beam raycast, used only in the default branch; when null that
    /// test is skipped.
    /// </summary>
    public Transform _clawTrackBeamTransform;

    /// <summary>
    /// Marker that mine carts move onto a detected wall and switch on, and then switch off again if
    /// a higher non-Ground object was also found.
    /// </summary>
    public GameObject _factorySpecial;
    /// <summary>
    /// Turns on a second, wider wall search for mine carts, with each check box grown by 0.3 on
    /// every axis.
    /// </summary>
    public bool _factorySpecialBoxCheck;

    /// <summary>
    /// Only the default branch reads this, to return level 1 under a track factory ceiling that has
    /// no regular factory ceiling above it.
    /// </summary>
    public bool _checksForFactoryEdge;

    public Track _myMCTrack;
    public ClawTrack _myClawTrack;

    public WaterPipe _myWaterPipe;

    /// <summary>
    /// The model currently shown. Setters unregister or swap it before replacing it, and OnDestroy
    /// destroys it.
    /// </summary>
    public TrainMesh _currentlyActiveModel;

    /// <summary>
    /// Returns an index into _modelList. Pipe and mine-cart results can be larger than the list, so
    /// every caller clamps an out-of-range value to the last model.
    /// </summary>
    public int CheckMyScaffoldingLevel()
    {
        // Pipe rules: level 0 under a factory ceiling, otherwise a level from the height gap to
        // the tallest object below, plus one when it is positive.
        if (_isPipe)
        {
            // Looks 80 units straight up; any hit on _factoryCeilingMask counts as being inside a
            // factory.
            if (Physics.Raycast(transform.position, Vector3.up, out RaycastHit _check, 80, _factoryCeilingMask))
            {
                if (_checkForFactory)
                {
                    return 0;
                }
            }
            // -99 is below anything the overlaps can report, so it stays the value only when
            // nothing below was measured.
            float _currentHighest = -99;
            bool _hitFactoryGroup = false;

            RavinePlane _hitRavinePlane = null;
            RavinePlane _checkRavinePlane = null;

            bool _hitGround = false;

            // These two flags remember which came first. _shouldIDoThis means a ravine plane was
            // seen, and _shouldIDoThis2 means a collider named Ground raised the highest point.
            // Seeing the second after the first sets _hitFactoryGroup.
            bool _shouldIDoThis = false;
            bool _shouldIDoThis2 = false;


            foreach (BoxCollider _box in _myScaffoldingCheckBoxes)
            {
                foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _groundMask | (1 << LayerMask.NameToLayer("FactoryPlayerSelect")) | _objectMask))
                {
                    // The piece's own colliders share its root, so they are left out of the
                    // measurement.
                    if (_overlapSphereCast.transform.root.GetInstanceID() != transform.root.GetInstanceID()) //so that a conveyor doesn't check against a ravine plane it's over and decide it's not high enough
                    {
                        // Only objects whose root sits lower than this piece's root can support
                        // it.
                        if (_overlapSphereCast.transform.root.position.y < transform.root.position.y)
                        {
                            // Colliders other than box, capsule or sphere keep this height of
                            // -0.5.
                            float _objectHeight = -1 / 2f;
                            if (_overlapSphereCast.GetComponent<BoxCollider>() != null)
                            {
                                // The top is taken as the transform's y plus half the collider
                                // height. For example, y 1 with a box size.y of 2 gives 2; the
                                // collider centre offset and scale are not used.
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<BoxCollider>().size.y / 2;
                            }
                            else if (_overlapSphereCast.GetComponent<CapsuleCollider>() != null)
                            {
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<CapsuleCollider>().height / 2;
                            }
                            else if (_overlapSphereCast.GetComponent<SphereCollider>() != null)
                            {
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<SphereCollider>().radius;
                            }


                            // A ravine plane never raises _currentHighest; it only feeds the
                            // ordering flags and supplies the depth used later.
                            _checkRavinePlane = _overlapSphereCast.transform.GetComponent<RavinePlane>();
                            if (_checkRavinePlane != null)
                            {
                                _hitRavinePlane = _checkRavinePlane;

                                if (_shouldIDoThis2)
                                {
                                    _hitFactoryGroup = true;
                                }
                                else
                                {
                                    _shouldIDoThis = true;
                                }
                            }
                            else
                            {
                                // Flags change only when a collider beats the current highest, so
                                // a lower collider later in the loop cannot undo them.
                                if (_objectHeight > _currentHighest)
                                {
                                    if (_overlapSphereCast.transform.name != "Ground") //don't count ground as not hitting anything
                                    {
                                        _hitGround = true;
                                        // A taller object that is not named Ground clears any
                                        // ravine pairing found so far, so its own top is the
                                        // measured height.
                                        _hitFactoryGroup = false;
                                    }
                                    else
                                    {
                                        if (_shouldIDoThis)
                                        {
                                            _hitFactoryGroup = true;
                                        }
                                        else
                                        {
                                            _shouldIDoThis2 = true;
                                        }
                                    }

                                    _currentHighest = _objectHeight;
                                }
                            }
                        }
                    }
                }
            }
            // Example: if Ground topped at 0 and the paired ravine plane has _depth 3, the height
            // used becomes -3, which makes the gap three units larger.
            if (_hitFactoryGroup)
            {
                _currentHighest -= _hitRavinePlane._depth; //ravines don't shift you up by the limit at the _limit of ravines, so let's count that here
            }

            // If nothing below is lower than the piece's own position, it is treated as resting on
            // what it overlaps.
            if (_currentHighest < transform.position.y)
            {
                if (_hitGround) //if last object we hit was ground, return one less
                {
                    return 1;
                }
                else
                {
                    // The gap is counted in whole levels. For example, y 5, excess 0.5 and highest
                    // 0.5 give 4; with a _levelChange of 2 that rounds to 2, which returns 3
                    // below.
                    int _numToReturn = Mathf.RoundToInt((transform.position.y - _excessHeightFromCenter - _currentHighest) / Camera.main.transform.GetComponent<DragSelecter>()._levelChange);

                    // A raised piece loses its dirt plane, and the reference is cleared so it is
                    // not destroyed twice.
                    if (_numToReturn > 0)
                    {
                        if (GetComponent<TrainMeshReference>() != null)
                        {
                            if (GetComponent<TrainMeshReference>()._dirtPlane != null)
                            {
                                GetComponent<TrainMeshReference>()._dirtPlane.DestroyMe();
                            }

                            GetComponent<TrainMeshReference>()._dirtPlane = null;
                        }
                    }

                    // Positive levels are shifted by one, so that index 1 remains the result for
                    // resting on a non-Ground object; zero or less is returned unchanged.
                    if (_numToReturn > 0)
                    {
                        return _numToReturn + 1;
                    }
                    else
                    {
                        return _numToReturn;
                    }
                }
            }
            else //make sure we don't place any part of a track under the main ground
            {
                // A piece resting on something gets level 1 unless it sits at or below -0.4, where
                // it gets 0.
                if(transform.position.y > -.4f)
                { 
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }else if (_isMineCart)
        {
            // Mine-cart rules: under a factory ceiling, level 5 above -0.4 and 0 otherwise;
            // outside, walls are handled first, then distance buckets 5 to 7 or the level count.
            if (Physics.Raycast(transform.position, Vector3.up, out RaycastHit _check, 80, _factoryCeilingMask))
            {
                if (_checkForFactory)
                {
                    if (transform.position.y > -.4f)
                    {
                        return 5;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            float _currentHighest = -99;
            bool _hitFactoryGroup = false;

            RavinePlane _hitRavinePlane = null;
            RavinePlane _checkRavinePlane = null;

            bool _hitGround = false;

            bool _shouldIDoThis = false;
            bool _shouldIDoThis2 = false;

            // A wall found by either overlap pass is remembered together with the last wall
            // transform seen, and is used to position _factorySpecial.
            bool _hitWall = false;
            Transform _wallTrans = null;

            foreach (BoxCollider _box in _myScaffoldingCheckBoxes)
            {
                foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _groundMask | (1 << LayerMask.NameToLayer("FactoryPlayerSelect")) | _objectMask))
                {
                    
                    if (_overlapSphereCast.transform.root.GetInstanceID() != transform.root.GetInstanceID()) //so that a conveyor doesn't check against a ravine plane it's over and decide it's not high enough
                    {
                        // Walls are recorded before the height test and then skipped, so they are
                        // found at any height and never count as support.
                        if(_overlapSphereCast.transform.GetComponent<WallTag>() != null)
                        {
                            _hitWall = true;
                            _wallTrans = _overlapSphereCast.transform;
                            continue;
                        }
                        if (_overlapSphereCast.transform.root.position.y < transform.root.position.y)
                        {
                            float _objectHeight = -1 / 2f;
                            if (_overlapSphereCast.GetComponent<BoxCollider>() != null)
                            {
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<BoxCollider>().size.y / 2;
                            }
                            else if (_overlapSphereCast.GetComponent<CapsuleCollider>() != null)
                            {
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<CapsuleCollider>().height / 2;
                            }
                            else if (_overlapSphereCast.GetComponent<SphereCollider>() != null)
                            {
                                _objectHeight = _overlapSphereCast.transform.position.y + _overlapSphereCast.GetComponent<SphereCollider>().radius;
                            }

                            // Claw-track pieces are measured 0.6 lower than their collider top.
                            // For example, a top of 3 counts as 2.4, which widens the gap to them.
                            if (_overlapSphereCast.transform.root.GetComponent<ClawTrack>() != null)
                            {
                                _objectHeight -= 0.6f;
                            }


                            _checkRavinePlane = _overlapSphereCast.transform.GetComponent<RavinePlane>();
                            if (_checkRavinePlane != null)
                            {
                                _hitRavinePlane = _checkRavinePlane;

                                if (_shouldIDoThis2)
                                {
                                    _hitFactoryGroup = true;
                                }
                                else
                                {
                                    _shouldIDoThis = true;
                                }
                            }
                            else
                            {
                                if (_objectHeight > _currentHighest)
                                {
                                    if (_overlapSphereCast.transform.name != "Ground") //don't count ground as not hitting anything
                                    {
                                        _hitGround = true;
                                        _hitFactoryGroup = false;
                                    }
                                    else
                                    {
                                        if (_shouldIDoThis)
                                        {
                                            _hitFactoryGroup = true;
                                        }
                                        else
                                        {
                                            _shouldIDoThis2 = true;
                                        }
                                    }

                                    _currentHighest = _objectHeight;
                                }
                            }
                        }
                    }
                    
                }
            }
            if (_hitFactoryGroup)
            {
                _currentHighest -= _hitRavinePlane._depth; //ravines don't shift you up by the limit at the _limit of ravines, so let's count that here
            }

            // The wider pass catches walls just outside the normal boxes, since each box is grown
            // by 0.15 on every side.
            if (_factorySpecialBoxCheck)
            {
                foreach (BoxCollider _box in _myScaffoldingCheckBoxes)
                {
                    foreach (Collider _sphereColliderCheck in Physics.OverlapBox(_box.transform.position, (_box.size + (new Vector3(0.3f, 0.3f, 0.3f))) / 2, _box.transform.rotation, _groundMask | (1 << LayerMask.NameToLayer("FactoryPlayerSelect")) | _objectMask))
                    {
                        if (_sphereColliderCheck.transform.GetComponent<WallTag>() != null)
                        {
                            _hitWall = true;
                            _wallTrans = _sphereColliderCheck.transform;
                            // The break leaves only the current box's results, so a later box can
                            // still replace _wallTrans.
                            break;
                        }
                    }
                }
            }

            // Wall handling does not return. Its only effects are the dirt-plane removal and the
            // marker placement; the level is still chosen below.
            if (_hitWall)
            {
                if (transform.position.y > -.4f)
                {
                    if (GetComponent<TrainMeshReference>() != null)
                    {
                        if (GetComponent<TrainMeshReference>()._dirtPlane != null)
                        {
                            GetComponent<TrainMeshReference>()._dirtPlane.DestroyMe();
                        }

                        GetComponent<TrainMeshReference>()._dirtPlane = null;
                    }

                    if (_factorySpecial != null)
                    {
                        // The marker copies the wall's position and rotation, and is then turned
                        // -180 about its right axis, 180 about its up axis and 90 about its right
                        // axis, in that order, each about its current axes.
                        _factorySpecial.transform.position = _wallTrans.position;
                        _factorySpecial.transform.rotation = _wallTrans.rotation;
                        _factorySpecial.transform.RotateAround(_factorySpecial.transform.position, _factorySpecial.transform.right, -180);
                        _factorySpecial.transform.RotateAround(_factorySpecial.transform.position, _factorySpecial.transform.up, 180);
                        _factorySpecial.transform.RotateAround(_factorySpecial.transform.position, _factorySpecial.transform.right, 90);
                        _factorySpecial.gameObject.SetActive(true);

                        // A taller non-Ground object under the cart takes precedence, so the
                        // marker just shown is hidden again.
                        if (_hitGround)
                        {
                            _factorySpecial.gameObject.SetActive(false);
                        }
                    }
                }
            }

            if (_currentHighest < transform.position.y)
            {
                if (_hitGround)
                {
                    if (GetComponent<TrainMeshReference>() != null)
                    {
                        if (GetComponent<TrainMeshReference>()._dirtPlane != null)
                        {
                            GetComponent<TrainMeshReference>()._dirtPlane.DestroyMe();
                        }

                        GetComponent<TrainMeshReference>()._dirtPlane = null;
                    }
                    // The gap is put into one of three sizes. For example, a gap of 0.8 gives 5, a
                    // gap of 2 gives 6 and a gap of 4 gives 7.
                    float _dist = transform.position.y - _excessHeightFromCenter - _currentHighest;
                    if(_dist < 1.3f)
                    {
                        return 5;
                    }
                    else if(_dist > 1.3f && _dist < 3f)
                    {
                        return 6;
                    }
                    else
                    {
                        return 7;
                    }
                }
                else
                {
                    // Unlike the pipe branch, this count is returned without the +1 shift.
                    int _numToReturn = Mathf.RoundToInt((transform.position.y - _excessHeightFromCenter - _currentHighest) / Camera.main.transform.GetComponent<DragSelecter>()._levelChange);

                    if (_numToReturn > 0)
                    {
                        if (GetComponent<TrainMeshReference>() != null)
                        {
                            if (GetComponent<TrainMeshReference>()._dirtPlane != null)
                            {
                                GetComponent<TrainMeshReference>()._dirtPlane.DestroyMe();
                            }

                            GetComponent<TrainMeshReference>()._dirtPlane = null;
                        }
                    }

                    return _numToReturn;
                }
            }
            else
            {
                

                // Resting mine carts use model 5 unless they are at or below -0.4.
                if (transform.position.y > -.4f)
                {
                    return 5;
                }
                else
                {
                    return 0;
                }

                
            }
        }else if (_isTrain)
        {

            //train platform stuff
            foreach (BoxCollider _box in _myScaffoldingCheckBoxes)
            {
                // Train rules: level 1 with _scaffoldingActive set while any check box overlaps an
                // object whose root has a RavinePlane, and otherwise level 0 with the flag
                // cleared.
                foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _objectMask))
                {
                    
                    if (_overlapSphereCast.transform.root.GetComponent<RavinePlane>() != null)
                    {
                        if (GetComponent<TrainMeshReference>() != null)
                        {
                            if (GetComponent<TrainMeshReference>()._dirtPlane != null)
                            {
                                GetComponent<TrainMeshReference>()._dirtPlane.DestroyMe();
                            }

                            GetComponent<TrainMeshReference>()._dirtPlane = null;
                        }
                        _scaffoldingActive = true;
                        return 1;
                    }
                }
            }

            _scaffoldingActive = false;


            return 0;
        }
        else
        {
            //default stuff
            //claw track beam raycast
            if (_clawTrackBeamTransform != null)
            {
                // Default rules: the first match wins. A ravine plane within 10 units below the
                // beam gives 2, any lower nearby object gives 1, a track-only factory ceiling
                // gives 1, and anything else gives 0.
                if (Physics.Raycast(_clawTrackBeamTransform.position, Vector3.down, out RaycastHit _hit, 10, _objectMask))
                {
                    RavinePlane _ravinePlane = _hit.transform.GetComponent<RavinePlane>();
                    if (_ravinePlane != null)
                    {
                        return 2;
                    }
                }
            }

            //box collider ravine check
            foreach (BoxCollider _box in _myScaffoldingCheckBoxes)
            {
                // The first qualifying overlap ends the method, so collider order decides nothing
                // beyond whether one exists.
                foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _objectMask))
                {
                    //don't do the check if it's a factory
                    if (_overlapSphereCast.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
                    {
                        // Objects whose root is typed Factory are ignored, so standing over a
                        // factory never triggers scaffolding here.
                        if (_overlapSphereCast.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "Factory")
                        {
                            continue;
                        }
                    }


                    // Excludes colliders on this transform itself, or whose root is this
                    // transform.
                    if (_overlapSphereCast.transform.GetInstanceID() != transform.GetInstanceID() && _overlapSphereCast.transform.root.GetInstanceID() != transform.GetInstanceID()) //so that a conveyor doesn't check against a ravine plane it's over and decide it's not high enough
                    {
                        // The 4.7 margin also accepts objects up to 4.7 above this root. For
                        // example, root y 2 accepts a root at 6 but not one at 7.
                        if (_overlapSphereCast.transform.root.position.y < transform.root.position.y + 4.7f)
                        {
                            return 1;
                        }
                    }
                }
            }

            //factory ceiling hit
            if (_checksForFactoryEdge)
            {
                // Level 1 is returned only when no regular factory ceiling is within 60 units
                // above but a track factory ceiling is.
                if (!Physics.Raycast(transform.position, Vector3.up, out RaycastHit _checkIfFactoryCeiling, 60, _factoryCeilingMask))
                {
                    if (Physics.Raycast(transform.position, Vector3.up, out RaycastHit _checkIfFactoryCeiling2, 60, _trackFactoryCeilingMask))
                    {
                        return 1;
                    }
                }
            }

                return 0;
        }
    }

    /// <summary>
    /// Recomputes the level and applies it with registration; pieces without scaffolding do
    /// nothing.
    /// </summary>
    public void ResetScaffolding()
    {
        if (_iHaveScaffolding)
        {
            int _currentLevel = CheckMyScaffoldingLevel();
            SetScaffoldingLevelAndRegister(_currentLevel);
        }
    }

    /// <summary>
    /// Each neighbour found is reset once per overlapping collider, so a neighbour touched by
    /// several colliders is recomputed several times.
    /// </summary>
    public void CheckScaffoldingInMyWay()
    {
        foreach (BoxCollider _box in _scaffoldingInMyWayCheckBoxes)
        {
            foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _scaffoldingMask))
            {
                // Compares the hit's root with this transform, so a piece that is its own root
                // skips itself.
                if (_overlapSphereCast.transform.root.GetInstanceID() != transform.GetInstanceID())
                {
                    ScaffoldingCheck _scaffold = _overlapSphereCast.transform.root.GetComponent<ScaffoldingCheck>();

                    if (_scaffold != null)
                    {
                        _scaffold.ResetScaffolding();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when the piece is created, so pieces already in place recompute their scaffolding
    /// against the new one.
    /// </summary>
    private void Awake()
    {
        CheckScaffoldingInMyWay();
    }

    /// <summary>
    /// The chosen model either registers itself or joins the combiner that held the previous model,
    /// and that combiner is then rebuilt.
    /// </summary>
    public void SetScaffoldingLevelAndRegister(int level)
    {
        if (_iHaveScaffolding)
        {
            StaticMeshCombine _currentCombiner = null;
            if (_currentlyActiveModel != null)
            {
                // The combiner is read before UnregisterScaffolding runs, so the new model can
                // take over the same combiner.
                _currentCombiner = _currentlyActiveModel._myCombiner;
                _currentlyActiveModel.UnregisterScaffolding();
            }

            // An out-of-range level falls back to the last model here, as in the other setters.
            if (level < _modelList.Count)
            {

                _currentlyActiveModel = _modelList[level];

                _currentlyActiveModel.gameObject.SetActive(true);
                // With no previous combiner, the model registers on its own; otherwise it is
                // reparented under the old combiner and the combiner regenerates its children.
                if (_currentCombiner == null)
                {
                    _currentlyActiveModel.RegisterMesh();
                }
                else
                {
                    _currentlyActiveModel.transform.SetParent(_currentCombiner.transform);
                    _currentlyActiveModel._myCombiner = _currentCombiner;
                    _currentCombiner.RegenChildren();
                }
            }
            else
            {

                _currentlyActiveModel = _modelList[_modelList.Count - 1];
                _currentlyActiveModel.gameObject.SetActive(true);
                if (_currentCombiner == null)
                {
                    _currentlyActiveModel.RegisterMesh();
                }
                else
                {
                    _currentlyActiveModel.transform.SetParent(_currentCombiner.transform);
                    _currentlyActiveModel._myCombiner = _currentCombiner;
                    _currentCombiner.RegenChildren();
                }
            }
        }
    }

    /// <summary>
    /// Swaps in the model for the freshly computed level without registering it, and returns it;
    /// returns null when the piece has no scaffolding.
    /// </summary>
    public TrainMesh SetScaffoldingLevelNoRegister()
    {
        if (_iHaveScaffolding)
        {
            if (_currentlyActiveModel != null)
            {
                _currentlyActiveModel.UnregisterScaffolding();
            }
            int _selectedLevel = CheckMyScaffoldingLevel();
            if (_selectedLevel < _modelList.Count)
            {

                _currentlyActiveModel = _modelList[_selectedLevel];

                _currentlyActiveModel.gameObject.SetActive(true);
                return _currentlyActiveModel;
            }
            else
            {

                _currentlyActiveModel = _modelList[_modelList.Count - 1];
                _currentlyActiveModel.gameObject.SetActive(true);
                return _currentlyActiveModel;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces the model but only reparents it under the old combiner, using the no-recombine
    /// unregister; nothing here rebuilds the combiner.
    /// </summary>
    public void SwapScaffolding()
    {
        StaticMeshCombine _currentCombiner = null;
        if (_currentlyActiveModel != null)
        {
            _currentCombiner = _currentlyActiveModel._myCombiner;
            _currentlyActiveModel.UnregisterScaffoldingNoRecombine();
        }

        int _selectedLevel = CheckMyScaffoldingLevel();

        if (_selectedLevel < _modelList.Count)
        {

            _currentlyActiveModel = _modelList[_selectedLevel];

            _currentlyActiveModel.gameObject.SetActive(true);

            _currentlyActiveModel._myCombiner = _currentCombiner;
            // Reads _currentCombiner's transform, so the previous model must have had a combiner;
            // TurnOffMeshInWayGetCombiners only calls this when it does.
            _currentlyActiveModel.transform.SetParent(_currentCombiner.transform);

        }
        else
        {

            _currentlyActiveModel = _modelList[_modelList.Count - 1];
            _currentlyActiveModel.gameObject.SetActive(true);

            _currentlyActiveModel._myCombiner = _currentCombiner;
            _currentlyActiveModel.transform.SetParent(_currentCombiner.transform);

        }
    }

    /// <summary>
    /// Collects the active model of each neighbour with scaffolding. A neighbour hit through
    /// several colliders is added once per collider.
    /// </summary>
    List<TrainMesh> MeshesInTheWay()
    {
        List<TrainMesh> _meshes = new List<TrainMesh>();

        foreach (BoxCollider _box in _scaffoldingInMyWayCheckBoxes)
        {
            foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _objectMask))
            {
                if (_overlapSphereCast.transform.root.GetInstanceID() != transform.root.GetInstanceID())
                {
                    // The component is looked up on the hit collider's own transform, not its
                    // root.
                    ScaffoldingCheck _scaffold = _overlapSphereCast.transform.GetComponent<ScaffoldingCheck>();

                    if (_scaffold != null)
                    {
                        if (_scaffold._iHaveScaffolding)
                        {
                            if (_scaffold._currentlyActiveModel != null)
                            {
                                _meshes.Add(_scaffold._currentlyActiveModel);
                            }
                        }
                    }
                }
            }
        }

        return _meshes;
    }

    /// <summary>
    /// Swaps each neighbour whose active model belongs to a combiner, and returns those combiners
    /// keyed by transform instance ID.
    /// </summary>
    public Dictionary<int, StaticMeshCombine> TurnOffMeshInWayGetCombiners()
    {
        Dictionary<int, StaticMeshCombine> _combinerDict = new Dictionary<int, StaticMeshCombine>();
        foreach (BoxCollider _box in _scaffoldingInMyWayCheckBoxes)
        {
            foreach (Collider _overlapSphereCast in Physics.OverlapBox(_box.transform.position, _box.size / 2, _box.transform.rotation, _objectMask))
            {
                if (_overlapSphereCast.transform.root.GetInstanceID() != transform.root.GetInstanceID())
                {
                    ScaffoldingCheck _scaffold = _overlapSphereCast.transform.GetComponent<ScaffoldingCheck>();

                    if (_scaffold != null)
                    {
                        if (_scaffold._iHaveScaffolding)
                        {
                            if (_scaffold._currentlyActiveModel != null)
                            {
                                if(_scaffold._currentlyActiveModel._myCombiner != null)
                                {
                                    // Keying by instance ID keeps each combiner once, however many
                                    // swapped neighbours share it.
                                    if (!_combinerDict.ContainsKey(_scaffold._currentlyActiveModel._myCombiner.transform.GetInstanceID()))
                                    {
                                        _combinerDict.Add(_scaffold._currentlyActiveModel._myCombiner.transform.GetInstanceID(), _scaffold._currentlyActiveModel._myCombiner);
                                    }
                                    _scaffold.SwapScaffolding();
                                }
                            }
                        }
                    }
                }
            }
        }

        return _combinerDict;
    }

    /// <summary>
    /// Selects and activates the model for the current level without unregistering the previous one
    /// or touching any combiner.
    /// </summary>
    public TrainMesh SetScaffoldingNoCombineReturnTrainMesh()
    {
        if (_iHaveScaffolding)
        {
            int _selectedLevel = CheckMyScaffoldingLevel();
            if (_selectedLevel < _modelList.Count)
            {

                _currentlyActiveModel = _modelList[_selectedLevel];

                _currentlyActiveModel.gameObject.SetActive(true);
                
            }
            else
            {

                _currentlyActiveModel = _modelList[_modelList.Count - 1];
                _currentlyActiveModel.gameObject.SetActive(true);
            }
        }

        // Returns _currentlyActiveModel even when the piece has no scaffolding, so the result can
        // be null or an earlier model.
        return _currentlyActiveModel;
    }

    /// <summary>
    /// Same selection as SetScaffoldingNoCombineReturnTrainMesh, but returns nothing.
    /// </summary>
    public void SetScaffolding()
    {
        if (_iHaveScaffolding)
        {
            int _selectedLevel = CheckMyScaffoldingLevel();
            if (_selectedLevel < _modelList.Count)
            {

                _currentlyActiveModel = _modelList[_selectedLevel];

                _currentlyActiveModel.gameObject.SetActive(true);

            }
            else
            {

                _currentlyActiveModel = _modelList[_modelList.Count - 1];
                _currentlyActiveModel.gameObject.SetActive(true);

            }
        }
    }

    /// <summary>
    /// The active model can be reparented under a combiner outside this hierarchy, so it is
    /// destroyed explicitly with the piece.
    /// </summary>
    private void OnDestroy()
    {
        if (_currentlyActiveModel != null)
        {
            _currentlyActiveModel.DestroyMe();
        }
    }
}
