/*
 * Links the loaded container to an underground factory under the color slot _myColorType. Clicks
 * add or remove that link, and Update shows the factory's current state for the slot through two
 * images every frame. While the unavailable image is on, clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIContainerColorConnectButton : UIButtonGeneral {

	public UIAcceptedResourcesLoader _myResourceLoader;
	public Image _unavailableImage;
	public Image _selectedImage;

	public int _myColorType;

	/// <summary>
	/// A click does something only when the loaded object has AddContainerToUndergroundFactory and
	/// a current factory building.
	/// </summary>
	public override void OnMouseClickBehavior()
	{
		if (!_unavailableImage.enabled)
		{
			SelectNoise ();
			if (_myResourceLoader._myLoadedGO != null)
			{
				if (_myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> () != null)
				{
					if (_myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> ()._currentFactoryBuilding != null)
					{
						FactoryTransferTubes undergroundFactory = _myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> ()._currentFactoryBuilding.transform.GetComponent<FactoryTransferTubes> ();

						// If the selected image is on, this container already fills the slot, so
						// the click unlinks it. Otherwise the container is first removed from any
						// slot it occupies, using its stored type, and then added under this
						// color.
						if (_selectedImage.enabled)
						{
							undergroundFactory.RemoveContainer (_myResourceLoader._myLoadedGO.transform.GetComponent<BasicContainerStandalone> (), _myColorType);
							_selectedImage.enabled = false;
						}
						else
						{
							AddContainerToUndergroundFactory addContainerScript = _myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory>();
							if (addContainerScript._currentlyAddedToUndergroundFactory == true)//currently added to something
							{
								undergroundFactory.RemoveContainer (_myResourceLoader._myLoadedGO.transform.GetComponent<BasicContainerStandalone> (), addContainerScript._underGroundType);
							}

							undergroundFactory.AddContainer (_myResourceLoader._myLoadedGO.transform.GetComponent<BasicContainerStandalone> (), _myColorType);
							_selectedImage.enabled = true;
						}
					}
				}
			}
		}
	}

	public void Update()
	{
		if (_myResourceLoader._myLoadedGO != null)
		{
			if (_myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> () != null)
			{
				if (_myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> ()._currentFactoryBuilding != null)
				{
					FactoryTransferTubes undergroundFactory = _myResourceLoader._myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory> ()._currentFactoryBuilding.transform.GetComponent<FactoryTransferTubes> ();
					// An empty slot shows neither image. A slot holding this container shows the
					// selected image. A slot holding another container shows the unavailable
					// image, which makes clicks ignored.
					Transform checkContainer = undergroundFactory.GetContainerOfType (_myColorType);
					if (checkContainer == null)
					{
						_selectedImage.enabled = false;
						_unavailableImage.enabled = false;
					}
					else if (checkContainer.GetInstanceID () == _myResourceLoader._myLoadedGO.transform.GetInstanceID ())
					{
						_selectedImage.enabled = true;
						_unavailableImage.enabled = false;
					}
					else
					{
						_selectedImage.enabled = false;
						_unavailableImage.enabled = true;
					}
				}
			}
		}
	}
}
