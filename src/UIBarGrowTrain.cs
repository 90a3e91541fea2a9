using UnityEngine;

/// <summary>
/// Each frame shows the loaded entrance's truck progress as total minus current time over total, so
/// total 10 and current 4 give 0.6. A negative current time shows an empty bar.
/// </summary>
public class UIBarGrowTrain : UIBarGrowGeneral {
	
	void Update()
	{
		if (_myLoader._myLoadedGO != null)
		{
			if (_myLoader._myLoadedGO.GetComponent<BigTrainTunnelEntrance>().GetCurrentTimeTruck() >= 0.0f)
			{
				ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<BigTrainTunnelEntrance>().GetTotalTimeTruck() - _myLoader._myLoadedGO.GetComponent<BigTrainTunnelEntrance>().GetCurrentTimeTruck(),_myLoader._myLoadedGO.GetComponent<BigTrainTunnelEntrance>().GetTotalTimeTruck());
			}
			else
			{
				ApplyGrowFloat(0.0f,1.0f);
			}
		}
	}
}
