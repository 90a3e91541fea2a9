/// <summary>
/// Each frame, while a loaded object exists, passes its BoxCreator's current and total box-making
/// times to the inherited bar-growth routine.
/// </summary>
public class UICrateMakerBarGrow : UIBarGrowGeneral
{
	private void Update()
	{
		if (this._myLoader._myLoadedGO != null)
		{
			base.ApplyGrowFloat(this._myLoader._myLoadedGO.GetComponent<BoxCreator>().GetTimeToMakeBoxCurrent(), this._myLoader._myLoadedGO.GetComponent<BoxCreator>().GetTimeToMakeBoxTotal(), 1f);
		}
	}
}
