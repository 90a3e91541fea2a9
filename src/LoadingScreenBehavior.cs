using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenBehavior : MonoBehaviour
{
	public SceneLoader _mySceneLoader;

	/// <summary>
	/// Progress is drawn by shrinking x scale to 1 − progress: 0.1 gives 0.9, full load gives 0.
	/// </summary>
	public RectTransform _loadBarShrink;

	public bool _beginLoad;

	bool _shouldExecuteShrink = true;

	float _loadValueCache;

	public Text _myTextTip;

	void Awake ()
	{
		_loadValueCache = 0.1f;
		if (_loadBarShrink != null)
		{
			_loadBarShrink.localScale = new Vector3 (1 - _loadValueCache, 1, 1);
		}

		if (_myTextTip != null)
		{
			GameObject _steamManagerObj = GameObject.FindGameObjectWithTag ("SteamManager");
			if (_steamManagerObj != null)
			{
				// The tip is read once here; without a tagged object the text stays unchanged.
				_myTextTip.text = _steamManagerObj.GetComponent<SteamManager> ()._currentGeneratedTip;
			}
		}
	}

	// Update is called once per frame ~loading bar
	void Update ()
	{
		if (_mySceneLoader != null && _beginLoad && _loadBarShrink != null && _shouldExecuteShrink)
		{
			// The float casts avoid integer division, so 3 of 10 gives 0.3, not 0.
			_loadValueCache = (float)_mySceneLoader._currentLoadCount / (float)_mySceneLoader._totalLoadCount;
			// The floor keeps the bar at least at 0.1 progress.
			if (_loadValueCache < 0.1f)
			{
				_loadValueCache = 0.1f;
			}
			_loadBarShrink.localScale = new Vector3 (1 - _loadValueCache, 1, 1);
		}
	}

	/// <summary>
	/// This sets progress below the usual 0.1 floor and stops Update from overwriting it.
	/// </summary>
	public void SetForLoadToMM()
	{
		_loadValueCache = 0.05f; //lock back to smallest possible value because we want this to auto load as quick as possible without pausing on its own.
		if (_loadBarShrink != null)
		{
			_loadBarShrink.localScale = new Vector3 (1 - _loadValueCache, 1, 1);
		}
		_shouldExecuteShrink = false; //We don't want anything to bother updating the loading bar
	}
}
