/*
 * Translates the finance panel's tip texts once in Awake from a language preset file. Each frame
 * it then writes revenue, power-cost and weight figures from the main camera's
 * PowerConsumerManager into its labels. Its pages are the _enableGOs objects, and
 * SetActiveTipIndex shows exactly one of them, which UIFinanceCycleButton uses to step through
 * pages. Awake shows the first page and then deactivates the panel, so the panel starts hidden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIFinances : MonoBehaviour
{
	private void Awake()
	{
		this._playerFunds = Camera.main.transform.GetComponent<PlayerMoney>();
		this._powerConsumeManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
		this.LoadTranslationDictionary();
		this.SetActiveTipIndex(0);
		base.transform.gameObject.SetActive(false);
	}

	private void LoadTranslationDictionary()
	{
		// The path is Languages/<language>Preset.txt under the data path, with the language read
		// from the SteamManager on the object tagged "SteamManager". A missing file makes
		// StreamReader throw.
		string path = Path.Combine(Application.dataPath, Path.Combine("Languages", GameObject.FindGameObjectWithTag("SteamManager").GetComponent<SteamManager>()._currentGameLanguage + "Preset.txt"));
		StreamReader streamReader = new StreamReader(path);
		string text = streamReader.ReadToEnd();
		streamReader.Close();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Only the first character of "~~~" is used, so lines are split on each '~'. "Key~~~Value"
		// becomes "Key", "", "", "Value", which is why the key is field 0 and the translation is
		// field 3.
		string[] array = text.Split(new char[]
		{
			"\n"[0]
		});
		foreach (string text2 in array)
		{
			string[] array3 = text2.Split(new char[]
			{
				"~~~"[0]
			});
			// The first entry wins on duplicate keys; a line with fewer than four fields is skipped.
			if (array3.Length > 3 && !dictionary.ContainsKey(array3[0].Trim()))
			{
				dictionary.Add(array3[0].Trim(), array3[3].Trim());
			}
		}
		foreach (Text text3 in this._tipTexts)
		{
			// A tip text whose current text is not a key keeps its authored text.
			if (dictionary.ContainsKey(text3.text))
			{
				text3.text = dictionary[text3.text];
			}
		}
	}

	private void Update()
	{
		// "N0" groups digits and drops decimals: 1234567 shows as "$1,234,567" under an
		// English-style culture.
		this._previous6MonthRevenue.text = "$" + this._powerConsumeManager.RevenueSum(6).ToString("N0");
		this._previous6MonthPowerCost.text = "$" + this._powerConsumeManager.CostsSum(6).ToString("N0");
		this._previous3MonthRevenue.text = "$" + this._powerConsumeManager.RevenueSum(3).ToString("N0");
		this._previous3MonthPowerCost.text = "$" + this._powerConsumeManager.CostsSum(3).ToString("N0");
		this._previousMonthRevenue.text = "$" + this._powerConsumeManager._previousMonthRevenue.ToString("N0");
		this._previousMonthPowerCost.text = "$" + this._powerConsumeManager._previousMonthRunningCost.ToString("N0");
		this._previousMonthCratesSold.text = this._powerConsumeManager._recordWeightSold.ToString("N0") + " kg";
		this._currentMonthRevenue.text = "$" + this._powerConsumeManager._currentMonthRevenue.ToString("N0");
		this._currentMonthPowerCost.text = "$" + this._powerConsumeManager._weeklyRunningCostAccumulation.ToString("N0");
		this._currentMonthCratesSold.text = this._powerConsumeManager._current3MonthCratesSold.ToString("N0") + " kg";
	}

	public void SetActiveTipIndex(int index)
	{
		this._currentTipCache = index;
		foreach (GameObject gameObject in this._enableGOs)
		{
			gameObject.gameObject.SetActive(false);
		}
		// An index outside 0..Count-1 throws here, after every page has already been hidden.
		this._enableGOs[this._currentTipCache].gameObject.SetActive(true);
	}

	public List<Text> _tipTexts = new List<Text>();

	public List<GameObject> _enableGOs = new List<GameObject>();

	public Text _previous6MonthRevenue;

	public Text _previous6MonthPowerCost;

	public Text _previous3MonthRevenue;

	public Text _previous3MonthPowerCost;

	public Text _previousMonthRevenue;

	public Text _previousMonthPowerCost;

	public Text _previousMonthCratesSold;

	public Text _currentMonthRevenue;

	public Text _currentMonthPowerCost;

	public Text _currentMonthCratesSold;

	/// <summary>
	/// Index of the page last shown; UIFinanceCycleButton reads it to work out the next page.
	/// </summary>
	public int _currentTipCache;

	private PlayerMoney _playerFunds;

	private PowerConsumerManager _powerConsumeManager;
}
