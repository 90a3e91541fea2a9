/*
 * A serializable struct that pairs a RuntimePlatform with size, iteration, downsample and maximum
 * update-rate values, so Unity can store it as a field.
 */
using UnityEngine;

namespace LeTai.Asset.TranslucentImage.Demo
{
[System.Serializable]
public struct Preset
{
	public RuntimePlatform platform;

	public float                  size;
	public int                    iteration;
	public int                    downsample;
	public float                  maxUpdateRate;
}
}
