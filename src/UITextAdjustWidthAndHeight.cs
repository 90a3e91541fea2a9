/*
 * Translates a Text element and shifts the nearby layout to absorb the change in its preferred
 * height. SetUpTextPartOne must run first: it records the preferred height of the untranslated
 * text and the trimmed key, then swaps in the translation. SetUpTextPartTwo then reads the new
 * preferred height. It moves the text, a companion element and a background, and resizes that
 * background, in proportion to one third of the height difference scaled by a multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextAdjustWidthAndHeight : MonoBehaviour {

	public Text _myTextElement;
	public Transform _staticMoveUpElement;
	public RectTransform _backImage;
	public float _heightBefore;
	public float _heightAfter;
	public float _maxWidth = 115f;
	public bool _adjustWidth;
	public float _scaleDownMult = 1f;
	public float _scaleUpMult = 1f;
	public bool _moveTextUp = true;
	public bool _moveTextDown = true;
	/// <summary>
	/// The trimmed original text, kept between the two setup calls as the translation key.
	/// </summary>
	string _myLoadIdentity = string.Empty;

	public void SetUpTextPartOne(){

		_heightBefore = LayoutUtility.GetPreferredHeight(_myTextElement.transform.GetComponent<RectTransform>());
		_myLoadIdentity = _myTextElement.text.Trim();
		if(transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity)){
			_myTextElement.text = transform.root.GetComponent<CanvasLoader>()._translationDict[_myLoadIdentity];
		}

	}

	public void SetUpTextPartTwo(){
		// Acts only when the key was found, meaning a translation was applied in part one. Equal
		// heights leave everything in place.
		if(transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(_myLoadIdentity)){
			float a = LayoutUtility.GetPreferredHeight(_myTextElement.transform.GetComponent<RectTransform>());
			_heightAfter = a;
			if(_heightBefore > a){
				// For example, heights of 60 before and 30 after with a multiplier of 1 give
				// scaleDiff 10. The text moves up 14, the companion element moves up 28, and the
				// background becomes 30 shorter and moves up 14.
				float scaleDiff = _scaleDownMult * (_heightBefore - a) / 3f;
				if(_moveTextUp){
					_myTextElement.transform.position += new Vector3(0f, scaleDiff * 1.4f, 0f);
				}
				_staticMoveUpElement.transform.position += new Vector3(0f, scaleDiff * 2.8f, 0f);
				_backImage.sizeDelta = new Vector2(_backImage.rect.width, _backImage.rect.height - (scaleDiff * 3f));
				_backImage.transform.position += new Vector3(0f, scaleDiff * 1.4f, 0f);
			}
			else if(_heightBefore < a){
				// This mirrors the shrinking case with _scaleUpMult: everything moves down and the
				// background grows by 3 times scaleDiff.
				float scaleDiff = _scaleUpMult * (a - _heightBefore) / 3f;
				if(_moveTextDown){
					_myTextElement.transform.position -= new Vector3(0f, scaleDiff * 1.4f, 0f);
				}
				_staticMoveUpElement.transform.position -= new Vector3(0f, scaleDiff * 2.8f, 0f);
				_backImage.sizeDelta = new Vector2(_backImage.rect.width, _backImage.rect.height + (scaleDiff * 3f ));
				_backImage.transform.position -= new Vector3(0f, scaleDiff * 1.4f, 0f);
			}

			
			
		}
	}
}
