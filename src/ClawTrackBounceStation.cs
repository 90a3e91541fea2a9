/*
 * Decides whether a passing ClawTrain must be bounced back and keeps the station's look and facing
 * in step with its settings. Awake records the starting rotation once. SetForwardConcerned later
 * rebuilds the facing from that rotation. ShouldBounce blocks only trains moving in the concerned
 * direction: always when _neverAllow is set, otherwise only when the held box count falls outside
 * the enabled bounds.
 */
using UnityEngine;

public class ClawTrackBounceStation : MonoBehaviour
{
	public bool _forwardConcerned = true; //if true, trains going forward cannot pass. if false, trains going backward cannot pass
	public bool _maximumConcerned;
	public int _minimumNumber = 16;
	public int _maximumNumber;
	public bool _minimumConcerned;

	public bool _on;
	public bool _neverAllow;

	public GameObject _offModel;
	public GameObject _onModel;

	private bool _setForwardRotation;
	private Quaternion _forwardRotation = new Quaternion();

	void Awake()
	{
		SetForwardRotation();
	}




	public void SetForwardRotation()
	{
		// Only the first call stores the rotation, so later calls keep the original facing as the
		// baseline even after the object has been turned.
		if (!_setForwardRotation)
		{
			_setForwardRotation = true;
			_forwardRotation = transform.rotation;
		}

	}

	public bool ShouldBounce(ClawTrain passedTrain)
	{
		// A null train, an inactive object or a station that is off never bounces anything.
		if (gameObject.activeSelf && passedTrain != null && _on)
		{
			if (_neverAllow)
			{
				return (passedTrain._movingForward && _forwardConcerned) || (!passedTrain._movingForward && !_forwardConcerned);
			}
			else
			{
				int numberTrainCarries = passedTrain.GetHeldBoxCount();
				// The maximum check runs first. With _maximumNumber 5, a train holding 7 boxes is
				// checked against its direction here. A count inside every enabled bound falls
				// through to false.
				if (_maximumConcerned && numberTrainCarries > _maximumNumber)
				{
					return (passedTrain._movingForward && _forwardConcerned) || (!passedTrain._movingForward && !_forwardConcerned);
				}
				else if (_minimumConcerned && numberTrainCarries < _minimumNumber)
				{
					return (passedTrain._movingForward && _forwardConcerned) || (!passedTrain._movingForward && !_forwardConcerned);
				}
			}
		}

		return false;
	}

	public void SetOnValue(bool value)
	{
		// The off and on models are toggled to match the station state.
		_offModel.gameObject.SetActive(!value);
		_onModel.gameObject.SetActive(value);

		_on = value;
	}

	public void ReverseForwardConcerned()
	{
		SetForwardConcerned(!_forwardConcerned);
	}

	public void SetForwardConcerned(bool value)
	{
		// Resetting to the stored facing first means repeated reversals never add up; a backward
		// setting is always exactly a half turn about world up.
		transform.rotation = _forwardRotation;

		if (!value)
		{
			transform.RotateAround(transform.position, Vector3.up, 180);
		}

		_forwardConcerned = value;
	}
}
