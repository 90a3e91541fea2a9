/*
 * Persists the player and spawned world objects through SaveGamePro under keys built from
 * _playerIdentifier. Each registered SaveReport appends a record to one of two priority strings.
 * Save, QuitButton and a repeating five-minute coroutine collect those strings and store them
 * along with the last ID and the player's pose, skill bar, items and currencies. Awake loads
 * first, rebuilding objects from the priority 1 string before the priority 2 string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class SaveLoader : MonoBehaviour
{
    /// <summary>
    /// Highest ID given out by GenerateID. It is saved and loaded, so new IDs continue past the
    /// stored ones.
    /// </summary>
    public int _lastAddedID = 0;
    public string _playerIdentifier;
    public GameObject _player;
    bool _savingOverTime;
    /// <summary>
    /// Prefabs that LoadSpawnedObjects instantiates for each record type.
    /// </summary>
    public GameObject _dirt;
    public GameObject _plant;
    public GameObject _fence;
    public GameObject _gate;
    public GameObject _container;
    public GameObject _fruitRobot;
    /// <summary>
    /// Reporters append to these during a save pass, and each pass clears them first.
    /// </summary>
    public string _existingObjectsStringPriority1 = string.Empty;
    public string _existingObjectsStringPriority2 = string.Empty;
    /// <summary>
    /// Maps identifiers to reporters. Saving walks it in descending key order, and loaded dirt is
    /// added here so plants can resolve it.
    /// </summary>
    public Dictionary<int, SaveReport> _goDict = new Dictionary<int, SaveReport>();

    public void Save()
    {
        // The pose is stored under the identifier plus _position and _rotation, which Load reads
        // back.
        SaveGamePro.SaveGame.Save(_player.transform.position, _playerIdentifier + "_position");
        SaveGamePro.SaveGame.Save(_player.transform.rotation, _playerIdentifier + "_rotation");
        // Cleared first because reporters append with +=, so records would otherwise repeat from
        // the previous save.
        _existingObjectsStringPriority1 = string.Empty;
        _existingObjectsStringPriority2 = string.Empty;
        // Reporters run from the highest key to the lowest, so a higher identifier's record comes
        // earlier in each string.
        foreach (var pair in from entry in _goDict orderby entry.Key descending select entry)
        {
            try
            {
                // An exception from one reporter is swallowed, so the remaining reporters still
                // run and the strings are still written.
                pair.Value.ReportSave();
            }
            catch (Exception)
            {
            }
        }
        // Keys are the identifier followed by +1, +2 and lastAddedID, matching those Load reads.
        SaveGamePro.SaveGame.Save(_existingObjectsStringPriority1, _playerIdentifier + "+1");
        SaveGamePro.SaveGame.Save(_existingObjectsStringPriority2, _playerIdentifier + "+2");
        SaveGamePro.SaveGame.Save(_lastAddedID, _playerIdentifier + "lastAddedID");

        _player.GetComponent<PlayerPerspective>()._mySkillBar.SaveSkillBarSaveGamePro();
        _player.GetComponent<PlayerPerspective>()._invManager.SaveItemsSaveGamePro();
        _player.GetComponent<PlayerPerspective>()._invManager.SaveCurrenciesSaveGamePro();
    }

    public void Load()
    {
        // Each value loads inside its own try block, so if one load throws, only that field keeps
        // its current value and the rest still load.
        try
        {
            _player.transform.position = SaveGamePro.SaveGame.Load<Vector3>(_playerIdentifier + "_position");
            _player.transform.rotation = SaveGamePro.SaveGame.Load<Quaternion>(_playerIdentifier + "_rotation");
        }
        catch (Exception) { }
        try { _existingObjectsStringPriority1 = SaveGamePro.SaveGame.Load<string>(_playerIdentifier + "+1"); }
        catch (Exception) { }
        try { _existingObjectsStringPriority2 = SaveGamePro.SaveGame.Load<string>(_playerIdentifier + "+2"); }
        catch (Exception) { }
        try { _lastAddedID = SaveGamePro.SaveGame.Load<int>(_playerIdentifier + "lastAddedID"); }
        catch (Exception) { }
        // Priority 1 is rebuilt before priority 2, so dirt from the first string is already in
        // _goDict when the second is parsed.
        if (_existingObjectsStringPriority1 != string.Empty)
        {
            LoadSpawnedObjects(_existingObjectsStringPriority1);
        }
        if (_existingObjectsStringPriority2 != string.Empty)
        {
            LoadSpawnedObjects(_existingObjectsStringPriority2);
        }
    }

    public void LoadSpawnedObjects(string objectString)
    {
        // Records are separated by ++ and fields by +, and empty pieces are skipped.
        string[] gosToBeSpawned = SaveGamePro.Extensions.Split(objectString, "++");
        foreach (string goString in gosToBeSpawned)
        {
            if (goString != null & goString != string.Empty)
            {
                string[] details = SaveGamePro.Extensions.Split(goString, "+");
                if (details[0] != null & details[0] != string.Empty)
                {
                    Debug.Log(details[0]);
                    switch (details[0])
                    {
                        // Dirt fields: 1 to 3 are the position, 4 to 7 the rotation quaternion as
                        // x, y, z, w, 8 the identifier and 9 the planted flag.
                        case "Dirt":
                            GameObject dirt =
                                Instantiate(_dirt,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            dirt.GetComponent<DirtSaveReport>()._identifier = int.Parse(details[8]);
                            dirt.GetComponent<Dirt>().planted = bool.Parse(details[9]);
                            // Dirt is registered here so that a Plant record parsed later can link
                            // to it by identifier.
                            _goDict.Add(dirt.GetComponent<DirtSaveReport>()._identifier, dirt.GetComponent<DirtSaveReport>());
                            break;
                        case "Plant":
                            GameObject plantGO = Instantiate(
                                    _plant,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            Plant _plantScript = plantGO.GetComponent<Plant>();
                            // Plant fields: 8 to 10 are the stem scale, 11 the identifier, 12 the
                            // fruit-made flag, 13 the elapsed time, and 14 the dirt identifier or
                            // a non-numeric placeholder.
                            _plantScript._stem.transform.localScale = new Vector3(float.Parse(details[8]), float.Parse(details[9]), float.Parse(details[10]));
                            plantGO.transform.GetComponent<SaveReport>()._identifier = int.Parse(details[11]);
                            _plantScript._fruitMade = bool.Parse(details[12]);
                            // A plant that had fruit shows its fruit object and is passed to the
                            // plant manager's GoalManager through AddBringFrom.
                            if (_plantScript._fruitMade)
                            {
                                _plantScript._fruit.gameObject.SetActive(true);
                                Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().AddBringFrom(_plantScript.transform.gameObject);
                            }
                            _plantScript._timePassed = float.Parse(details[13]);
                            int val;
                            bool retVal = int.TryParse(details[14], out val);
                            // Only a numeric field links dirt, and the lookup throws if that dirt
                            // has not been loaded yet.
                            if (retVal)
                            { _plantScript._myDirt = _goDict[int.Parse(details[14])].GetComponent<Dirt>(); }
                            break;
                        // Fence and Container records carry only a pose and the identifier in
                        // field 8.
                        case "Fence":
                            GameObject fence =
                                Instantiate(_fence,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            fence.GetComponent<SaveReport>()._identifier = int.Parse(details[8]);
                            break;
                        case "Gate":
                            GameObject gate =
                                Instantiate(_gate,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            gate.GetComponent<SaveReport>()._identifier = int.Parse(details[8]);
                            // Field 9 is the opened flag. The gate spawns in its default state and
                            // is switched once if it was open.
                            if (bool.Parse(details[9]))
                            {
                                gate.GetComponent<Gate>().SwitchGateState();
                            }
                            break;
                        case "Container":
                            GameObject container =
                                Instantiate(_container,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            container.GetComponent<SaveReport>()._identifier = int.Parse(details[8]);
                            break;
                        case "FruitRobot":
                            GameObject fruitRobot =
                                Instantiate(_fruitRobot,
                                    new Vector3(float.Parse(details[1]), float.Parse(details[2]), float.Parse(details[3])),
                                    new Quaternion(float.Parse(details[4]), float.Parse(details[5]), float.Parse(details[6]), float.Parse(details[7])))
                                    as GameObject;
                            // Field 9 is the collection count and 10 the number of stored entries,
                            // followed by key and amount pairs. With 2 entries, the pairs sit at
                            // fields 11 and 12, then 13 and 14.
                            fruitRobot.GetComponent<SaveReport>()._identifier = int.Parse(details[8]);
                            fruitRobot.GetComponent<FruitRobot>()._currentCollectionCount = int.Parse(details[9]);
                            int storedAmount = int.Parse(details[10]);
                            for (int i = 0; i < storedAmount; i++)
                            {
                                fruitRobot.GetComponent<FruitRobot>()._storedItems.Add(details[11 + i * 2], int.Parse(details[12 + i * 2]));
                            }
                            break;
                    }
                }
            }
        }
    }
    public void QuitButton()
    {
        // Stops the timed save coroutine so it cannot resume after this final save.
        StopAllCoroutines();
        Save();
        Application.Quit();
    }
    /// <summary>
    /// After 300 real-time seconds, which time scale does not affect, rebuilds the priority strings
    /// one reporter per fixed-update step. It then writes the same keys as Save and starts itself
    /// again.
    /// </summary>
    IEnumerator SaveOverTime()
    {
        yield return new WaitForSecondsRealtime(300);
        _existingObjectsStringPriority1 = string.Empty;
        _existingObjectsStringPriority2 = string.Empty;
        // Iterates a copy because the dictionary may change during the many steps this loop spans.
        Dictionary<int, SaveReport> goDictCopy = new Dictionary<int, SaveReport>(_goDict);
        foreach (var pair in from entry in goDictCopy orderby entry.Key descending select entry)
        {
            // A destroyed reporter compares equal to null and is skipped.
            if (pair.Value != null)
            {
                pair.Value.ReportSave();
            }
            // Spreading the reports over physics steps keeps any single step from doing the whole
            // pass.
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForFixedUpdate();
        SaveGamePro.SaveGame.Save(_existingObjectsStringPriority1, _playerIdentifier + "+1");
        SaveGamePro.SaveGame.Save(_existingObjectsStringPriority2, _playerIdentifier + "+2");
        SaveGamePro.SaveGame.Save(_lastAddedID, _playerIdentifier + "lastAddedID");

        _player.GetComponent<PlayerPerspective>()._mySkillBar.SaveSkillBarSaveGamePro();
        _player.GetComponent<PlayerPerspective>()._invManager.SaveItemsSaveGamePro();
        _player.GetComponent<PlayerPerspective>()._invManager.SaveCurrenciesSaveGamePro();

        SaveGamePro.SaveGame.Save(_player.transform.position, _playerIdentifier + "_position");
        SaveGamePro.SaveGame.Save(_player.transform.rotation, _playerIdentifier + "_rotation");
        // Starting a new coroutine rather than looping repeats the save every five minutes.
        StartCoroutine(SaveOverTime());
    }
    void Awake()
    {
        // Loading comes before the timed save is scheduled, so the first periodic save happens
        // five minutes after startup.
        Load();
        StartCoroutine(SaveOverTime());
    }

    void Update()
    {
        // The 8 key on the number row saves immediately.
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            Save();
        }
    }

    public int GenerateID()
    {
        // Pre-increments, so with no stored value the first ID is 1, and a loaded value continues
        // the sequence.
        _lastAddedID++;
        return _lastAddedID;
    }
}
