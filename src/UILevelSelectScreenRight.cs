/*
 * Holds the right panel's title, image and description, which scenario selection fills in.
 */
using UnityEngine;
using UnityEngine.UI;


public class UILevelSelectScreenRight : MonoBehaviour {
//Variables set externally:
	public Text _title;
	public Image _image;
	public Text _description;
}
