using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grows every farm assigned to it by one stage each time _currentTime reaches
/// _farmCreateResourceTime, so a farm fills its container once per round of its growth stages.
/// Green farms use the manager on child 1 of the main camera and red farms the one on child 0.
/// A manager with _thisManagerGeneratesResources off keeps its farms but never grows them.
/// </summary>
public class FarmManager : MonoBehaviour
{
    public bool _thisManagerGeneratesResources = true;
    public float _farmCreateResourceTime;
    public float _currentTime;
    /// <summary>
    /// Passed to each harvest as the limit the farm's container is raised to.
    /// </summary>
    public int _containerMax;

    public List<Farm> _farmList = new List<Farm>();

    public void AssignManager(Farm aFarm)
    {
        _farmList.Add(aFarm);
    }

    private void FixedUpdate()
    {
        if (_thisManagerGeneratesResources)
        {
            _currentTime += Time.deltaTime;
            if (_currentTime >= _farmCreateResourceTime)
            {
                _currentTime = 0f;
                for (int i = 0; i < _farmList.Count; i++)
                {
                    if (_farmList[i] != null)
                    {
                        _farmList[i].IncrementGrowthStage(_farmList[i]._productionAmount, _containerMax);
                    }
                    else
                    {
                        // Demolished farms are dropped; stepping back keeps the next one from
                        // being skipped.
                        _farmList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }
}
