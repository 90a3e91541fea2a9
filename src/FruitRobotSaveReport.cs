/*
 * Appends a FruitRobot record to the loader's string for its priority. The record holds pose,
 * identifier and current collection count, then the number of stored entries followed by each key
 * and amount pair.
 */
using UnityEngine;


public class FruitRobotSaveReport : SaveReport
{
    void Start()
    {
        AwakeFunction();
    }
    public override void ReportSave()
    {
        FruitRobot _fruitRobot = transform.GetComponent<FruitRobot>();
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++FruitRobot+" + GetPositionRotation() + "+" + _identifier + "+" + _fruitRobot._currentCollectionCount;
            // The entry count must come before the pairs, because the loader reads that many key
            // and amount pairs starting at field 11. With two entries, the count is 2 and the
            // pairs fill fields 11 to 14.
            _saveLoader._existingObjectsStringPriority1 += "+" + _fruitRobot._storedItems.Count;
            foreach (var item in _fruitRobot._storedItems.Keys)
            {
                _saveLoader._existingObjectsStringPriority1 += "+" + item + "+" + _fruitRobot._storedItems[item];
            }
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++FruitRobot+" + GetPositionRotation() + "+" + _identifier + "+" + _fruitRobot._currentCollectionCount;
            _saveLoader._existingObjectsStringPriority2 += "+" + _fruitRobot._storedItems.Count;
            foreach (var item in _fruitRobot._storedItems.Keys)
            {
                _saveLoader._existingObjectsStringPriority2 += "+" + item + "+" + _fruitRobot._storedItems[item];
            }
        }
    }

}
