/*
 * Holds a single SteamManager reference that can be assigned in the Inspector.
 */
using UnityEngine;

public class CameraSteamManagerReference : MonoBehaviour {

	public SteamManager _manager;
}
