/*
 * A Robot that, on each fixed update while no action is running, requests a target and then
 * pursues it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheapAllPurposeRobot : Robot 
{
	void Start () 
	{
		StartupFunction();
		_goalManager = Camera.main.transform.GetComponent<GoalManager>();
	}

	public override void FixedUpdateBehavior()
	{
		if(_doingAction == false)
		{
			RequestTarget();
			PursueTarget();
		}
	}

	public GameObject _testSpamCheckObject;

	private void SpamPathCheck(int repeatNumber)
	{
		// Calls CanGoPosition repeatNumber times; zero or a negative count does nothing.
		for (; repeatNumber >  0; repeatNumber--)
		{
			CanGoPosition(_testSpamCheckObject.transform.position);
		}
	}
}
