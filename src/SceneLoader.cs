/*
 * Keeps one loader alive across scene changes that sends the game to a requested level through an
 * intermediate loading scene and then rebuilds the level from a save file. BegindLoadScene records
 * the level and save names, Update steps a three-stage state machine over later frames, and once
 * the target scene is active it starts the LoadFromString coroutine. That coroutine waits for the
 * camera and loading screen, suspends the managers on the main camera, decodes the save into
 * '~'-separated lines and hands each to LoadFromStringArray while counting progress in
 * _currentLoadCount and _totalLoadCount, then switches everything back on. PlayerPause and
 * PlayerUnpause toggle the same managers plus conveyor runners and the effects mixer volume. Every
 * path reaches its components through Camera.main, so the main camera must carry SaveGameManager
 * and the manager components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class SceneLoader : MonoBehaviour
{
    public bool _forceEasyMode = false;

    /// <summary>
    /// When true, level names carry a seven-character prefix that LoadFromString strips to pick the
    /// save directory, while the save file name keeps the full level name.
    /// </summary>
    public bool _startLevel = false;
    /// <summary>
    /// Scene to load; if it contains "STARTER", Update drops its first seven characters to get the
    /// scene name, e.g. "STARTERLevel1" loads scene "Level1".
    /// </summary>
    public string _loadLevelName;
    /// <summary>
    /// Save slot suffix; also pushed into SaveGameManager._saveName whenever this loader registers
    /// itself.
    /// </summary>
    public string _loadFileString;
    /// <summary>
    /// Set by AwakeCodeInvoke once its deferred setup has run, and cleared again by
    /// AwakeCodeInvokeStart.
    /// </summary>
    private bool _completedAwakeCode = false;
    /// <summary>
    /// Frame number that Time.frameCount must exceed before the deferred setup runs.
    /// </summary>
    private int _frameCountSet = 0;

    /// <summary>
    /// Reports whether any entry of _rockMeshActivatorList still refers to a live object; Unity's
    /// overloaded null check treats destroyed objects as null, so the answer turns false once every
    /// entry is destroyed or cleared. An empty list returns false at once. LoadFromString polls
    /// this each frame before building the level.
    /// </summary>
    private bool RockMeshActivatorProcessing()
    {
        foreach (GameObject a in _rockMeshActivatorList)
        {
            if (a != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Defers registration and prefab gathering: the target is two frames past the current one, and
    /// because AwakeCodeInvoke requires frameCount to exceed it, the work runs no earlier than
    /// three frames later, e.g. called on frame 100 it stores 102 and runs on frame 103 or after.
    /// </summary>
    private void AwakeCodeInvokeStart()
    {
        _frameCountSet = Time.frameCount + 2;
        _completedAwakeCode = false;
        Invoke("AwakeCodeInvoke", 0.01f);
    }

    /// <summary>
    /// Re-schedules itself every 0.01 s until the frame target has passed, then links the camera's
    /// SaveGameManager to this loader and the current save name, gathers prefabs and marks the
    /// deferred setup done.
    /// </summary>
    private void AwakeCodeInvoke()
    {
        if (Time.frameCount > _frameCountSet)
        {
            SaveGameManager saveReference = Camera.main.transform.GetComponent<SaveGameManager>();
            if (saveReference != null)
            {
                saveReference._loader = this;
                saveReference._saveName = _loadFileString;
            }
            GatherPrefabs();
            _completedAwakeCode = true;
        }
        else
        {
            Invoke("AwakeCodeInvoke", 0.01f);
        }
    }

    private void Awake()
    {
        // More than one object with the SaveLoader tag means a copy already exists, so this one is
        // destroyed. Destroy takes effect at the end of the frame, so the rest of Awake still runs
        // for it.
        GameObject[] saveLoaders = GameObject.FindGameObjectsWithTag("SaveLoader");
        if (saveLoaders.Length > 1)
        {
            Destroy(this.gameObject);
        }
        // Keeps the loader alive across SceneManager.LoadScene calls so the staged load in Update
        // and the LoadFromString coroutine survive the scene switches they cause.
        DontDestroyOnLoad(this.gameObject);

        // Runs once per instance, on its first Awake, to call JustStartedGameMiniSaveInfoUpdate on
        // the camera's SaveGameManager.
        if (_justStartedGame == true)
        {
            _justStartedGame = false;
            if (Camera.main != null)
            {
                if (Camera.main.transform.GetComponent<SaveGameManager>() != null)
                {
                    Camera.main.transform.GetComponent<SaveGameManager>().JustStartedGameMiniSaveInfoUpdate();
                }
            }
        }

        // Registers this loader and the current save name with the camera's SaveGameManager;
        // Camera.main must exist at this point.
        SaveGameManager saveReference = Camera.main.transform.GetComponent<SaveGameManager>();
        if (saveReference != null)
        {
            saveReference._loader = this;
            saveReference._saveName = _loadFileString;
        }
        GatherPrefabs();
    }

    void Update()
    {
        // Whenever the camera's SaveGameManager has no loader, this links it on the next Update so
        // it points at this persistent instance and its save name.
        SaveGameManager saveReference = Camera.main.transform.GetComponent<SaveGameManager>();
        if (saveReference != null && saveReference._loader == null)
        {
            saveReference._loader = this;
            saveReference._saveName = _loadFileString;
        }

        // Load state machine, advanced at most one stage per frame: stage 0 switches to the
        // intermediate scene, stage 1 waits for it and loads the target, stage 2 waits for the
        // target and starts LoadFromString.
        if (_loadSceneRequested)
        {
            switch (_loadStage)
            {
                case 0:
                    _loadStage++;
                    // LoadScene switches scenes only at a later frame, so stage 1 checks the
                    // active scene name instead of assuming the switch has happened.
                    SceneManager.LoadScene("IntermediateLoadScene");
                    break;
                case 1:
                    if (SceneManager.GetActiveScene().name == "IntermediateLoadScene")
                    {
                        _loadStage++;
                        // Seven is the length of "STARTER", so the scene loaded is the name after
                        // that prefix.
                        if (_loadLevelName.Contains("STARTER"))
                        {
                            SceneManager.LoadScene(_loadLevelName.Substring(7));
                        }
                        else
                        {
                            SceneManager.LoadScene(_loadLevelName);
                        }
                    }
                    break;
                case 2:
                    // Stripped name used to recognise the target scene when the request carries
                    // the prefix; it stays empty otherwise, so only the full name can match.
                    string tempLevelName = string.Empty;
                    if (_loadLevelName.Contains("STARTER"))
                    {
                        tempLevelName = _loadLevelName.Remove(0, 7);
                    }
                    // Landing on a menu scene ends the request without reading a save.
                    if (SceneManager.GetActiveScene().name == "MainMenu" || SceneManager.GetActiveScene().name == "MainMenuLevelSelect")
                    {
                        _loadStage = 0;
                        _loadSceneRequested = false;
                    }
                    else if (SceneManager.GetActiveScene().name == _loadLevelName || SceneManager.GetActiveScene().name == tempLevelName)
                    {
                        //Global initial state setup:
                        AudioListener.volume = 0f;

                        // Reset before starting the coroutine so a later BegindLoadScene call
                        // starts again from stage 0; the full name, prefix included, is passed on
                        // because LoadFromString builds the save path from it.
                        _loadStage = 0;
                        _loadSceneRequested = false;
                        StartCoroutine(LoadFromString(_loadLevelName, _loadFileString));
                    }
                    break;
            }
        }
    }

    int _loadStage = 0;
    bool _loadSceneRequested = false;

    /// <summary>
    /// Queues a load rather than performing it; Update begins stage 0 on its next run. Calling
    /// again mid-load restarts the sequence with the new names.
    /// </summary>
    public void BegindLoadScene(string levelName, string fileName = "")
    {
        _loadLevelName = levelName;
        _loadFileString = fileName;
        _loadSceneRequested = true;
        _loadStage = 0;
    }

    /// <summary>
    /// Set to "started" when LoadFromString begins its work and "completed" once it finishes.
    /// </summary>
    string _loadTestString = "";
    /// <summary>
    /// Progress counters: the total is the number of save lines plus one for the wrap-up step, and
    /// the current count reaches it only after that final step.
    /// </summary>
    public int _totalLoadCount = 0;
    public int _currentLoadCount = 0;
    /// <summary>
    /// Handshake with LoadFromStringArray: cleared before a Factory line so the read loop waits
    /// until it reads true again, and set true in advance for every other line so the loop does not
    /// wait.
    /// </summary>
    bool _loadedFromStringArray = false;

    /// <summary>
    /// Prefab references Unity serializes as public fields, so they can be assigned in the
    /// Inspector.
    /// </summary>
    public GameObject _mineTrackLevelChangePrefab;
    public GameObject _mineTrackSMoveRPrefab;
    public GameObject _mineTrackSMoveLPrefab;
    public GameObject _mineTrackTurnPrefab;
    public GameObject _mineTrackTurnTightPrefab;
    public GameObject _mineTrackTriplePrefab;
    public GameObject _mineTrackSinglePrefab;

    public GameObject _mineCartPrefab;

    public GameObject _trainTrackSMoveLPrefab;
    public GameObject _trainTrackSMoveRPrefab;
    public GameObject _trainTrackSinglePrefab;
    public GameObject _trainTrackTurnPrefab;
    public GameObject _trainTrackTunnelEntrancePrefab;
    public GameObject _trainTrackTunnelExitPrefab;


    public GameObject _trainEnginePrefab;
    public GameObject _trainCaboosePrefab;

    public GameObject _boxCreatorPrefab;
    public GameObject _boxPrefab;

    public GameObject _loadstationPrefab;
    public GameObject _unloadstationPrefab;

    public GameObject _conveyorTurnLeftPrefab;
    public GameObject _conveyorTurnRightPrefab;
    public GameObject _conveyorStraightPrefab;
    public GameObject _transferClawPrefab;
    public GameObject _truckTrackStraightPrefab;

    public GameObject _trainTrackXTrainPrefab;
    public GameObject _trainTrackXTruckPrefab;
    public GameObject _truckTrackXTruckPrefab;
    public GameObject _truckTrackXTrainPrefab;
    public GameObject _truckTrackSMoveRPrefab;
    public GameObject _truckTrackSMoveLPrefab;
    public GameObject _truckTrackTurnPrefab;
    public GameObject _truckTrackTunnelEntrancePrefab;
    public GameObject _truckTrackTunnelExitPrefab;
    public GameObject _truckPitStopPrefab;
    public GameObject _truckPrefab;

    public GameObject _rocketPrefab;

    public GameObject _clawTrackTriplePrefab;
    public GameObject _clawTrackUpLevelPrefab;
    public GameObject _clawTrackSinglePrefab;
    public GameObject _clawTrackTurnPrefab;
    public GameObject _clawTrackPitStopPrefab;

    public GameObject _smallContainer;
    public GameObject _bigContainer;

    public GameObject _researchDome;
    public GameObject _greenFarmPrefab;
    public GameObject _redFarmPrefab;
    public GameObject _refinerPrefab;
    public GameObject _combinerPrefab;
    public GameObject _powerStationPrefab;

    public GameObject _robotPrefab;

    public GameObject _transferTubeD2D3L;
    public GameObject _transferTubeD2D;
    public GameObject _transferTubeD2T;
    public GameObject _transferTubeT2D;
    public GameObject _powerPolePrefab;

    public GameObject _miningRigPrefab;
    public GameObject _oilRigPrefab;
    public GameObject _waterReservoirPrefab;

    public GameObject _trainSiloPrefab;

    public GameObject _droneBayPrefab;

    public GameObject _waterPipeUpLevelPrefab;
    public GameObject _waterPipeSinglePrefab;
    public GameObject _waterPipeTriplePrefab;
    public GameObject _waterPipeTurnPrefab;
    public GameObject _waterPipeHalfPrefab;
    public GameObject _waterPipeSMoveRPrefab;
    public GameObject _waterPipeSMoveLPrefab;

    public GameObject _containerUndergroundYellow;
    public GameObject _containerUndergroundBlue;
    public GameObject _containerUndergroundGreen;

    /// <summary>
    /// Per-load lookup tables, emptied at the start of every LoadFromString so entries from an
    /// earlier level do not carry over; the conveyor runners collected here are the ones
    /// EnableManagers switches back on.
    /// </summary>
    private List<ConveyorManagerRunner> _conveyorManagerRunnerList = new List<ConveyorManagerRunner>();
    private Dictionary<string, Transform> _idToTransformReferences = new Dictionary<string, Transform>();
    private Dictionary<string, Train> _idToTransformReferencesSetFrontTrain = new Dictionary<string, Train>();
    private Dictionary<string, ClawTrain> _idToTransformReferencesSetFrontClaw = new Dictionary<string, ClawTrain>();

    /// <summary>
    /// Containers whose ForceItemPlanePosition is called once all lines have been loaded.
    /// </summary>
    private List<BasicContainerStandalone> _containerForcePlaneHeightList = new List<BasicContainerStandalone>();

    /// <summary>
    /// When true, LoadFromString reads and counts the save lines but starts no LoadFromStringArray
    /// coroutine, so no objects are built.
    /// </summary>
    public bool _developerSkipLoading = false;

    /// <summary>
    /// Objects LoadFromString waits on; loading begins only when none of them is still alive.
    /// </summary>
    public List<GameObject> _rockMeshActivatorList = new List<GameObject>();

    /// <summary>
    /// True until this instance's first Awake.
    /// </summary>
    bool _justStartedGame = true;

    /// <summary>
    /// Rebuilds a level from its save file over many frames and does nothing for the two menu
    /// scenes. Steps run in order: wait for the camera and loading screen, suspend managers, read
    /// and decode the file, replay each line, finish track and container setup, save a new file if
    /// needed, then restore rendering, managers and audio.
    /// </summary>
    public IEnumerator LoadFromString(string levelName, string fileName)
    {
        if (levelName != "MainMenu" && levelName != "MainMenuLevelSelect")
        {
            _loadTestString = "started";
            while (Camera.main == null)
            {
                yield return null;
            }
            // A near-zero far clip plane keeps the camera from drawing the scene while it is
            // assembled; it is set to 40000 at the end.
            Camera.main.farClipPlane = 0.0001f;
            while (Camera.main.transform.GetComponent<SaveGameManager>() == null)
            {
                yield return null;
            }
            while (Camera.main.gameObject.activeSelf == false)
            {
                yield return null;
            }
            // Waits for the loading canvas to finish its setup; the camera needs a
            // CanvasReferenceWorldSprite whose canvas carries CanvasLoader.
            while (Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.transform.GetComponent<CanvasLoader>()._completeSetup == false)
            {
                yield return null;
            }
            AudioListener.volume = 0f;
            // With vSync off, frames are not held to the display refresh while loading yields
            // often; it is set back to 1 afterwards.
            QualitySettings.vSyncCount = 0;

            // The loading screen is taken as the last child of the referenced canvas, so that
            // child must hold LoadingScreenBehavior.
            Transform canvasLoaderReference = Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.GetChild(Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.childCount - 1);
            canvasLoaderReference.GetComponent<LoadingScreenBehavior>()._mySceneLoader = this;

            SaveGameManager saveReference = Camera.main.transform.GetComponent<SaveGameManager>();
            if (saveReference != null)
            {
                saveReference._loader = this;
            }

            // Lets ten frames pass before the level is touched.
            int safetyCount = 10;
            while (safetyCount > 0)
            {
                safetyCount--;
                yield return null;
            }

            while (RockMeshActivatorProcessing() == true)
            {
                yield return null;
            }

            // Managers are disabled before objects are built so none of them runs on a half-built
            // level; EnableManagers undoes this at the end.
            GatherPrefabs();
            //Disable managers
            DisableManagers();

            _conveyorManagerRunnerList.Clear();
            _idToTransformReferences.Clear();
            _idToTransformReferencesSetFrontTrain.Clear();
            _idToTransformReferencesSetFrontClaw.Clear();
            _containerForcePlaneHeightList.Clear();

            _currentLoadCount = 0;


            bool saveToCreateNewFile = false;
            // Save path is Saves/<level>/<level><slot>.sav under Application.dataPath with the
            // slot trimmed, e.g. level "Level1" and slot " two " give Saves/Level1/Level1two.sav.
            string path = Path.Combine(Path.Combine(Path.Combine(Application.dataPath, "Saves"), levelName), levelName + fileName.Trim() + ".sav");

            // For prefixed levels the directory drops the first seven characters while the file
            // name keeps them, e.g. "STARTERLevel1" reads Saves/Level1/STARTERLevel1two.sav.
            if (_startLevel)
            {
                string tempLevelName = levelName.Remove(0, 7);
                path = Path.Combine(Path.Combine(Path.Combine(Application.dataPath, "Saves"), tempLevelName), levelName + fileName.Trim() + ".sav");
            }

            // Without a slot file the base level file is read instead, and the flag makes the
            // loaded state be saved under the slot name afterwards. File.Open with FileMode.Open
            // throws if the base file is missing too.
            if (!File.Exists(path))
            {
                path = Path.Combine(Path.Combine(Path.Combine(Application.dataPath, "Saves"), levelName), levelName + ".sav");

                if (_startLevel)
                {
                    string tempLevelName = levelName.Remove(0, 7);
                    path = Path.Combine(Path.Combine(Path.Combine(Application.dataPath, "Saves"), tempLevelName), levelName + ".sav");
                }

                saveToCreateNewFile = true;
            }
            FileStream file = File.Open(path, FileMode.Open, FileAccess.ReadWrite);
            StreamReader sr = new StreamReader(file);
            string fileContents = sr.ReadToEnd();
            // Closing the reader also closes the FileStream it wraps.
            sr.Close();

            // The file holds base64 text; once decoded to UTF-8, each non-empty newline-separated
            // line is handed on as one record.
            byte[] bytes = SaveGameManager.FromBase64Records(fileContents);
            fileContents = System.Text.Encoding.UTF8.GetString(bytes);
            string[] lines = fileContents.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            // One extra unit stands for the wrap-up after the loop, so _currentLoadCount equals
            // this total only when everything is finished.
            _totalLoadCount = lines.Length + 1;

            // Set after _totalLoadCount is assigned, so the total is already in place when the
            // loading screen is told to begin.
            canvasLoaderReference.GetComponent<LoadingScreenBehavior>()._beginLoad = true;

            int currentCount = 0;
            // Ordinary lines are processed in batches: currentCount climbs from 0 and a frame is
            // yielded when it passes 10, so eleven lines share a frame.
            int loadedObjectsPerFrame = 10;
            //For each line:
            //Detect if should use coroutine
            foreach (var line in lines)
            {
                // Fields are separated by '~', empty fields are dropped and each is trimmed; the
                // first field names the kind of line.
                string[] lineSubcontent = line.Split(new char[] { '~' }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < lineSubcontent.Length; i++)
                {
                    lineSubcontent[i] = lineSubcontent[i].Trim();
                }

                // A WAIT line pauses five frames and is then handed on like any other line.
                if (lineSubcontent[0] == "WAIT")
                {
                    int count = 0;
                    while (count < 5)
                    {
                        count++;
                        yield return null;
                    }
                }

                // Setting currentCount to the batch size makes the increment below exceed it, so a
                // frame is yielded right after every Factory line, e.g. 10 becomes 11, which is
                // greater than 10.
                if (lineSubcontent[0] == "Factory")
                {
                    _loadedFromStringArray = false;
                    currentCount = loadedObjectsPerFrame;
                }
                else
                {
                    _loadedFromStringArray = true;
                }
                if (!_developerSkipLoading)
                {
                    StartCoroutine(LoadFromStringArray(lineSubcontent));
                }

                // Blocks on the handshake flag; for non-Factory lines it is already true, so only
                // Factory lines wait here.
                while (_loadedFromStringArray == false)
                {
                    yield return null;
                }
                currentCount++;
                if (currentCount > loadedObjectsPerFrame)
                {
                    currentCount = 0;
                    yield return null;
                }
                // The line counts toward progress only after any waiting for it is over.
                _currentLoadCount++;
            }
            //Wrap up any distinct final calculations needed:

            yield return null;

            // Track fronts and container item planes are set only after every line has been handed
            // on and one more frame has passed.
            SetFrontForTrackObjects();

            foreach (var item in _containerForcePlaneHeightList)
            {
                item.ForceItemPlanePosition();
            }

            //Wrap up, let everything settle, etc
            _currentLoadCount++;

            yield return null;
            yield return null;
            yield return null;
            // Writes the state loaded from the base file out under the requested slot, so the next
            // load of that slot finds its own file.
            if (saveToCreateNewFile)
            {
                Camera.main.transform.GetComponent<SaveGameManager>()._levelName = levelName;
                Camera.main.transform.GetComponent<SaveGameManager>()._saveName = fileName;
                Camera.main.transform.GetComponent<SaveGameManager>().SaveScene();
            }

            yield return null;
            // Undoes the loading-time settings: vSync, the camera clip distance and the suspended
            // managers.
            QualitySettings.vSyncCount = 1;
            Camera.main.farClipPlane = 40000f;
            EnableManagers();
            // A realtime wait, so the loading screen stays for three seconds even when the time
            // scale is zero.
            yield return new WaitForSecondsRealtime(3);
            canvasLoaderReference.gameObject.SetActive(false);
            // Audio comes back only after the loading screen is hidden; the slider then reapplies
            // its own volume setting.
            AudioListener.volume = 1;

            AudioOptionsReference audioRef = Camera.main.transform.GetComponent<AudioOptionsReference>();
            if (audioRef != null)
            {
                audioRef._audioSliderReference.SetVolumeFromOutsideClass();
            }

            file.Close();
            _loadTestString = "completed";
        }
    }

    /// <summary>
    /// Suspends the managers on the main camera for loading; each named component must be there,
    /// since GetComponent returns null otherwise and setting enabled throws. ResourceManager covers
    /// every such component on the camera, FarmManager only direct children of it. Conveyor runners
    /// are left as they are.
    /// </summary>
    private void DisableManagers()
    {
        //Disable managers
        Camera.main.transform.GetComponent<GoalManager>().enabled = false;
        Camera.main.transform.GetComponent<ResearchDomeManager>().enabled = false;
        Camera.main.transform.GetComponent<PowerConsumerManager>().enabled = false;
        Camera.main.transform.GetComponent<RobotManager>().enabled = false;
        Camera.main.transform.GetComponent<BoxCreatorManager>().enabled = false;
        Camera.main.transform.GetComponent<CombinerManager>().enabled = false;
        Camera.main.transform.GetComponent<RocketManager>().enabled = false;

        Camera.main.transform.GetComponent<ConveyorLoadStationRunner>().enabled = false;

        Camera.main.transform.GetComponent<TrainManager>().enabled = false;
        Camera.main.transform.GetComponent<ClawTrainManager>().enabled = false;
        Camera.main.transform.GetComponent<TrainTunnelEntranceManager>().enabled = false;
        Camera.main.transform.GetComponent<TruckTunnelEntranceManager>().enabled = false;

        ResourceManager[] resourceManagers = Camera.main.transform.GetComponents<ResourceManager>();
        foreach (var item in resourceManagers)
        {
            item.enabled = false;
        }

        foreach (Transform item in Camera.main.transform)
        {
            FarmManager fm = item.GetComponent<FarmManager>();
            if (fm != null)
            {
                fm.enabled = false;
            }
        }
    }

    /// <summary>
    /// Mirrors DisableManagers and also re-enables the conveyor runners collected during this load
    /// in _conveyorManagerRunnerList.
    /// </summary>
    private void EnableManagers()
    {
        foreach (ConveyorManagerRunner cmr in _conveyorManagerRunnerList)
        {
            cmr.enabled = true;
        }
        Camera.main.transform.GetComponent<GoalManager>().enabled = true;
        Camera.main.transform.GetComponent<ResearchDomeManager>().enabled = true;
        Camera.main.transform.GetComponent<PowerConsumerManager>().enabled = true;
        Camera.main.transform.GetComponent<RobotManager>().enabled = true;
        Camera.main.transform.GetComponent<BoxCreatorManager>().enabled = true;
        Camera.main.transform.GetComponent<CombinerManager>().enabled = true;
        Camera.main.transform.GetComponent<RocketManager>().enabled = true;

        Camera.main.transform.GetComponent<ConveyorLoadStationRunner>().enabled = true;

        Camera.main.transform.GetComponent<TrainManager>().enabled = true;
        Camera.main.transform.GetComponent<ClawTrainManager>().enabled = true;
        Camera.main.transform.GetComponent<TrainTunnelEntranceManager>().enabled = true;
        Camera.main.transform.GetComponent<TruckTunnelEntranceManager>().enabled = true;

        ResourceManager[] resourceManagers = Camera.main.transform.GetComponents<ResourceManager>();
        foreach (var item in resourceManagers)
        {
            item.enabled = true;
        }

        foreach (Transform item in Camera.main.transform)
        {
            FarmManager fm = item.GetComponent<FarmManager>();
            if (fm != null)
            {
                fm.enabled = true;
            }
        }
    }

    /// <summary>
    /// Freezes the same managers as DisableManagers plus every runner in the camera's
    /// ConveyorManagerRunnerCollection, then drops the mixer's exposed effects_vol parameter to -80
    /// dB to silence effects.
    /// </summary>
    public void PlayerPause()
    {
        //Disable managers
        Camera.main.transform.GetComponent<GoalManager>().enabled = false;
        Camera.main.transform.GetComponent<ResearchDomeManager>().enabled = false;
        Camera.main.transform.GetComponent<PowerConsumerManager>().enabled = false;
        Camera.main.transform.GetComponent<RobotManager>().enabled = false;
        Camera.main.transform.GetComponent<BoxCreatorManager>().enabled = false;
        Camera.main.transform.GetComponent<CombinerManager>().enabled = false;
        Camera.main.transform.GetComponent<RocketManager>().enabled = false;

        Camera.main.transform.GetComponent<ConveyorLoadStationRunner>().enabled = false;

        Camera.main.transform.GetComponent<TrainManager>().enabled = false;
        Camera.main.transform.GetComponent<ClawTrainManager>().enabled = false;
        Camera.main.transform.GetComponent<TrainTunnelEntranceManager>().enabled = false;
        Camera.main.transform.GetComponent<TruckTunnelEntranceManager>().enabled = false;

        ResourceManager[] resourceManagers = Camera.main.transform.GetComponents<ResourceManager>();
        foreach (var item in resourceManagers)
        {
            item.enabled = false;
        }

        foreach (Transform item in Camera.main.transform)
        {
            FarmManager fm = item.GetComponent<FarmManager>();
            if (fm != null)
            {
                fm.enabled = false;
            }
        }

        // Uses the camera's whole runner collection rather than the per-load list.
        foreach (ConveyorManagerRunner cmr in Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>()._runnerCollection.Values)
        {
            cmr.enabled = false;
        }

        Camera.main.transform.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer.SetFloat("effects_vol", -80f);
    }

    /// <summary>
    /// Reverses PlayerPause, setting effects_vol back to 0 dB, the mixer's unattenuated level.
    /// </summary>
    public void PlayerUnpause()
    {
        Camera.main.transform.GetComponent<GoalManager>().enabled = true;
        Camera.main.transform.GetComponent<ResearchDomeManager>().enabled = true;
        Camera.main.transform.GetComponent<PowerConsumerManager>().enabled = true;
        Camera.main.transform.GetComponent<RobotManager>().enabled = true;
        Camera.main.transform.GetComponent<BoxCreatorManager>().enabled = true;
        Camera.main.transform.GetComponent<CombinerManager>().enabled = true;
        Camera.main.transform.GetComponent<RocketManager>().enabled = true;

        Camera.main.transform.GetComponent<ConveyorLoadStationRunner>().enabled = true;

        Camera.main.transform.GetComponent<TrainManager>().enabled = true;
        Camera.main.transform.GetComponent<ClawTrainManager>().enabled = true;
        Camera.main.transform.GetComponent<TrainTunnelEntranceManager>().enabled = true;
        Camera.main.transform.GetComponent<TruckTunnelEntranceManager>().enabled = true;

        ResourceManager[] resourceManagers = Camera.main.transform.GetComponents<ResourceManager>();
        foreach (var item in resourceManagers)
        {
            item.enabled = true;
        }

        foreach (Transform item in Camera.main.transform)
        {
            FarmManager fm = item.GetComponent<FarmManager>();
            if (fm != null)
            {
                fm.enabled = true;
            }
        }

        foreach (ConveyorManagerRunner cmr in Camera.main.transform.GetComponent<ConveyorManagerRunnerCollection>()._runnerCollection.Values)
        {
            cmr.enabled = true;
        }

        Camera.main.transform.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer.SetFloat("effects_vol", 0f);
    }
}
