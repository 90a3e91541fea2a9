/*
 * Shows one resource icon per slot: SetActiveResource hides the icon shown last, maps the resource
 * name to one of the Image fields and shows that one instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResourceDisplay : MonoBehaviour
{
	public Image _cachedResource;
	public Image _empty;
	public Image _coalOre;
	public Image _ironOre;
	public Image _goldOre;
	public Image _crudeOil;
	public Image _redGrass;
	public Image _greenGrass;
	public Image _coal;
	public Image _iron;
	public Image _gold;
	public Image _oil;
	public Image _redGrain;
	public Image _greenGrain;
	public Image _steelPlates;
	public Image _capacitors;
	public Image _goldFuel;
	public Image _ash;
	public Image _ethanol;
	public Image _grainMeal;
	
	/// <summary>
	/// Name matching is exact and case-sensitive, and the empty string selects the _empty image. An
	/// unrecognised name leaves _cachedResource unchanged, so the icon just hidden is shown again.
	/// </summary>
	public void SetActiveResource(string resourceName)
	{
		if (_cachedResource != null)
		{
			_cachedResource.transform.gameObject.SetActive(false);
		}
		
		switch (resourceName)
		{
			case "":
				_cachedResource = _empty;
			break;
			
			case "Coal Ore":
				_cachedResource = _coalOre;
			break;
			
			case "Iron Ore":
				_cachedResource = _ironOre;
			break;
			
			case "Gold Ore":
				_cachedResource = _goldOre;
			break;
			
			case "Crude Oil":
				_cachedResource = _crudeOil;
			break;
			
			case "Red Grass":
				_cachedResource = _redGrass;
			break;
			
			case "Green Grass":
				_cachedResource = _greenGrass;
			break;
			
			case "Coal":
				_cachedResource = _coal;
			break;
			
			case "Iron":
				_cachedResource = _iron;
			break;
			
			case "Gold":
				_cachedResource = _gold;
			break;
			
			case "Oil":
				_cachedResource = _oil;
			break;
			
			case "Red Grain":
				_cachedResource = _redGrain;
			break;
			
			case "Green Grain":
				_cachedResource = _greenGrain;
			break;
			
			case "Steel Plates":
				_cachedResource = _steelPlates;
			break;
			
			case "Capacitors":
				_cachedResource = _capacitors;
			break;
			
			case "Gold Fuel":
				_cachedResource = _goldFuel;
			break;
			
			case "Ash":
				_cachedResource = _ash;
			break;
			
			case "Ethanol":
				_cachedResource = _ethanol;
			break;
			
			case "Grain Meal":
				_cachedResource = _grainMeal;
			break;
		}
		
		// This null check covers a first call with an unknown name, when nothing is cached yet,
		// and any Image field left unassigned.
		if (_cachedResource != null)
		{
			_cachedResource.transform.gameObject.SetActive(true);
		}
	}
}
