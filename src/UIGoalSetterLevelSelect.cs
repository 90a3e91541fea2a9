/*
 * Fills the level-select goal panel. It counts which of the four goals have a non-empty date
 * string, shows the single, double or triple goal layout for that count, and writes each goal's
 * text and icon into that layout's children in order. A present revenue goal takes child 0, and
 * each present crate goal takes the next free child. The layout shown last is hidden first, so
 * only one layout is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGoalSetterLevelSelect : MonoBehaviour
{
	public void SetGoals(string dateAchieveRevenuGoal, int revenueGoal, string dateAchieveCrate1Goal, string cratesWorth1Type, int cratesWorth1Value, string dateAchieveCrate2Goal, string cratesWorth2Type, int cratesWorth2Value, string dateAchieveCrate3Goal, string cratesWorth3Type, int cratesWorth3Value)
	{
		if (this._currentlyActiveGoalDisplay != null)
		{
			this._currentlyActiveGoalDisplay.gameObject.SetActive(false);
		}
		// A goal counts as present when its date string is non-empty. A count of 0 or 4 matches no
		// layout, so nothing is shown once the previous layout has been hidden.
		int num = 0;
		if (dateAchieveRevenuGoal != string.Empty)
		{
			num++;
		}
		if (dateAchieveCrate1Goal != string.Empty)
		{
			num++;
		}
		if (dateAchieveCrate2Goal != string.Empty)
		{
			num++;
		}
		if (dateAchieveCrate3Goal != string.Empty)
		{
			num++;
		}
		base.transform.root.GetComponent<CanvasTranslatorSelectionScreen>().FirstAwake();
		Dictionary<string, string> translationDict = base.transform.root.GetComponent<CanvasTranslatorSelectionScreen>()._translationDict;
		if (num == 1)
		{
			this._currentlyActiveGoalDisplay = this._singleGoalDisplay;
			this._currentlyActiveGoalDisplay.gameObject.SetActive(true);
			// num is reused as the next free child index: a revenue goal plus crate goals 1 and 2
			// fill children 0, 1 and 2.
			num = 0;
			if (dateAchieveRevenuGoal != string.Empty)
			{
				num++;
				string text = string.Empty;
				// Each translated line is added only when its key exists, so a missing translation
				// drops that line instead of throwing.
				if (translationDict.ContainsKey("Goal:"))
				{
					text = text + translationDict["Goal:"] + "\n";
				}
				// In this layout the revenue goal is shown as a weight in kg, and its date is not
				// appended.
				text = text + revenueGoal.ToString("N0") + " kg\n";
				if (translationDict.ContainsKey("3-month weight output record of:"))
				{
					text = text + translationDict["3-month weight output record of:"] + "\n";
				}
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(0), text, this._revenueSprite);
			}
			if (dateAchieveCrate1Goal != string.Empty)
			{
				// Crate goal text has three lines, count, resource type and date: 5 and "Coal"
				// give "Sell 5", "Crates-worth of Coal", then the date.
				string description = "Sell " + cratesWorth1Value.ToString() + "\n";
				description = description + "Crates-worth of " + cratesWorth1Type + "\n";
				description += dateAchieveCrate1Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description, this._revenueSprite);
				num++;
			}
		}
		else if (num == 2)
		{
			this._currentlyActiveGoalDisplay = this._doubleGoalDisplay;
			this._currentlyActiveGoalDisplay.gameObject.SetActive(true);
			num = 0;
			if (dateAchieveRevenuGoal != string.Empty)
			{
				// The two- and three-goal layouts show revenue in dollars, followed by the date.
				string text2 = "$" + revenueGoal.ToString("N0") + "\n";
				text2 += "Revenue\n";
				text2 += dateAchieveRevenuGoal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(0), text2, this._revenueSprite);
				num++;
			}
			if (dateAchieveCrate1Goal != string.Empty)
			{
				string description2 = "Sell " + cratesWorth1Value.ToString() + "\n";
				description2 = description2 + "Crates-worth of " + cratesWorth1Type + "\n";
				description2 += dateAchieveCrate1Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description2, this._revenueSprite);
				num++;
			}
			if (dateAchieveCrate2Goal != string.Empty)
			{
				string description3 = "Sell " + cratesWorth2Value.ToString() + "\n";
				description3 = description3 + "Crates-worth of " + cratesWorth2Type + "\n";
				description3 += dateAchieveCrate2Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description3, this._revenueSprite);
				num++;
			}
		}
		else if (num == 3)
		{
			this._currentlyActiveGoalDisplay = this._tripleGoalDisplay;
			this._currentlyActiveGoalDisplay.gameObject.SetActive(true);
			num = 0;
			if (dateAchieveRevenuGoal != string.Empty)
			{
				string text3 = "$" + revenueGoal.ToString("N0") + "\n";
				text3 += "Revenue\n";
				text3 += dateAchieveRevenuGoal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(0), text3, this._revenueSprite);
				num++;
			}
			if (dateAchieveCrate1Goal != string.Empty)
			{
				string description4 = "Sell " + cratesWorth1Value.ToString() + "\n";
				description4 = description4 + "Crates-worth of " + cratesWorth1Type + "\n";
				description4 += dateAchieveCrate1Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description4, this._revenueSprite);
				num++;
			}
			if (dateAchieveCrate2Goal != string.Empty)
			{
				string description5 = "Sell " + cratesWorth2Value.ToString() + "\n";
				description5 = description5 + "Crates-worth of " + cratesWorth2Type + "\n";
				description5 += dateAchieveCrate2Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description5, this._revenueSprite);
				num++;
			}
			if (dateAchieveCrate3Goal != string.Empty)
			{
				string description6 = "Sell " + cratesWorth3Value.ToString() + "\n";
				description6 = description6 + "Crates-worth of " + cratesWorth3Type + "\n";
				description6 += dateAchieveCrate3Goal;
				this.SetDisplay(this._currentlyActiveGoalDisplay.transform.GetChild(num), description6, this._revenueSprite);
				num++;
			}
		}
	}

	/// <summary>
	/// Each goal slot must hold its description Text at child index 1 and its icon Image at child
	/// index 2.
	/// </summary>
	private void SetDisplay(Transform goalTransform, string description, Sprite setSprite)
	{
		goalTransform.GetChild(1).GetComponent<Text>().text = description;
		goalTransform.GetChild(2).GetComponent<Image>().sprite = setSprite;
	}

	public Sprite _revenueSprite;

	public Sprite _crateSprite;

	/// <summary>
	/// Layout shown by the last SetGoals call; the next call hides it first.
	/// </summary>
	public GameObject _currentlyActiveGoalDisplay;

	public GameObject _singleGoalDisplay;

	public GameObject _doubleGoalDisplay;

	public GameObject _tripleGoalDisplay;
}
