/*
 * Runs FixedUpdateBehavior on every registered Combiner on each physics step. Entries queued in
 * _combinerRemoveDict are dropped first, so _combinerDict is never modified while it is
 * enumerated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombinerManager : MonoBehaviour
{
    private int _count;
    public Dictionary<int, Combiner> _combinerDict = new Dictionary<int, Combiner>();
    public Dictionary<int, Combiner> _combinerRemoveDict = new Dictionary<int, Combiner>();

    void FixedUpdate()
    {
        foreach (int key in _combinerRemoveDict.Keys)
            _combinerDict.Remove(key);
        _combinerRemoveDict.Clear();

        foreach (Combiner myCombiner in _combinerDict.Values)
        {
            myCombiner.FixedUpdateBehavior();
        }
    }
}
