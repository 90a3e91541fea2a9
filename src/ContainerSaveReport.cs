/*
 * Saves the container's items under its identifier, then appends a Container record with its pose
 * and identifier to the save loader's string for its priority.
 */
using UnityEngine;
using S_Inventory;

public class ContainerSaveReport : SaveReport
{
    void Start()
    {
        AwakeFunction();
    }
    public override void ReportSave()
    {
        transform.GetComponent<Container>().SaveItemsSaveGamePro(_identifier);
        // Any other priority still saves the items but adds no record.
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++Container+" + GetPositionRotation() + "+" + _identifier;
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++Container+" + GetPositionRotation() + "+" + _identifier;
        }
    }

}
