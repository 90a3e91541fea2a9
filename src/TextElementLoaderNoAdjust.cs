/*
 * Replaces a UI text's trimmed content with its translation from the root CanvasLoader's
 * dictionary, and leaves it unchanged when no entry exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextElementLoaderNoAdjust : MonoBehaviour {

	public Text _myTextElement;

	public void SetUpText () {
		string temp = _myTextElement.text.Trim();
		if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(temp)) {
			_myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[temp];
		}
	}
}
