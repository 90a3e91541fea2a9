/*
 * Edit-mode tool. Setting _requestOperation runs one pass over this object and all its
 * descendants, turns on best fit for each Text referenced by a TextElementLoaderNoAdjust, then
 * clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIBestFitTextSetter : MonoBehaviour {
public bool _requestOperation = false;
	void Update () {
        if (_requestOperation == true)
        {
            _requestOperation = false;
            SetAllBestFit(this.transform);
        }
	}

    /// <summary>
    /// Children are handled before their parent. Best fit may shrink text to a third of its font
    /// size, floored, and never grows it, so size 20 gives a range of 6 to 20.
    /// </summary>
    private void SetAllBestFit(Transform someTransform)
    {
        foreach(Transform child in someTransform)
        {
            SetAllBestFit(child);
        }

        if (someTransform.GetComponent<TextElementLoaderNoAdjust>() != null)
        {
            Text myText = someTransform.GetComponent<TextElementLoaderNoAdjust>()._myTextElement;

            if (myText != null)
            {
                Debug.Log(myText.text);

                int initialFontSize = myText.fontSize; 

                myText.resizeTextForBestFit = true;
                myText.resizeTextMaxSize = initialFontSize;
                myText.resizeTextMinSize = (int)Mathf.Floor((float)initialFontSize / 3.0f);
            }
        }
    }
}
