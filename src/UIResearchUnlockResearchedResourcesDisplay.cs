/*
 * Lays out the requirement panel under a research button. Each required item gets one child slot
 * showing a clamped "have / need" count and a progress bar. The last child is reserved for the
 * sales-weight requirement, and the panel is then resized to fit. Each call first hides every
 * child and rebuilds from scratch, so it can run every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIResearchUnlockResearchedResourcesDisplay : MonoBehaviour
{		
	public void SetDisplay(List<string> requiredItemTypes, List<int> requiredItemAmounts, int weightRequirement)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
		
		int numShowing = 0;
		
		int k = 0;
		// Each requirement takes the first still-inactive child. If none remains, the requirement
		// is skipped, but k still advances so later amounts stay aligned.
		foreach (string requirement in requiredItemTypes)
		{
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf == false)
				{
					child.gameObject.SetActive(true);
					child.GetComponent<UIResourceDisplay>().SetActiveResource(requirement);
					
					if (Camera.main.transform.GetComponent<MarketSaturation>()._researchedItems.ContainsKey(requirement))
					{
						// Counts are clamped to [0, required], so research past the target shows
						// 100 / 100 rather than 150 / 100 and the bar stops at full. Each slot
						// expects its Text at childCount-3 and its UIBarGrowGeneral at the last
						// index.
						child.transform.GetChild(child.transform.childCount-3).GetComponent<Text>().text = Mathf.Clamp(Camera.main.transform.GetComponent<MarketSaturation>()._researchedItems[requirement],0,requiredItemAmounts[k]).ToString() + " / " + requiredItemAmounts[k].ToString();
						child.transform.GetChild(child.transform.childCount-1).GetComponent<UIBarGrowGeneral>().ApplyGrowInt(Mathf.Clamp(Camera.main.transform.GetComponent<MarketSaturation>()._researchedItems[requirement],0,requiredItemAmounts[k]), requiredItemAmounts[k], 0.04f);
					}
					else
					{
						// An item not yet in the dictionary counts as zero researched.
						child.transform.GetChild(child.transform.childCount-3).GetComponent<Text>().text = "0 / " + requiredItemAmounts[k];
						child.transform.GetChild(child.transform.childCount-1).GetComponent<UIBarGrowGeneral>().ApplyGrowInt(0, requiredItemAmounts[k], 0.04f);
					}
					
					numShowing += 1;
					break;
				}
			}
			k += 1;
		}
		
		if (weightRequirement != 0)
		{
			numShowing += 1;
			// The weight slot is always the panel's last child.
			Transform weightChild = transform.GetChild(transform.childCount-1);
			weightChild.gameObject.SetActive(true);
			
			weightChild.GetChild(weightChild.childCount-3).GetComponent<Text>().text = Mathf.Clamp(Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold,0,weightRequirement).ToString() + " / " + weightRequirement.ToString();
			weightChild.GetChild(weightChild.childCount-1).GetComponent<UIBarGrowGeneral>().ApplyGrowInt(Mathf.Clamp(Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold, 0, weightRequirement), weightRequirement, 0.04f);
			
			weightChild.gameObject.SetActive(true);
		}
		else
		{
			transform.GetChild(transform.childCount-1).gameObject.SetActive(false);
		}
		
		// Each shown slot adds 60 units of width, plus a 10 margin: two items and a weight goal
		// give 3*60+10 = 190 wide by 100 high.
		transform.GetComponent<RectTransform>().sizeDelta = new Vector3(numShowing*60+10,100);
	}
}
