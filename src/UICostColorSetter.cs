/*
 * Colours a price label, and an optional money symbol, by whether the player can afford it. The
 * cost is parsed once from the label's own text and compared every frame with PlayerMoney on the
 * main camera. _isHaveEnoughMoneyColor records the colour currently applied, so colours are
 * written only when affordability changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICostColorSetter : MonoBehaviour
{
	private Text _myTextElement;

	private int _myIntValue;

	public Color _haveEnoughMoneyColor;

	public Color _notHaveMoneyColor;

	/// <summary>
	/// Starts true, so an affordable label keeps its authored colour until money drops below the
	/// cost.
	/// </summary>
	private bool _isHaveEnoughMoneyColor = true;

	private PlayerMoney _playerMoney;

	public Image _moneySymbol;

	private void Awake()
	{
		this._myTextElement = base.transform.GetComponent<Text>();
		// Apart from thousands commas, the label must hold a plain integer: "1,250" becomes 1250.
		// Any other character makes int.Parse throw.
		string text = this._myTextElement.text.Replace(",", string.Empty);
		this._myIntValue = int.Parse(text);
		// Without a PlayerMoney on the main camera, _playerMoney stays null and neither Start nor
		// Update ever recolours.
		if (Camera.main.transform.GetComponent<PlayerMoney>() != null)
		{
			this._playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
			if (this._playerMoney._money >= this._myIntValue)
			{
				this._isHaveEnoughMoneyColor = true;
			}
		}
	}

	private void Start()
	{
		if (this._playerMoney != null)
		{
			// This is the same check Update runs, done once here so the colour is right on the
			// first frame.
			if (this._playerMoney._money < this._myIntValue)
			{
				if (this._isHaveEnoughMoneyColor)
				{
					this._isHaveEnoughMoneyColor = false;
					this._myTextElement.color = this._notHaveMoneyColor;
					if (this._moneySymbol != null)
					{
						this._moneySymbol.color = this._notHaveMoneyColor;
					}
				}
			}
			else if (!this._isHaveEnoughMoneyColor)
			{
				this._isHaveEnoughMoneyColor = true;
				this._myTextElement.color = this._haveEnoughMoneyColor;
				if (this._moneySymbol != null)
				{
					this._moneySymbol.color = this._haveEnoughMoneyColor;
				}
			}
		}
	}

	private void Update()
	{
		if (this._playerMoney != null)
		{
			if (this._playerMoney._money < this._myIntValue)
			{
				if (this._isHaveEnoughMoneyColor)
				{
					this._isHaveEnoughMoneyColor = false;
					this._myTextElement.color = this._notHaveMoneyColor;
					if (this._moneySymbol != null)
					{
						this._moneySymbol.color = this._notHaveMoneyColor;
					}
				}
			}
			else if (!this._isHaveEnoughMoneyColor)
			{
				this._isHaveEnoughMoneyColor = true;
				this._myTextElement.color = this._haveEnoughMoneyColor;
				if (this._moneySymbol != null)
				{
					this._moneySymbol.color = this._haveEnoughMoneyColor;
				}
			}
		}
	}
}
