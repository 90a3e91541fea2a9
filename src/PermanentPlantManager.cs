/*
 * Spawns a native plant at each spawn point on Start and tracks it by transform instance ID. Each
 * physics step moves destroyed plants into a respawn-timer table. It then counts those timers down
 * and drops each one once it falls below zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class PermanentPlantManager : MonoBehaviour {
    Dictionary<int, GameObject> _transformIDtoGO = new Dictionary<int, GameObject>();
    Dictionary<int, float> _transformIDtoRespawnTime = new Dictionary<int, float>();
    Dictionary<int, Vector3> _transformIDtoSpawn = new Dictionary<int, Vector3>();
    public GameObject _nativePlant;
    public List<Vector3> _spawnVectors = new List<Vector3>();
    public int _nativePlantCount = 5;
    public float _respawnTime = 120;
    // Use this for initialization
    void Start()
    {
        foreach (var spawn in _spawnVectors)
        {
            GameObject go = Instantiate(_nativePlant, spawn, Quaternion.identity) as GameObject;
            _transformIDtoGO.Add(go.transform.GetInstanceID(), go.gameObject);
        }

    }
    void FixedUpdate()
    {
        // Iterates a copy because entries are removed from the live dictionary inside the loop.
        Dictionary<int, GameObject> _transformIDtoGOCopy = new Dictionary<int, GameObject>(_transformIDtoGO);
        foreach (var key in _transformIDtoGOCopy.Keys)
        {
            // A destroyed Unity object compares equal to null, which is how a removed plant is
            // found.
            if (_transformIDtoGOCopy[key] == null)
            {
                _transformIDtoGO.Remove(key);
                // The key leaves _transformIDtoGO in the same step, so each destroyed plant gets a
                // timer only once.
                _transformIDtoRespawnTime.Add(key, _respawnTime);
            }
        }
        Dictionary<int, float> _dictCopy = new Dictionary<int, float>(_transformIDtoRespawnTime);
        foreach (var key in _dictCopy.Keys)
        {
            _transformIDtoRespawnTime[key] -= Time.fixedDeltaTime;
            // With the default 120 seconds and a 0.02 second step, an entry lasts about 6000
            // steps.
            if (_transformIDtoRespawnTime[key] < 0)
            {
                _transformIDtoRespawnTime.Remove(key);
            }
        }
    }
}
