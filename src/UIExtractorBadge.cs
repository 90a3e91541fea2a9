/*
 * Each frame, shows how much of the producer's resource has been taken, as a whole percentage that
 * reads "100%" once the taken amount reaches the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExtractorBadge : MonoBehaviour
{
	public void LoadBadgeText()
	{
		if (this._loader._myLoadedGO != null)
		{
			int amountTaken = this._loader._cachedGO.transform.GetComponent<ResourceProducer>()._myResource._amountTaken;
			int amountTakeMax = this._loader._cachedGO.transform.GetComponent<ResourceProducer>()._myResource._amountTakeMax;
			if (amountTaken < amountTakeMax)
			{
				// The cast truncates: 2 taken of 3 gives 66.66… and displays "66%".
				int num = (int)((float)amountTaken / (float)amountTakeMax * 100f);
				this.percentText.text = num.ToString() + "%";
			}
			else
			{
				this.percentText.text = "100%";
			}
		}
	}

	private void Update()
	{
		this.LoadBadgeText();
	}

	public UIAcceptedResourcesLoader _loader;

	public Text percentText;
}
