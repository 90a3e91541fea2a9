/*
 * Drives every registered Train from one Update, setting a slow-frame flag (frame time above 0.09
 * s) on each before calling its FixedUpdateBehavior.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainManager: MonoBehaviour
{

    public Dictionary<int, Train> _trainDict = new Dictionary<int, Train>();
    public Dictionary<int, Train> _trainDictRemoveRequesters = new Dictionary<int, Train>();

    void Update() {

        // Pending removals are applied before the loop, so _trainDict is never modified while it
        // is being enumerated.
        foreach (int ta in _trainDictRemoveRequesters.Keys) {
            if (_trainDict.ContainsKey(ta))
            {
                _trainDict.Remove(ta);
            }
        }
        _trainDictRemoveRequesters.Clear();


        bool slow = Time.deltaTime > 0.09f;
        foreach (Train ta in _trainDict.Values) {
            ta._fpsSlowDown = slow;
            ta.FixedUpdateBehavior();
        }
    }
}
