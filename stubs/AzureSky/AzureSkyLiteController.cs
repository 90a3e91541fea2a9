// Stands in for AzureSkyLiteController of the AzureSky Lite sky asset: keeps the time of day that
// is set and gives the sky's outputs at that time. Nothing is drawn here.
using System.Collections.Generic;
using UnityEngine;

public class AzureSkyLiteController : MonoBehaviour
{
    /// <summary>
    /// Time of day in hours, 0 to 24.
    /// </summary>
    public float Azure_TimeOfDayByCurve;
    public int Azure_Day;

    /// <summary>
    /// Curve outputs, kept as plain values since the engine stand-in has no animation curves.
    /// </summary>
    public List<float> curveOutputs = new List<float>();
    /// <summary>
    /// Gradient outputs, read across the day from 0h to 24h.
    /// </summary>
    public List<Gradient> gradientOutputs = new List<Gradient>();

    public void AzureSetTime(float hour, int day)
    {
        Azure_TimeOfDayByCurve = hour;
        Azure_Day = day;
    }

    public float AzureGetCurveOutput(int index)
    {
        return curveOutputs[index];
    }

    public Color AzureGetGradientOutput(int index)
    {
        return gradientOutputs[index].Evaluate(Azure_TimeOfDayByCurve / 24f);
    }
}
