/*
 * Drives goal bars from main-camera components. The revenue bar uses PowerConsumerManager's
 * recorded weight sold, and the optional deposit bar counts fully taken map resources. Awake
 * caches components and sets denominators, then Start and Update refresh the bars.
 */
using UnityEngine;

public class UIMedallionTopRUpdateProgress : MonoBehaviour {
	
	public GoalBarStretch _revenueGoalBar;
	public GoalBarStretch _depositGoalBar;
	
	public bool _grabsDenominatorOnAwake = true;
	private MarketSaturation _marketSat;
	private PlayerMoney _playerFunds;

	void Awake()
	{
		_marketSat = Camera.main.transform.GetComponent<MarketSaturation>();
		_playerFunds = Camera.main.transform.GetComponent<PlayerMoney>();
		
		if(_grabsDenominatorOnAwake)
		{
			_revenueGoalBar._myDenominator = _marketSat._badgeRevenueGoal;
		}
		if(_depositGoalBar != null)
		{
			_depositGoalBar._myDenominator = _marketSat._mapResources.Count;
		}
		UpdateBars();
	}
	// Use this for initialization
	void Start () {
		UpdateBars();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBars();
	}
	
	private void UpdateBars()
	{
		_revenueGoalBar.UpdateGoalProgress(Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold, null, false, true);
		
		if(_depositGoalBar != null)
		{
			int totalResourcesMaxed = 0;
			foreach(Resource res in _marketSat._mapResources)
			{
				// A resource counts once taken to or past its max; for example, 3 of 5 maxed gives
				// 3 over a denominator of 5.
				if(res._amountTaken >= res._amountTakeMax)
				{
					totalResourcesMaxed += 1;
				}
			}
			
			_depositGoalBar.UpdateGoalProgress(totalResourcesMaxed, null, false, false);
		}
	}
}
