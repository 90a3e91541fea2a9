/*
 * Helpers the scene loader uses to rebuild a saved layout: copying the placeable prefabs out of
 * the camera's DragSelecter into this class's fields, rebuilding factory walls, switching on
 * shading planes, collecting track transforms from a hierarchy, and caching each train's
 * GetFrontTrain result. GatherPrefabs reads everything through DragSelecter, so loaded objects are
 * re-instantiated from the same prefabs the build tools use. TransformReferencesTrack fills a
 * dictionary and a list that the caller supplies. SetFrontForTrackObjects works from the class's
 * train and claw-train dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

#pragma warning disable 0429

public partial class SceneLoader : MonoBehaviour
{
    void LoadFactory(string factoryString)
    {
        // Both drag points stay at the zero vector, so PlaceStretchGhostWalls is given a
        // zero-length drag at the origin.
        Vector3 dragStartPosition = new Vector3();
        Vector3 preRoundedDragEndPosition = new Vector3();

        int desiredBuildingHeight = Camera.main.transform.GetComponent<DragSelecter>()._desiredBuildingHeight;

        // The walls are instantiated first, and the ghost-wall pass then runs with the height read
        // just above.
        Camera.main.transform.GetComponent<DragSelecter>().InstantiateAllNecessaryWallsForLoadFactory();
        Camera.main.transform.GetComponent<DragSelecter>().PlaceStretchGhostWalls(dragStartPosition, preRoundedDragEndPosition, desiredBuildingHeight);

    }
    /// <summary>
    /// With no main camera, or no DragSelecter on it, nothing is assigned and every field keeps
    /// whatever it held before.
    /// </summary>
    void GatherPrefabs()
    {
        if (Camera.main != null)
        {
            DragSelecter dragS = Camera.main.transform.GetComponent<DragSelecter>();

            //In this function we store prefab references that this component will use to load these onto the track as the player removes them. This allows us to know which object is which prefab, so we can re-instantiate it without the player having clientside access to the prefab themselves.
            if (dragS != null)
            {
                // Each prefab comes from one of three sources: a direct prefab field on
                // DragSelecter, the _prefabReference of a build ghost (directly or through its
                // GhostTrackInfo), or a component field on a prefab gathered earlier in this
                // method.
                _mineTrackLevelChangePrefab = dragS._trackUpLevelPrefab;
                _mineTrackSMoveRPrefab = dragS._trackSMoveRPrefabGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _mineTrackSMoveLPrefab = dragS._trackSMoveLPrefab;
                _mineTrackTurnPrefab = dragS._trackTurnPrefab;
                _mineTrackTurnTightPrefab = dragS._trackTurnTinyPrefabGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _mineTrackSinglePrefab = dragS._singleTrackStraightPrefab;
                _mineTrackTriplePrefab = dragS._trackStraightPrefab;

                _trainTrackSMoveRPrefab = dragS._trainTrackSRGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _trainTrackSMoveLPrefab = dragS._trainTrackSLGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _trainTrackSinglePrefab = dragS._trainTrackStraightPrefab;
                _trainTrackTurnPrefab = dragS._trainTrackTurnPrefab;

                // The tunnel entrance must be assigned before the next two lines, which read the
                // engine and caboose prefabs from its BigTrainTunnelEntrance.
                _trainTrackTunnelEntrancePrefab = dragS._trainTunnelEntranceGhost._prefabReference;
                _trainTrackTunnelExitPrefab = dragS._trainTunnelExitGhost._prefabReference;

                 _trainEnginePrefab = _trainTrackTunnelEntrancePrefab.GetComponent<BigTrainTunnelEntrance>()._enginePrefab;
                 _trainCaboosePrefab = _trainTrackTunnelEntrancePrefab.GetComponent<BigTrainTunnelEntrance>()._caboosePrefab;

                // Must come before the box prefab, which is taken from this prefab's BoxCreator
                // component.
                _boxCreatorPrefab = dragS._boxMakerGhost._prefabReference;

                 _boxPrefab = _boxCreatorPrefab.GetComponent<BoxCreator>()._boxPrefab;

                 _loadstationPrefab = dragS._loadStationPrefab;
                 _unloadstationPrefab = dragS._unloadStationPrefab;

                 _conveyorStraightPrefab = dragS._conveyorPrefab;
                 _transferClawPrefab = dragS._transfterClawGhost._prefabReference;

                 _truckTrackStraightPrefab = dragS._truckTrackStraightPrefab;
                 // Crossing pieces have no ghosts of their own: each straight ghost's
                 // GhostTrackInfo names the variant for being crossed by a train and the one for
                 // being crossed by a truck.
                 _truckTrackXTrainPrefab = dragS._truckTrackStraightGhost.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference;
                 _truckTrackXTruckPrefab = dragS._truckTrackStraightGhost.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference;

                 _trainTrackXTruckPrefab = dragS._trainTrackStraightGhost.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference;
                 _trainTrackXTrainPrefab = dragS._trainTrackStraightGhost.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference;

                 _truckTrackSMoveRPrefab = dragS._truckSMoveRGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                 _truckTrackSMoveLPrefab = dragS._truckSMoveLGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                 _truckTrackTurnPrefab = dragS._truckTrackTurnPrefab;

                 _truckTrackTunnelEntrancePrefab = dragS._truckTunnelEntranceGhost._prefabReference;
                 _truckTrackTunnelExitPrefab = dragS._truckTunnelExitGhost._prefabReference;

                 _truckPitStopPrefab = dragS._truckPitStopStraightGhost.GetComponent<GhostTrackInfo>()._prefabReference;

                // Depends on _truckTrackTunnelEntrancePrefab, assigned above, carrying a
                // TruckTunnelEntrance.
                _truckPrefab = _truckTrackTunnelEntrancePrefab.GetComponent<TruckTunnelEntrance>()._truckPrefab;

                _rocketPrefab = dragS._rocketGhost._prefabReference;

                _clawTrackSinglePrefab = dragS._clawTrainSinglePrefab;
                _clawTrackTriplePrefab = dragS._clawTrainTriplePrefab;
                _clawTrackUpLevelPrefab = dragS._clawTrainUpLevelPrefab;
                // The claw pit stop is taken from the truck claw ghost, not from a claw-train
                // prefab field.
                _clawTrackPitStopPrefab = dragS._truckTrackClawGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _clawTrackTurnPrefab = dragS._clawTrainTurnPrefab;

                _containerUndergroundYellow = dragS._undergroundYellowGhost._prefabReference;
                _containerUndergroundBlue = dragS._undergroundBlueGhost._prefabReference;
                _containerUndergroundGreen = dragS._undergroundGreenGhost._prefabReference;

                _smallContainer = dragS._container1x1Ghost._prefabReference;
                _bigContainer = dragS._container2x2Ghost._prefabReference;

                _researchDome = dragS._researchBayGhost._prefabReference;
                _greenFarmPrefab = dragS._greenFarmGhost._prefabReference;
                _redFarmPrefab = dragS._redFarmGhost._prefabReference;
                _refinerPrefab = dragS._refinerGhost._prefabReference;
                _combinerPrefab = dragS._combinerGhost._prefabReference;
                _robotPrefab = dragS._droneGhost._prefabReference;
                _transferTubeD2D3L = dragS._transfterTubeD2D3Ghost._prefabReference;
                _transferTubeD2D = dragS._transfterTubeD2DGhost._prefabReference;
                _transferTubeD2T = dragS._transfterTubeD2T._prefabReference;
                _transferTubeT2D = dragS._transfterTubeT2D._prefabReference;

                _powerPolePrefab = dragS._powerPoleGhost._prefabReference;

                _miningRigPrefab = dragS._miningRigGhost._prefabReference;
                _oilRigPrefab = dragS._oilRigGhost._prefabReference;
                _waterReservoirPrefab = dragS._waterReservoirGhost._prefabReference;
                _trainSiloPrefab = dragS._trainSiloGhost._prefabReference;
                _droneBayPrefab = dragS._droneBayGhost._prefabReference;
				_powerStationPrefab = dragS._powerStationGhost._prefabReference;

                _waterPipeSMoveLPrefab = dragS._pipeSMoveLDragGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                // The right S-move pipe is reached through the left S-move ghost's _exchangeGhost
                // and that ghost's own GhostTrackInfo.
                _waterPipeSMoveRPrefab = dragS._pipeSMoveLDragGhost.GetComponent<GhostTrackInfo>()._exchangeGhost.GetComponent<GhostTrackInfo>()._prefabReference;
                _waterPipeSinglePrefab = dragS._pipeStraightSinglePrefab;
                _waterPipeUpLevelPrefab = dragS._pipeUpLevelGhostPrefab.GetComponent<GhostTrackInfo>()._prefabReference;
                _waterPipeTriplePrefab = dragS._pipeStraightPrefab;
                _waterPipeTurnPrefab = dragS._pipeTurnPrefab;
                _waterPipeHalfPrefab = dragS._halfPipeStraightPrefab;

                _conveyorTurnLeftPrefab = dragS._conveyorTurnLeftPrefab;
                _conveyorTurnRightPrefab = dragS._conveyorTurnRightPrefab;
            }
        }
    }
    /// <summary>
    /// Turns on at most one shading plane for an object with a TrainMeshReference. It tries the AO
    /// plane first, if it exists and its DirtPlane reports ShouldBeActive, and otherwise tries the
    /// dirt plane under the same test. Objects without a TrainMeshReference are left unchanged.
    /// </summary>
    void ActivatePlaneMeshesOfObject(GameObject trainmeshReferenceObject)
    {
        if (trainmeshReferenceObject.transform.GetComponent<TrainMeshReference>() != null)
        {
            TrainMesh nextPlane = null;

            bool activatedAOPlane = false;

            nextPlane = trainmeshReferenceObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();

            activatedAOPlane = false;
            if (nextPlane != null && nextPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
            {
                activatedAOPlane = true;

                // The flag is set before SetActive so it is already true when activation wakes the
                // plane.
                nextPlane._registersMeshOnAwake = true;
                nextPlane.gameObject.SetActive(true);
            }

            // Example: if the AO plane exists but ShouldBeActive is false, the dirt plane is tried
            // next; if the AO plane was activated, the dirt plane is left as it was.
            if (!activatedAOPlane)
            {
                nextPlane = trainmeshReferenceObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();

                if (nextPlane != null && nextPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
                {
                    nextPlane._registersMeshOnAwake = true;
                    nextPlane.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first, children before their parent, and records each transform
    /// carrying a Track or ClawTrack. checkDict, keyed by instance ID, stops a transform from being
    /// added twice, and keyList holds the same transforms in discovery order. Example: a track
    /// parent P with a track child C gives keyList [C, P], and a second call on P adds nothing.
    /// </summary>
    void TransformReferencesTrack(Transform passTransform, Dictionary<int, Transform> checkDict, List<Transform> keyList)
    {
        foreach (Transform childTransform in passTransform)
        {
            TransformReferencesTrack(childTransform, checkDict, keyList);
        }

        if (passTransform.transform.GetComponent<Track>() != null || passTransform.transform.GetComponent<ClawTrack>() != null)
        {
                if (!checkDict.ContainsKey(passTransform.GetInstanceID()))
                {
                    checkDict.Add(passTransform.GetInstanceID(), passTransform);
                    keyList.Add(passTransform);
                }
        }
    }

    /// <summary>
    /// Stores each train's and claw train's current GetFrontTrain result in its _frontTrain. The
    /// value is a snapshot, so links made after this call are not reflected until it runs again.
    /// </summary>
    public void SetFrontForTrackObjects()
    {
        foreach (Train train in _idToTransformReferencesSetFrontTrain.Values)
        {
            train._frontTrain = train.GetFrontTrain();
        }
        foreach (ClawTrain claw in _idToTransformReferencesSetFrontClaw.Values)
        {
            claw._frontTrain = claw.GetFrontTrain();
        }
    }

}
