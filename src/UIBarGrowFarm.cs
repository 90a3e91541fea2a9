using UnityEngine;

/// <summary>
/// Each frame fills the bar with the loaded farm manager's elapsed time over its resource creation
/// time. It empties the bar when that manager doesn't generate resources.
/// </summary>
public class UIBarGrowFarm : UIBarGrowGeneral {
	
	void Update()
	{
		if (_myLoader._myLoadedGO != null)
		{
			if (_myLoader._myLoadedGO.GetComponent<Farm>()._myManager._thisManagerGeneratesResources == false)
			{
				ApplyGrowFloat(0.0f,1.0f);
			}
			else
			{
				ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<Farm>()._myManager._currentTime, _myLoader._myLoadedGO.GetComponent<Farm>()._myManager._farmCreateResourceTime);
			}
		}
	}
}
