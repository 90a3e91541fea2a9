using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// Orbit camera driven from LateUpdate. The public LookAt, Distance, Rotation and Tilt are desired
/// values. The _curr fields and the hidden CameraTarget sphere are what is actually shown; they
/// ease toward the desired values each frame, and the camera is placed from them.
/// </summary>
[AddComponentMenu("Camera-Control/RtsCamera")] [RequireComponent(typeof(RtsCameraMouse))][RequireComponent(typeof(RtsCameraKeys))] public class RtsCamera : MonoBehaviour {

    public GameObject _followObject;

    public Vector3 LookAt;                                  // Where the camera looks at
    public float Distance;                                  // Stores the Distance between the Camera and the Target - RO!
    public float Rotation;                                  // Stores the rotation value - RO!
    public float Tilt;                                      // Stores the tilt value - RO!

    public bool Smoothing;                                  // Turns all Smoothing on or off

    public float MoveDampening;                             // How long it taks for it to reach the set LookAt value
    public float ZoomDampening;                             // How long it taks for it to reach the set Distance
    public float RotationDampening;                         // How long it taks for it to reach the set Rotation
    public float TiltDampening;                             // How long it taks for it to reach the set Tilt

    // Max/Min Values

    public Vector3 MinBounds;                               // Stores the minimum values for the LookAt values, x for min x, y for min y, and z for min z
    public Vector3 MaxBounds;                               // Same as MinBounds
    public float MinDistance;                               // Zoom limits
    public float MaxDistance;                               // Same as MinDistance
    public float MinTilt;                                   // Same as MinBounds
    public float MaxTilt;                                   // Same as MinBounds

    // Terrain height method 1.

    public System.Func<float, float, float> GetTerrainHeight;     // Delegate function to get terrain height

    // Terrain height mehtod 2.

    public bool TerrainHeightViaPhysics;                    // Should we try to get the terrain height by raytracing for a collider
    public LayerMask TerrainPhysicsLayerMask;               // Which layers should count as a terrain height

    // Setting up a new offset to look to the targets head instead of his feet

    public float LookAtHeightOffset;                        // Offset for terget

    // Resolve issue with blocked view

    public bool TargetVisbilityViaPhysics;                  // Should we try to keep the target in view if there are walls nearby?
    public float CameraRadius = 1f;                         // How big is the camera? Some games needed for collision hits
    public LayerMask TargetVisibilityIgnoreLayerMask;       // Layers that will not cause movement

    // Target Following

    public bool FollowBehind;                               // Should we turn the rotation to follow behind the target (while it moves)
    public float FollowRotationOffset;                      // What should be the behind rotation offset?

    /// <summary>
    /// You can hook into this delegate if you need notification when follow starts
    /// The callback is:
    /// void OnBeginFollow(Transform followTarget)
    /// {
    ///   // This is called when we start following a target.
    ///   // followTarget will be the transform of the object begin followed
    /// }
    /// </summary>
    public System.Action<Transform> OnBeginFollow;

    /// <summary>
    /// You can hook into this delegate if you need notification when follow ends
    /// The callback is:
    /// void OnEndFollow(Transform followTarget)
    /// {
    ///   // This is called when we end following a target.
    ///   // followTarget will be the transform of the object being followed
    /// }
    /// </summary>
    public System.Action<Transform> OnEndFollow;

    // Debug

    public bool ShowDebugCameraTarget;                      // Should we display the internal camera target

    // Internals

    Vector3 _initialLookAt;
    float _initialDistance;
    float _initialRotation;
    float _initialTilt;

    /// <summary>
    /// These are the values UpdateCamera actually uses. The public counterparts only set where they
    /// head.
    /// </summary>
    float _currDistance;
    float _currRotation;
    float _currTilt;

    /// <summary>
    /// Collects AddToPosition calls between frames. LateUpdate consumes it once, then clears it.
    /// </summary>
    Vector3 _moveVector;

    GameObject _target;                  // The target of the camera, it has all the correct settings.
    MeshRenderer _targetRenderer;        // Renderer to display the CameraTarget
    Transform _followTarget;             // If not null then this target is followed

    bool _lastDebugCamera;               // So we can know when a change happens from user input.

    Vector3 _vectorStore;
    float _floatStore;

    public bool _trailerIgnoreGetHeight;

    public bool _movementSmooth = true;

    public GameObject _expensiveRenderObject;

    protected void Reset() {
        Smoothing = true;

        LookAtHeightOffset = 0.0f;

        TerrainHeightViaPhysics = false;
        // -1 sets every bit, so terrain rays hit all layers by default.
        TerrainPhysicsLayerMask = -1;
        GetTerrainHeight = null;

        TargetVisbilityViaPhysics = false;
        CameraRadius = 1f;
        // This mask is inverted in the SphereCast, so 0 here means every layer can block the view.
        TargetVisibilityIgnoreLayerMask = 0;

        LookAt = new Vector3(0f, 0f, 0f);

        MoveDampening = 5;

        MinBounds = new Vector3(-100, -100, -100);
        MaxBounds = new Vector3(100, 100, 100);

        Distance = 16.0f;
        MinDistance = 8.0f;
        MaxDistance = 32.0f;
        ZoomDampening = 5.0f;
        Rotation = 0;
        RotationDampening = 5.0f;
        Tilt = 45.0f;
        MinTilt = 30;
        MaxTilt = 85;
        TiltDampening = 5.0f;

        FollowBehind = false;
        FollowRotationOffset = 0;
    }

    protected void Start() {

        // Physics must not spin the camera, because UpdateCamera writes its rotation directly
        // every frame.
        if (GetComponent<Rigidbody>()) {
            GetComponent<Rigidbody>().freezeRotation = true;
        }

        // Snapshot taken before any clamping. ResetToInitialValues restores exactly these values.
        _initialLookAt = LookAt;
        _initialDistance = Distance;
        _initialRotation = Rotation;
        _initialTilt = Tilt;

        // Seeding the current values stops the first frames easing in from zero distance and
        // angle.
        _currDistance = Distance;
        _currRotation = Rotation;
        _currTilt = Tilt;

        // Must run before the first LateUpdate, which reads _target unconditionally.
        CreateTarget();

        // This overrides whatever FollowBehind was set to in the Inspector.
        FollowBehind = true;

        // _followObject must be assigned, since the GameObject overload reads its transform.
        Follow(_followObject);
    }

    protected void Update() {
        // The renderer is only touched when the flag changes. _lastDebugCamera starts false, which
        // matches the hidden renderer from CreateTarget.
        if (_lastDebugCamera != ShowDebugCameraTarget && _targetRenderer != null) {
            _targetRenderer.enabled = ShowDebugCameraTarget;
            _lastDebugCamera = ShowDebugCameraTarget;
        }
    }

    protected void LateUpdate() {

        // 1. Figure out where we want the LookAt point to be.

        // We should follow a target? Then it will contain the world position of the Transform
        //  The target's world position isn't updated here.
        if (IsFollowing) {
            LookAt = _followTarget.position;
        } else {
            // Apply any position updates from Non-following mode
            _moveVector.y = 0;
            // Input is turned by the current heading so panning is relative to the view. The y
            // component was zeroed above, so vertical input never moves the camera.
            LookAt += (Quaternion.Euler(0, Rotation, 0) * _moveVector);
            // In free mode the height is fixed at -0.5, plus LookAtHeightOffset, whatever was
            // passed to JumpTo.
            LookAt.y = -0.5f;
        }

        // Add any offset looking at position we may have.
        LookAt.y += LookAtHeightOffset;

        // 2. Figure out where we want the Pan/Rotation/Tilt should be
        Tilt = Mathf.Clamp(Tilt, MinTilt, MaxTilt);
        // Clamping here, before the smoothing, means the eased values converge on in-range
        // targets. _currDistance can still leave the range through EnsureTargetIsVisible.
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);

        // This also applies while following, so a followed object outside the bounds leaves the
        // view pinned at the edge.
        LookAt = new Vector3(Mathf.Clamp(LookAt.x, MinBounds.x, MaxBounds.x),
                                    Mathf.Clamp(LookAt.y, MinBounds.y, MaxBounds.y),
                                    Mathf.Clamp(LookAt.z, MinBounds.z, MaxBounds.z)
        );

        // Smoothing makes the camera slowly follow the desired values
        if (Smoothing) {

            // 3. Based on the Rotation/Pan/Distance/Tilt we want to apply that to the camera making sure to Dampen
            //    them as we go.
            _currRotation = Mathf.LerpAngle(_currRotation, Rotation, Time.deltaTime * RotationDampening);
            // The blend factor is deltaTime times dampening. At 60 fps with 5, t is about 0.083,
            // so each frame closes about 8% of the gap. Lerp clamps t to 1, so a frame of 0.2 s or
            // longer snaps straight to the target.
            _currDistance = Mathf.Lerp(_currDistance, Distance, Time.deltaTime * ZoomDampening);
            _currTilt = Mathf.LerpAngle(_currTilt, Tilt, Time.deltaTime * TiltDampening);

            // 4. Same goes for the LookAt, however we need to apply it to the _target as that is what we
            //    use to determine where the camera is.
            _target.transform.position = Vector3.Lerp(_target.transform.position, LookAt, Time.deltaTime * MoveDampening);
        } else {
            // 3. No smoothing? Then just ensure the current rotation/distance/tilt matches the desired
            //    values. Smooth the Distance still.
            _currRotation = Rotation;
            // Zoom is eased even when Smoothing is off.
            _currDistance = Mathf.Lerp(_currDistance, Distance, Time.deltaTime * ZoomDampening);
            _currTilt = Tilt;

            if (_movementSmooth) {
                _target.transform.position = Vector3.Lerp(_target.transform.position, LookAt, Time.deltaTime * MoveDampening);
            } else {
                _target.transform.position = LookAt;
            }
        }

        // Cleared every frame. Input received while following is therefore discarded, not stored.
        _moveVector = Vector3.zero;

        // 4.b Apply Target Following (if they are)
        if (IsFollowing) {

            if (FollowBehind) {
                // This makes the shown heading jump straight to Rotation instead of easing, for as
                // long as a target is followed.
                ForceFollowBehind();
            }

        }

        // Should the target not be visible we will try to lower the camera
        // to keep HIM in view (could fail if the user sets some weird constraints)
        if (IsFollowing && TargetVisbilityViaPhysics) {

            // The argument is a squared distance, so the check runs only once the pivot is within
            // 1 unit horizontally of the followed object.
            if (DistanceToTargetIsLessThan(1f)) {
                EnsureTargetIsVisible();
            }

        }

        // 5. With all calculations done, update the actual camera now
        UpdateCamera();
    }

    /// <summary>
    /// Return the currently used target.
    /// </summary>
    public Transform CameraTarget {
        // Valid only after Start has run CreateTarget.
        get { return _target.transform; }
    }

    /// <summary>
    /// Returns true if this camera is currently following something.
    /// </summary>
    public bool IsFollowing {
        // Unity's overloaded == makes a destroyed target equal null here. Following then stops
        // without OnEndFollow being raised.
        get { return FollowTarget != null; }
    }

    /// <summary>
    /// If set then this target is followed using the follow values. If null no target is followed.
    /// </summary>
    public Transform FollowTarget {

        get { return _followTarget; }
        // Setting this directly skips the OnBeginFollow and OnEndFollow notifications that Follow
        // raises.
        set { _followTarget = value; }
    }

    /// <summary>
    /// Resets the camera to where it was when the game started.
    /// </summary>
    public void ResetToInitialValues(bool includePosition, bool snap = false) {

        if (includePosition) {
            LookAt = _initialLookAt;
        }

        Distance = _initialDistance;
        Rotation = _initialRotation;
        Tilt = _initialTilt;

        // Without snap, only the desired values change and the camera eases back over the next
        // frames.
        if (snap) {

            _currDistance = Distance;
            _currRotation = Rotation;
            _currTilt = Tilt;
            _target.transform.position = LookAt;
        }
    }

    /// <summary>
    /// Instead of easing into a position/target this method instantly sends the camera there.
    /// </summary>
    public void JumpTo(Vector3 toPosition, bool snap = false) {

        // Remove any follow object
        EndFollow();

        LookAt = toPosition;

        // Without snap, the pivot still eases toward the new point when move smoothing is active.
        if (snap) {
            _target.transform.position = toPosition;
        }
    }

    /// <summary>
    /// Instead of easing into a position/target this method instantly sends the camera there.
    /// </summary>
    public void JumpTo(Transform toTransform, bool snap = false) {
        JumpTo(toTransform.position, snap);
    }

    /// <summary>
    /// Instead of easing into a position/target this method instantly sends the camera there.
    /// </summary>
    public void JumpTo(GameObject toGameObject, bool snap = false) {
        JumpTo(toGameObject.transform.position, snap);
    }

    /// <summary>
    /// Changes the position of the camera to the offsets of a target, this will cause the camera
    /// to follow the target while keeping it's orbit/zoom values.
    /// </summary>
    public void Follow(Transform followTarget, bool snap = false) {

        // End any pre-existing following instances
        if (_followTarget != null && OnEndFollow != null) {
            // Raised even when the same target is passed again, so callers see an end followed by
            // a begin.
            OnEndFollow(_followTarget);
        }

        _followTarget = followTarget;


        if (_followTarget != null) {
            if (snap) {
                LookAt = _followTarget.position;
            }

            // New following, notify if hooked
            if (OnBeginFollow != null) {
                OnBeginFollow(_followTarget);
            }
        }
    }

    /// <summary>
    /// Changes the position of the camera to the offsets of a target, this will cause the camera
    /// to follow the target while keeping it's orbit/zoom values.
    /// </summary>
    public void Follow(GameObject followTarget, bool snap = false) {
        Follow(followTarget.transform, snap);
    }

    /// <summary>
    /// Stops the RtsCamera following the target it is currently following.
    /// </summary>
    public void EndFollow() {
        // The cast picks the Transform overload; a bare null would be ambiguous between the two
        // Follow overloads.
        Follow((Transform)null);
    }

    /// <summary>
    /// This is used by the RtsCameraMouse/RtsCameraKeys controls to set the state of the camera.
    /// </summary>
    public void AddToPosition(float dx, float dy, float dz) {
        //Makes it move around the map.
        _moveVector += new Vector3(dx, dy, dz);
    }


    /// <summary>
    /// The height at x/z position of terrain. When using 1.5.3 you could use Terrain.GetHeight
    /// but changes in 1.5.5 make this unusable since Terrain transforms are no longer reliable.
    /// </summary>
    float GetHeightAt(float x, float z) {

        // This method attempts to get the terrain height at a given X/Z

        if (_trailerIgnoreGetHeight) {
            return 0;
        }

        // Samples five points: the centre and ±0.7 on x and z. Each point uses both a downward ray
        // and the terrain heightmap. The highest value found becomes the floor, and MinBounds.y is
        // the result when nothing is found.
        if (TerrainHeightViaPhysics) {

            float maxY = MaxBounds.y;
            // One unit longer than the bounds' height so the ray reaches just past MinBounds.y.
            // With ±100 bounds that gives 201.
            float length = (MaxBounds.y - MinBounds.y) + 1;
            float minY = MinBounds.y;
            RaycastHit hit, hitMaxY;
            // The side samples keep the camera above edges up to 0.7 units away, so it does not
            // clip into a wall it is beside.
            float extend = 0.7f;

            // Raycast returns only the first hit. A hit rejected below does not let the ray
            // continue, so whatever lies under it is not seen by this ray and only the heightmap
            // counts at that point.
            if (Physics.Raycast(new Vector3(x, maxY, z), new Vector3(0, -1, 0), out hit, length, TerrainPhysicsLayerMask)) {

                bool _yes = true;

                // Components are read from the root so that colliders on child objects count for
                // their whole building.
                if (hit.transform.root.GetComponent<FactoryBuilding>() != null) {
                    FactoryBuilding _factoryBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                    if (_factoryBuilding._renderingInterior) {
                        _yes = false;
                    }
                }

                if (hit.transform.root.GetComponent<ClawTrack>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<WaterPipe>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<CameraIgnore>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null) {
                    if (hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "PowerPole" || hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart") {
                        _yes = false;
                    }
                }

                // Only ever raises the floor. A rejected or lower hit leaves the previous maximum
                // in place.
                if (hit.point.y > minY && _yes) {
                    minY = hit.point.y;
                    hitMaxY = hit;
                }
            }

            // The heightmap is read whether or not the ray hit, so terrain outside the layer mask
            // still lifts the camera.
            float genHeight = GetTerrainHeightAtWorldPos(new Vector3(x, maxY, z));

            if (genHeight > minY) {
                minY = genHeight;
            }

            if (Physics.Raycast(new Vector3(x + extend, maxY, z), new Vector3(0, -1, 0), out hit, length, TerrainPhysicsLayerMask)) {

                bool _yes = true;

                if (hit.transform.root.GetComponent<FactoryBuilding>() != null) {
                    FactoryBuilding _factoryBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                    if (_factoryBuilding._renderingInterior) {
                        _yes = false;
                    }
                }

                if (hit.transform.root.GetComponent<ClawTrack>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<WaterPipe>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<CameraIgnore>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null) {
                    if (hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "PowerPole" || hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart") {
                        _yes = false;
                    }
                }

                if (hit.point.y > minY && _yes) {
                    minY = hit.point.y;
                    hitMaxY = hit;
                }
            }

            genHeight = GetTerrainHeightAtWorldPos(new Vector3(x + extend, maxY, z));
            
            if (genHeight > minY) {
                minY = genHeight;
            }

            if (Physics.Raycast(new Vector3(x - extend, maxY, z), new Vector3(0, -1, 0), out hit, length, TerrainPhysicsLayerMask)) {

                bool _yes = true;

                if (hit.transform.root.GetComponent<FactoryBuilding>() != null) {
                    FactoryBuilding _factoryBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                    if (_factoryBuilding._renderingInterior) {
                        _yes = false;
                    }
                }

                if (hit.transform.root.GetComponent<ClawTrack>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<WaterPipe>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<CameraIgnore>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null) {
                    if (hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "PowerPole" || hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart") {
                        _yes = false;
                    }
                }

                if (hit.point.y > minY && _yes) {
                    minY = hit.point.y;
                    hitMaxY = hit;
                }
            }

            genHeight = GetTerrainHeightAtWorldPos(new Vector3(x - extend, maxY, z));

            if (genHeight > minY) {
                minY = genHeight;
            }

            if (Physics.Raycast(new Vector3(x, maxY, z + extend), new Vector3(0, -1, 0), out hit, length, TerrainPhysicsLayerMask)) {

                bool _yes = true;

                if (hit.transform.root.GetComponent<FactoryBuilding>() != null) {
                    FactoryBuilding _factoryBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                    if (_factoryBuilding._renderingInterior) {
                        _yes = false;
                    }
                }

                if (hit.transform.root.GetComponent<ClawTrack>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<WaterPipe>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<CameraIgnore>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null) {
                    if (hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "PowerPole" || hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart") {
                        _yes = false;
                    }
                }

                if (hit.point.y > minY && _yes) {
                    minY = hit.point.y;
                    hitMaxY = hit;
                }
            }

            genHeight = GetTerrainHeightAtWorldPos(new Vector3(x, maxY, z + extend));
            if (genHeight > minY) {
                minY = genHeight;
            }

            if (Physics.Raycast(new Vector3(x, maxY, z - extend), new Vector3(0, -1, 0), out hit, length, TerrainPhysicsLayerMask)) {

                bool _yes = true;

                if (hit.transform.root.GetComponent<FactoryBuilding>() != null) {
                    FactoryBuilding _factoryBuilding = hit.transform.root.GetComponent<FactoryBuilding>();
                    if (_factoryBuilding._renderingInterior) {
                        _yes = false;
                    }
                }

                if (hit.transform.root.GetComponent<ClawTrack>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<WaterPipe>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<CameraIgnore>() != null) {
                    _yes = false;
                } else if (hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null) {
                    if (hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "PowerPole" || hit.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectType == "MineCart") {
                        _yes = false;
                    }
                }

                if (hit.point.y > minY && _yes) {
                    minY = hit.point.y;
                    hitMaxY = hit;
                }
            }

            genHeight = GetTerrainHeightAtWorldPos(new Vector3(x, maxY, z - extend));
            if (genHeight > minY) {
                minY = genHeight;
            }

            return minY;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Requires an active terrain in the scene. x and z become 0 to 1 fractions of the terrain
    /// size. For example, terrain at x 0 with size 1000 maps world x 250 to 0.25. The y component
    /// is ignored.
    /// </summary>
    float GetTerrainHeightAtWorldPos(Vector3 worldPos) {
        //Get position on terrain grid space
        Vector3 terrainPos = worldPos - Terrain.activeTerrain.GetPosition();
        //Normalize within the range of 0 - 1
        terrainPos = new Vector3(terrainPos.x / Terrain.activeTerrain.terrainData.size.x
            , terrainPos.y, terrainPos.z / Terrain.activeTerrain.terrainData.size.z);

        // The result sits 5 below the sampled height. A surface at 20 gives 15, and after
        // UpdateCamera adds 1 the floor from that sample is 16.
        return Terrain.activeTerrain.terrainData.GetInterpolatedHeight(terrainPos.x, terrainPos.z) - 5;
    }

    /// <summary>
    /// With all calculations done, this is the final step. Where we update the actual RealWorld
    /// values for the camera/target.
    /// </summary>
    void UpdateCamera() {
        // We need to create a rotationvalue from our tilt and rotation (our heading)
        // This is handy because with this Quaternion we could translate a vector or point using this Quaternion
        Quaternion rotation = Quaternion.Euler(_currTilt, _currRotation, 0);

        // Create a really simple position, all we have to do is add distance
        Vector3 position = new Vector3(0, 0, -_currDistance);

        // This line could have been further simplified, but I extracted the variables out.
        // What it does is two things, first it translates our position using the quaternion rotation so
        // our position would match the proper direction. Then we extract the position of our camera target
        // so we can take the point it is looking at into account.
        Vector3 newPosition = rotation * position + _target.transform.position;

        // Check if we are using a orthographic camera, and adjust accordingly.
        if (GetComponent<Camera>().orthographic) {
            // Orthographic cameras zoom by size, so distance doubles as the size while the orbit
            // position is still computed.
            GetComponent<Camera>().orthographicSize = _currDistance;
        }

        // Keeps the camera at least 1 unit above the highest sample. It only raises the camera and
        // never changes its rotation, so a lifted camera no longer centres the pivot.
        float terrainHeight = GetHeightAt(newPosition.x, newPosition.z) + 1;

        if (terrainHeight > newPosition.y) {
            newPosition.y = terrainHeight;
        }

        // Apply rotations and position to the actual camera.
        transform.rotation = rotation;
        transform.position = newPosition;
    }

    /// <summary>
    /// Creates the CameraTarget and assignes it
    /// </summary>
    void CreateTarget() {
        // The sphere is the smoothed pivot that UpdateCamera orbits around.
        _target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        _target.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        _target.GetComponent<Renderer>().material.color = Color.green;

        var _collider = _target.GetComponent<Collider>();

        if (_collider != null) {
            // A live collider here would be hit by the terrain rays and the visibility SphereCast.
            _collider.enabled = false;
        }

        _targetRenderer = _target.GetComponent<MeshRenderer>();

        _targetRenderer.enabled = false;

        _target.name = "CameraTarget";
        _target.transform.position = LookAt;
    }

    /// <summary>
    /// Performance method for checking distance between CameraTarget and the thing we are folloing.
    /// </summary>
    bool DistanceToTargetIsLessThan(float sqrDistance) {

        // With nothing followed, this reports "close", so callers treat that case as passing.
        if (!IsFollowing) {
            return true;
        }

        Vector3 source = _target.transform.position;
        Vector3 target = _followTarget.position;

        // Make the test 2 dimentional.
        source.y = target.y = 0;

        Vector3 diff = source - target;

        float magnitude = diff.sqrMagnitude;

        return magnitude < sqrDistance;
    }

    /// <summary>
    /// Where we should move the camera closer to the target, this will make sure that objects
    /// are not blocking the users view of the followed target.
    /// </summary>
    void EnsureTargetIsVisible() {

        float newDist;                                                                              // Store the new Distance

        // Uses the camera position from the previous frame's UpdateCamera, because this runs
        // before this frame's update.
        _vectorStore = transform.position - _target.transform.position;   // Get the vector from the mainTarget to the Camera
        _vectorStore.Normalize();                                                                   // normalise it

        newDist = Distance;                                                   // By default, we want the current distance from MainTarget to the Camera

        // This performs a SphereCast. First the position, then the radius, then the direction, then the hitInfo,
        // then the max distance the ray should hit for. Then what we should ignore.
        RaycastHit hitInfo;

        // The cast reaches as far as the desired Distance, not the current eased one.
        if (Physics.SphereCast(_target.transform.position, CameraRadius, _vectorStore, out hitInfo, newDist, ~TargetVisibilityIgnoreLayerMask)) {

            if (hitInfo.transform != _target.transform) {
                // Stops 0.1 short of the hit. Distance is left alone, so zoom eases back out once
                // the view is clear.
                _currDistance = hitInfo.distance - 0.1f;
            }
        }
    }

    /// <summary>
    /// Outside influence may try to change the rotation, this method will force the rotation back to behind
    /// </summary>
    void ForceFollowBehind() {
        _currRotation = Rotation;
    }

    void FpsLowerFunction() {

        // Enables above roughly 900 fps (0.0011 s) and disables below 160 fps (0.00625 s). The gap
        // stops it toggling every frame near one threshold. _expensiveRenderObject must be
        // assigned.
        if (Time.deltaTime < 0.0011f) {

            _expensiveRenderObject.gameObject.SetActive(true);
            _expensiveRenderObject.transform.position = LookAt - (Vector3.up * 10);

        } else if (_expensiveRenderObject.gameObject.activeSelf && Time.deltaTime > 0.00625f) {
            _expensiveRenderObject.gameObject.SetActive(false);
        }
    }
}
