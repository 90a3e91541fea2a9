/*
 * Runs each tunnel entrance's per-physics-step behavior only while all entrances form one
 * connected group, and shows every entrance's red sign otherwise. Removals are queued in
 * _removeTrainDict and applied at the start of the next FixedUpdate, before _trainDict is
 * enumerated.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainTunnelEntranceManager : MonoBehaviour {

    public bool _operationPermitted;
    public Dictionary<int, BigTrainTunnelEntrance> _trainDict = new Dictionary<int,BigTrainTunnelEntrance>();
    public Dictionary<int, BigTrainTunnelEntrance> _removeTrainDict = new Dictionary<int, BigTrainTunnelEntrance>();

    private void FixedUpdate()
    {
        foreach(int i in _removeTrainDict.Keys)
        {
            _trainDict.Remove( i );
        }
        _removeTrainDict.Clear();

        if( _operationPermitted )
        {
            foreach( BigTrainTunnelEntrance bigTrain in _trainDict.Values )
            {
                bigTrain.FixedUpdateBehavior();
            }
        }
    }

    public void EvaluateTunnelsValidity()
    {
        // With zero or one entrance there is nothing to connect, so operation is allowed.
        if( _trainDict.Count == 1 || _trainDict.Count == 0 )
        {
            _operationPermitted = true;
            return;
        }

        Dictionary<int, int> childDict = new Dictionary<int, int>();
        int validCount = 0;

        foreach( BigTrainTunnelEntrance bigTrain in _trainDict.Values )
        {
            if( bigTrain != null && !bigTrain._amBeingDestroyed )
            {
                // Counting starts from the first live entrance only; the result is compared with
                // entrances not queued for removal. Example: 4 entrances with 1 queued need a
                // count of at least 3.
                validCount = bigTrain.CountConnectedEntrances( childDict );
                break;
            }
        }

        if( validCount >= _trainDict.Count - _removeTrainDict.Count )
        {
            _operationPermitted = true;
        }
        else
        {
            _operationPermitted = false;
        }

        foreach( BigTrainTunnelEntrance bigTrain in _trainDict.Values )
        {
            if( bigTrain != null )
            {
                bigTrain._redSignObject.gameObject.SetActive( !_operationPermitted );
            }
        }
    }
}
