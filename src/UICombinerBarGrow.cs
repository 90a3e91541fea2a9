/*
 * Sets the bar from the loaded Combiner's current and total output times, and leaves the bar
 * unchanged while no object is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICombinerBarGrow : UIBarGrowGeneral {
	
	// Update is called once per frame
	void Update () 
	{
		if (_myLoader._myLoadedGO != null)
			ApplyGrowFloat (_myLoader._myLoadedGO.GetComponent<Combiner>().GetCurrentTimeToCreateOutput(), _myLoader._myLoadedGO.GetComponent<Combiner>().GetTotalTimeCreateOutput(), 1);
	}

}
