/*
 * Swaps between a parent image and a taller replacement image, and shows or hides an extra object
 * along with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBackImageSwap : MonoBehaviour {
public Image _myImage;
    public Image _parentImage;
    public float _sizeDifference;
    public GameObject _activateObject;
	public void SetActive(bool value)
	{
		if (value)
		{
			_parentImage.enabled = false;
			_myImage.enabled = true;
			// The replacement grows by _sizeDifference and moves down by half of it. For example,
			// 20 adds 20 to the height and puts it at y -10.
			_myImage.rectTransform.sizeDelta = _parentImage.rectTransform.sizeDelta + new Vector2(0, _sizeDifference);
			_myImage.rectTransform.localPosition = new Vector3(0,-_sizeDifference * 0.5f, 0f);
			
			if (_activateObject.gameObject.activeSelf == false)
			{
				_activateObject.gameObject.SetActive(true);
			}
		}
		else
		{
			_parentImage.enabled = true;
			_myImage.enabled = false;
			_activateObject.gameObject.SetActive(false);
		}
	}

}
