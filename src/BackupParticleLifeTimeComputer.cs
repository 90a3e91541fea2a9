using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the lifetimes of box particles whose owner (container, robot, train) may be gone, so they
/// still switch off when they finish. Keyed by the particle's transform instance ID.
/// </summary>
public class BackupParticleLifeTimeComputer : MonoBehaviour
{
	public Dictionary<int, BoxParticleLifeTime> _boxParticleDict = new Dictionary<int, BoxParticleLifeTime>();
	private List<int> _removeBoxParticleKeys = new List<int>();

	/// <summary>
	/// A finished particle leaves the dictionary, and one marked _destroyMeOnCompletion is
	/// destroyed with it.
	/// </summary>
	void Update()
	{
		if (_boxParticleDict.Count > 0)
		{
			// Keys are removed after the loop, because removing from a Dictionary while
			// enumerating it throws.
			_removeBoxParticleKeys.Clear();
			foreach (BoxParticleLifeTime boxParticle in _boxParticleDict.Values)
			{
				boxParticle.UpdateBehavior();
				if (boxParticle.gameObject.activeSelf == false)
				{
					_removeBoxParticleKeys.Add(boxParticle.transform.GetInstanceID());
					if (boxParticle._destroyMeOnCompletion)
					{
						Destroy(boxParticle.gameObject);
					}
				}
			}
			foreach (int boxParticleID in _removeBoxParticleKeys)
			{
				_boxParticleDict.Remove(boxParticleID);
			}
		}
	}
}
