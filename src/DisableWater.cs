/*
 * At Start, hides the water object on Direct3D 9 or 10 devices, judged from
 * SystemInfo.graphicsDeviceVersion.
 */
using UnityEngine;

public class DisableWater : MonoBehaviour {

	public GameObject _waterObject;

	// Use this for initialization
	void Start () {
		if (_waterObject != null) {
			// string.Contains is case-sensitive, so each capitalisation and spacing of the API
			// name is tested separately; any match disables the water.
			if (SystemInfo.graphicsDeviceVersion.Contains("Direct3D10") || SystemInfo.graphicsDeviceVersion.Contains("Direct3D 10") || SystemInfo.graphicsDeviceVersion.Contains("Directx 10") || SystemInfo.graphicsDeviceVersion.Contains("Directx10") ||
				SystemInfo.graphicsDeviceVersion.Contains("DirectX 10") || SystemInfo.graphicsDeviceVersion.Contains("DirectX10") || SystemInfo.graphicsDeviceVersion.Contains("Direct3D9") || SystemInfo.graphicsDeviceVersion.Contains("Direct3D 9" ) ||
				SystemInfo.graphicsDeviceVersion.Contains("Directx 9") || SystemInfo.graphicsDeviceVersion.Contains("Directx9") || SystemInfo.graphicsDeviceVersion.Contains("DirectX 9") || SystemInfo.graphicsDeviceVersion.Contains("DirectX9")) {
				_waterObject.gameObject.SetActive(false);
			}
		}
	}
}
