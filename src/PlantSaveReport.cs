/*
 * Appends a Plant record to the loader's string for its priority. The record holds pose, stem
 * scale x, y and z, identifier, fruit-made flag, elapsed time, and then the identifier of its
 * dirt.
 */
using UnityEngine;

public class PlantSaveReport : SaveReport {
    void Start()
    {
        AwakeFunction();
    }
    public override void ReportSave()
    {
        Plant plant = transform.GetComponent<Plant>();
        if (_priority == 1)
        {
            _saveLoader._existingObjectsStringPriority1 += "++Plant+" + GetPositionRotation() + "+" + plant._stem.transform.localScale.x + "+" + plant._stem.transform.localScale.y + "+" + plant._stem.transform.localScale.z + "+" + _identifier + "+" + plant._fruitMade + "+" + plant._timePassed + "+";

            // Without dirt a placeholder is written, which fails int.TryParse on load, so no dirt
            // is linked. With dirt, the loader looks that identifier up, so the dirt's record must
            // already be loaded.
            if (plant._myDirt != null)
            { _saveLoader._existingObjectsStringPriority1 += plant._myDirt.transform.GetComponent<DirtSaveReport>()._identifier; }
            else { _saveLoader._existingObjectsStringPriority1 += "()()()()"; }
        }
        else if (_priority == 2)
        {
            _saveLoader._existingObjectsStringPriority2 += "++Plant+" + GetPositionRotation() + "+" + plant._stem.transform.localScale.x + "+" + plant._stem.transform.localScale.y + "+" + plant._stem.transform.localScale.z + "+" + _identifier + "+" + plant._fruitMade + "+" + plant._timePassed + "+";

            if (plant._myDirt != null)
            { _saveLoader._existingObjectsStringPriority2 += plant._myDirt.transform.GetComponent<DirtSaveReport>()._identifier; }
            else { _saveLoader._existingObjectsStringPriority2 += "()()()()"; }
        }
    }
}
