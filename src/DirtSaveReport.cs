/*
 * Appends a Dirt record with pose, identifier and planted flag to the loader's string for priority
 * 1 or 2. SaveLoader.LoadSpawnedObjects reads the flag back from field 9.
 */
using UnityEngine;

public class DirtSaveReport : SaveReport {
    void Start()
    {
        AwakeFunction();
    }
    public override void ReportSave()
    {
        Dirt _dirt = transform.GetComponent<Dirt>();
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++Dirt+" + GetPositionRotation() + "+" + _identifier + "+" + _dirt.planted;
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++Dirt+" + GetPositionRotation() + "+" + _identifier + "+" + _dirt.planted;
        }
    }

}
