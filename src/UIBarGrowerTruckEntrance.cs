using UnityEngine;

/// <summary>
/// Like the big train bar, but for a truck tunnel entrance: it fills with total minus current truck
/// time over total, so total 8 and current 2 give 0.75. It empties when the current time is
/// negative.
/// </summary>
public class UIBarGrowerTruckEntrance : UIBarGrowGeneral {
	void Update()
	{
		if (_myLoader._myLoadedGO != null)
		{
			if (_myLoader._myLoadedGO.GetComponent<TruckTunnelEntrance>().GetCurrentTimeTruck() >= 0.0f)
			{
				ApplyGrowFloat(_myLoader._myLoadedGO.GetComponent<TruckTunnelEntrance>().GetTotalTimeTruck() - _myLoader._myLoadedGO.GetComponent<TruckTunnelEntrance>().GetCurrentTimeTruck(),_myLoader._myLoadedGO.GetComponent<TruckTunnelEntrance>().GetTotalTimeTruck());
			}
			else
			{
				ApplyGrowFloat(0.0f,1.0f);
			}
		}
	}
}
