/*
 * Each frame, writes the main camera's PlayerMoney research money into the text field with group
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchBalanceUpdate : MonoBehaviour {
	public Text _updateField;
	void Update () {
		_updateField.text = Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney.ToString("N0");
	}
}
