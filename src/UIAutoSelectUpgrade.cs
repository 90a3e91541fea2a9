/*
 * Keeps one research button selected by clicking it from code. On enable it picks the first row
 * whose level is below 5, and callers can name a preferred row instead. Each row's buttons are set
 * up once in Awake, before any selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAutoSelectUpgrade : MonoBehaviour {
public List<UIResearchRowSetup> _researchRows = new List<UIResearchRowSetup>();
private void Awake()
	{
		foreach (UIResearchRowSetup research in _researchRows)
		{
			research.SetupButtons();
		}
	}
private void OnEnable()
	{
		ForceSelectNew();
	}
/// <summary>
/// The child at the row's current level is the next research step, so level 2 selects the third
/// child, and rows at level 5 or more are skipped. Sound is switched off before the click.
/// </summary>
public void ForceSelectNew(string rowPreference = "")
	{
		if (rowPreference == string.Empty)
		{
			foreach (UIResearchRowSetup research in _researchRows)
			{
				if (research.GetResearchLevel(research._researchType) < 5)
				{
					research.transform.GetChild(research.GetResearchLevel(research._researchType)).GetComponent<UIResearchButton>()._allowMakeNoise = false;
					research.transform.GetChild(research.GetResearchLevel(research._researchType)).GetComponent<UIResearchButton>().OnMouseClickBehavior();
					break;
				}
			}
		}
		else
		{
			bool foundRow = false;
			
			foreach (UIResearchRowSetup research in _researchRows)
			{
				if (research._researchType == rowPreference)
				{
					if (research.GetResearchLevel(research._researchType) < 5)
					{
						foundRow = true;
						research.transform.GetChild(research.GetResearchLevel(research._researchType)).GetComponent<UIResearchButton>()._allowMakeNoise = false;
						research.transform.GetChild(research.GetResearchLevel(research._researchType)).GetComponent<UIResearchButton>().OnMouseClickBehavior();	
						break;
					}
					// A matching row at level 5 or more stops the loop with foundRow still false,
					// so the default search below runs instead. A name that matches no row does
					// the same.
					break;
				}
			}
			
			if(!foundRow)
			{
				ForceSelectNew();
			}
		}
	}

}
