/*
 * Each frame fills the bar with the loaded producer's progress toward its next resource:
 * _timeToNextResource minus the countdown, over _timeToNextResource.
 */
using UnityEngine;

public class UIBarGrowerMiningRig : UIBarGrowGeneral {
	void Update()
	{
		if (_myLoader._myLoadedGO != null)
		{
			// A producer with no wire always shows progress. One with a wire shows progress only
			// while that wire has a water supply, and an empty bar otherwise.
			if (_myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myWire != null)
			{
				if (_myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myWire._connectedWaterSupply == true)
				{
					ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource - _myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager.GetTimeToNextResourceCountdown(), _myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource);
				}
				else
				{
					ApplyGrowFloat(0.0f,1.0f);
				}
				
			}
			else
			{
				ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource - _myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager.GetTimeToNextResourceCountdown(), _myLoader._myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource);
			}
		}
	}
}
