/*
 * A component with one public method, EnterTunnelExit, whose body is empty, so calling it has no
 * effect.
 */
using UnityEngine;

public class TruckTunnelExit : MonoBehaviour
{
	public void EnterTunnelExit()
	{
	}
}
