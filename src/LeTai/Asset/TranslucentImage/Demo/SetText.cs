/*
 * Writes a float into the Text on the same object using the format string. Awake must run before
 * Set.
 */
using UnityEngine;
using UnityEngine.UI;


namespace LeTai.Asset.TranslucentImage.Demo
{
public class SetText : MonoBehaviour
{
    Text text;
    public string format = "0.0";

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void Set(float value)
    {
        text.text = value.ToString(format);
    }
}
}
