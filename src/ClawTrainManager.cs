/*
 * Drives every registered ClawTrain from Update. Queued removals are applied first, so _trainDict
 * is not changed while it is enumerated; then each train gets the frame's slowdown flag and its
 * FixedUpdateBehavior runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClawTrainManager : MonoBehaviour
{
    public Dictionary<int, ClawTrain> _trainDict = new Dictionary<int, ClawTrain>();
    public Dictionary<int, ClawTrain> _removeTrainDict = new Dictionary<int, ClawTrain>();

    private void Update()
    {
        foreach (int key in _removeTrainDict.Keys)
        _trainDict.Remove(key);
        _removeTrainDict.Clear();

        // A frame longer than 0.09 s, which is below about 11 fps, sets the flag for every train
        // in this frame.
        bool shouldSlowDownFPS = Time.deltaTime > 0.09f;

        foreach (ClawTrain myClawTrain in _trainDict.Values)
        {
            myClawTrain._fpsSlowDown = shouldSlowDownFPS;
            myClawTrain.FixedUpdateBehavior();
        }

        foreach (ClawTrain myClawTrain in _trainDict.Values)
        {
            myClawTrain._fpsSlowDown = shouldSlowDownFPS;
            myClawTrain.FixedUpdateBehavior();
        }
    }
}
