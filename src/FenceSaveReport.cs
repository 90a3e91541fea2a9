/*
 * Appends a Fence record holding only pose and identifier to the loader's string for priority 1 or
 * 2. Other priorities add nothing.
 */
using UnityEngine;

public class FenceSaveReport : SaveReport {
    void Start()
    {
        AwakeFunction();
    }
    public override void ReportSave()
    {
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++Fence+" + GetPositionRotation() + "+" + _identifier;
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++Fence+" + GetPositionRotation() + "+" + _identifier;
        }
    }
}
