using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps every registered test nav agent from one FixedUpdate, in the order they registered.
/// </summary>
public class IterateMovers : MonoBehaviour {
	public List<TestNavAgent> _navAgents = new List<TestNavAgent>();

	private void FixedUpdate(){
		foreach (TestNavAgent navAgent in _navAgents) {
			navAgent.FixedUpdateBehavior ();
		}
	}
}
