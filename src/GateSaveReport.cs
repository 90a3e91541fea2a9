/*
 * Appends a Gate record with pose, identifier and opened flag. On load, a true flag makes the
 * loader call SwitchGateState once on the freshly spawned gate.
 */
using UnityEngine;

public class GateSaveReport : SaveReport
{
	// Use this for initialization
	void Start ()
	{
	    AwakeFunction();
	}

    public override void ReportSave()
    {
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++Gate+" + GetPositionRotation() + "+" + _identifier + "+" + GetComponent<Gate>()._opened;
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++Gate+" + GetPositionRotation() + "+" + _identifier + "+" + GetComponent<Gate>()._opened;
        }
    }
}
