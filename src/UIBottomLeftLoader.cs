/*
 * Fills the bottom-left readouts each physics step: money, research, the in-game date and robot
 * supply. Money and research text turns a gain or loss colour when the value changes, then fades
 * back toward white, except that negative money blends toward the loss colour. Each text has a
 * back copy that mirrors its string. The three managers are read from the main camera in Start, so
 * FixedUpdate needs Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomLeftLoader : MonoBehaviour {

	public Text _moneyText;
	public Text _moneyTextBack;
	
	public Text _researchText;
	public Text _researchTextBack;
	
	public Text _yearText;
	public Text _yearTextBack;	
	
	public Text _supplyText;
	public Text _supplyTextBack;
	
	private PlayerMoney _playerMoney;
	private PowerConsumerManager _powerManager;
	private RobotSupplyCapManager _supplyManager;
	
	private int _yearsCounted;
	private int _monthsRemaining;
	
	public Color _gainMoneyColor;
	public Color _loseMoneyColor;
	
	public Color _gainResearchColor;
	public Color _loseResearchColor;
	
	/// <summary>
	/// These hold the last values shown. Text is rebuilt only when the live value differs, and the
	/// same comparison picks the colour.
	/// </summary>
	private int _cachedMoneyValue;
	private int _cachedResearchValue;
	
	/// <summary>
	/// Colour units per second added to each channel while fading. At 1.0, a fully black text
	/// reaches white in one second.
	/// </summary>
	public float _changeColorSpeed = 1.0f;
	
	void Start () {
		_playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
		_powerManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
		_supplyManager = Camera.main.transform.GetComponent<RobotSupplyCapManager>();
	}
	
	void FixedUpdate () {
		
		// Both cached values start at zero, so a first value of zero writes no text until it
		// changes.
		if (_cachedMoneyValue != _playerMoney._money)
		{
			if (_playerMoney._money > _cachedMoneyValue)
			{
				_moneyText.color = _gainMoneyColor;
			}
			else if (_playerMoney._money < _cachedMoneyValue)
			{
				_moneyText.color = _loseMoneyColor;
			}
			
			_moneyText.text = _playerMoney._money.ToString("N0");
			_moneyTextBack.text = _moneyText.text;
			_cachedMoneyValue = _playerMoney._money;
		}
		
		if (_cachedResearchValue != _playerMoney._researchMoney)
		{
			if (_playerMoney._researchMoney > _cachedResearchValue)
			{
				_researchText.color = _gainResearchColor;
			}
			else if (_playerMoney._researchMoney < _cachedResearchValue)
			{
				_researchText.color = _loseResearchColor;
			}
			_researchText.text = _playerMoney._researchMoney.ToString("N0");
			_researchTextBack.text = _researchText.text;
			_cachedResearchValue = _playerMoney._researchMoney;
		}
		
		// Non-negative money raises each channel by fixedDeltaTime times _changeColorSpeed until
		// all three reach 1. The sum is not clamped, so a channel may end slightly above 1.
		if (_cachedMoneyValue >= 0)
		{
			if (_moneyText.color.r < 1.0f || _moneyText.color.g < 1.0f || _moneyText.color.b < 1.0f)
			{
				_moneyText.color = _moneyText.color + new Color(Time.fixedDeltaTime * _changeColorSpeed,Time.fixedDeltaTime * _changeColorSpeed,Time.fixedDeltaTime * _changeColorSpeed);
			}
		}
		else
		{
			// Negative money steps each channel toward the loss colour, which overrides any gain
			// colour set above in the same step.
			_moneyText.color = new Color(FloatBlend(_moneyText.color.r,_loseMoneyColor.r), FloatBlend(_moneyText.color.g,_loseMoneyColor.g), FloatBlend(_moneyText.color.b,_loseMoneyColor.b));
		}
		
		// Research text fades back toward white whatever the sign of its value.
		if (_researchText.color.r < 1.0f || _researchText.color.g < 1.0f || _researchText.color.b < 1.0f)
		{
			_researchText.color = _researchText.color + new Color(Time.fixedDeltaTime * _changeColorSpeed,Time.fixedDeltaTime * _changeColorSpeed,Time.fixedDeltaTime * _changeColorSpeed);
		}
		
		// Splits months since the start into a year and a month. For example, 27 months gives year
		// 3 (27/12 = 2, plus 1) and month index 3, shown as APR or its translation.
		_yearsCounted = _powerManager._monthsCounted / 12;
		_yearsCounted = _yearsCounted + 1;
		_monthsRemaining = _powerManager._monthsCounted % 12;
		
		string month = IntMonthToString(_monthsRemaining);
		
		// Month abbreviations serve as keys into the root canvas translation table, and the
		// abbreviation itself is kept when no entry exists.
		if (transform.root.GetComponent<CanvasLoader>()._translationDict.ContainsKey(month))
		{
			month = transform.root.GetComponent<CanvasLoader>()._translationDict[month];
		}
		
		_yearText.text = month + " - Y" + _yearsCounted.ToString();	
		_yearTextBack.text = _yearText.text;	
	
		// Capacity is increaser count times supply per increaser, so 3 increasers of 5 show "n /
		// 15", where n is the number of robots in the dictionary.
		int supplyCount = _supplyManager._supplyCapIncreaserCount * _supplyManager._supplyPerSupplyCapIncreaser;
		_supplyText.text = _supplyManager._robotDict.Count.ToString() + " / " + supplyCount.ToString();
		_supplyTextBack.text = _supplyText.text;
	}
	
	/// <summary>
	/// Moves value1 one fade step toward value2 and clamps at value2, so it never overshoots. For
	/// example, 0.5 toward 0.2 with a step of 0.4 gives 0.2, not 0.1, and equal values come back
	/// unchanged.
	/// </summary>
	private float FloatBlend(float value1, float value2)
	{
		if (value1 < value2)
		{
			value1 += Time.fixedDeltaTime * _changeColorSpeed;
			if (value1 > value2)
			{
				value1 = value2;
			}
		}
		if (value1 > value2)
		{
			value1 -= Time.fixedDeltaTime * _changeColorSpeed;
			if (value1 < value2)
			{
				value1 = value2;
			}
		}
		
		return value1;
	}
	
	/// <summary>
	/// Maps 0 to 11 to three-letter month keys. Any other value gives an empty string.
	/// </summary>
	private string IntMonthToString(int month)
	{
		switch (month)
		{
		case 0:
			return "JAN";
		case 1:
			return "FEB";
		case 2:
			return "MAR";
		case 3:
			return "APR";
		case 4:
			return "MAY";
		case 5:
			return "JUN";
		case 6:
			return "JUL";
		case 7:
			return "AUG";
		case 8:
			return "SEP";
		case 9:
			return "OCT";
		case 10:
			return "NOV";
		case 11:
			return "DEC";
		default:
			return string.Empty;
		}
	}
}
