/*
 * Logs a combined item value computed from fixed inputs once at startup.
 */
using UnityEngine;

public class ResourceCalculator : MonoBehaviour
{
    void PrintCombinedValue(float combineSpeed, float refineSpeed, float refinedValue1, float mineSpeed1, float refinedValue2, float mineSpeed2, float percentBonus)
    {
        // With the Awake inputs: 65 × (1 + 5/16.66) + 340 × (1 + 5/15) ≈ 84.5 + 453.3 = 537.8, and
        // times 1.15 ≈ 618.5.
        Debug.LogError((refinedValue1 * (1 + (combineSpeed / (mineSpeed1 + refineSpeed))) + (refinedValue2 * (1 + (combineSpeed / (mineSpeed2 + refineSpeed)))) ) * percentBonus);
    }

    void Awake()
    {
        PrintCombinedValue(5, 5, 65f, 11.66f, 340f, (10), 1.15f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
