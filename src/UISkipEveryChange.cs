/*
 * Button that steps the integer in a text field by _changeValue, keeping it within 0 to 22, and
 * then has the loader reapply accepted resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkipEveryChange : UIButtonGeneral {
	public int _changeValue= 1;

	public Text _textField;
	public UIAcceptedResourcesLoader _loader;

	public override void OnMouseClickBehavior(){
		SelectNoise();
		// int.Parse throws if the field holds anything other than an integer.
		int textParsed = int.Parse(_textField.text);
		// For example, 22 with a change of 1 stays 22, and 0 with a change of -1 stays 0.
		textParsed = Mathf.Clamp(textParsed + _changeValue, 0, 22);
		_textField.text = textParsed.ToString();
		_loader.SetAcceptedResourcesOfGO();
	}
}
