/*
 * Translates a text element in a first pass, then in a second pass widens a background rect to fit
 * the text's preferred width plus side padding.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextElementLoaderWidth : TextElementLoader {

	public override void SetUpTextPartOne () {

		// The trimmed original text is kept in _myLoadIdentity and used as the translation lookup
		// key.
		_myLoadIdentity = _myTextElement.text.Trim();

		if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity)) {
			_myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
		}
	}

	public override void SetUpTextPartTwo () {
		// Height is kept from the current rect; for example, a preferred width of 120 with
		// _sideSpace 20 gives a width of 140.
		_backImage.sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(_myTextElement.transform.GetComponent<RectTransform>()) + _sideSpace, _backImage.rect.height);
		if (_backImage.transform.childCount > 0) {
			// The first child, if there is one, is given the same size as the background.
			_backImage.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = _backImage.sizeDelta;
		}
	}
}
