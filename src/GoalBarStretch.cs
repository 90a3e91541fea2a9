/*
 * Shows progress toward a goal as a "value / target" label and a bar whose x scale is the reached
 * fraction of _myDenominator. Once the value reaches the target, it switches to a success state
 * and ignores every later call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalBarStretch : MonoBehaviour
{
	public Image _goalTypeImage;
	public Text _goalDescription;
	public Text _textFieldUpdate;

	public Transform _stretchTransform; // Keep as transform
	public float _myDenominator;
	int _realDenom;
	/// <summary>
	/// Latch that is set on the first call where the target is reached and is never cleared here,
	/// so UpdateGoalProgress does nothing after that.
	/// </summary>
	public bool _setSuccessImage;

	public void UpdateGoalProgress(int numerator, Sprite successImage, bool addDollarSign, bool addKG = false)
	{
		if (!_setSuccessImage)
		{
			//Check for game win condition
			if (_myDenominator <= numerator)
			{				
				_setSuccessImage = true;

				if (successImage != null)
                {
	                _goalTypeImage.sprite   = successImage;
                }

                if (addKG)
                {
                	// Both sides show the target, so a value above the target (1200 against 1000)
                	// reads as complete rather than over.
                	_textFieldUpdate.text   = _myDenominator.ToString("N0") + " kg   /   " + _myDenominator.ToString("N0") + " kg";
                }
                else
                {
                	_textFieldUpdate.text   = _myDenominator.ToString("N0") + "   /   " + _myDenominator.ToString("N0");
                }

                if (addDollarSign)
                {
                	_textFieldUpdate.text   = "$" + _textFieldUpdate.text;
                }

				_stretchTransform.transform.localScale = new Vector3(1, _stretchTransform.transform.localScale.y, _stretchTransform.transform.localScale.z);
			}
			else
			{
				if (addKG)
                {
                	_textFieldUpdate.text   = numerator.ToString("N0") + " kg   /   " + _myDenominator.ToString("N0") + " kg";
                }
                else
                {
                	_textFieldUpdate.text   = numerator.ToString("N0") + "   /   " + _myDenominator.ToString("N0");
                }

                if (addDollarSign)
                {
                	_textFieldUpdate.text   = "$" + _textFieldUpdate.text;
                }

				// Example: 250 of 1000 gives an x scale of 0.25, and the optional "$" goes before
				// the whole label. A target of 0 never reaches this division for a value of zero
				// or more, because that case takes the success branch.
				_stretchTransform.localScale = new Vector3((float)numerator/(float)_myDenominator, _stretchTransform.transform.localScale.y, _stretchTransform.transform.localScale.z);
			}
		}
	}
}
