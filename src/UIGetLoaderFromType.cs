/*
 * Returns the loading-station loader for the type "LoadingStation" and null for any other type.
 */
using UnityEngine;

public class UIGetLoaderFromType : MonoBehaviour
{
	public UILoaderGeneral _loadingStationLoader;

	public UILoaderGeneral GetLoader(string objectType)
	{
		if (!(objectType == "LoadingStation"))
		{
			return null;
		}
		return this._loadingStationLoader;
	}
}
