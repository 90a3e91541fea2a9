using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a price table per fruit name; prices are not read or set here.
/// </summary>
public class StockMarket : MonoBehaviour
{
	private Dictionary<string, float> _fruitToPriceDict = new Dictionary<string, float>();

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
