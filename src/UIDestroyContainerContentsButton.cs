/// <summary>
/// On click, empties the loaded object: the "Robot" load type deletes the robot's box, and any
/// other type clears its BasicContainerStandalone. Nothing happens when no object is loaded.
/// </summary>
public class UIDestroyContainerContentsButton : UIButtonGeneral
{
	public UIAcceptedResourcesLoader _loader;

	public override void OnMouseClickBehavior()
	{
		if (this._loader._myLoadedGO != null)
		{
			base.SelectNoise();
			if (this._loader._myLoadType == "Robot")
			{
				this._loader._myLoadedGO.transform.GetComponent<Robot>().BoxDelete();
			}
			else
			{
				this._loader._myLoadedGO.transform.GetComponent<BasicContainerStandalone>().DestroyAllContainerResourcesStart();
			}
		}
	}
}
