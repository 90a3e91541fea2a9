/*
 * Component carrying one public tunnel-building flag that defaults to true.
 */
using UnityEngine;

public class CanBuildRockTag : MonoBehaviour {
	public bool _canBuildTunnel = true;

}
