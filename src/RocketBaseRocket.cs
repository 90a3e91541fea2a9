/*
 * Animates a cargo rocket's round trip and pays the player for its load when it reaches the top.
 * Launch arms the flight; FixedUpdateBehavior is not a Unity message, so it runs only when invoked
 * each step. Each call it ignites and grows the flames, climbs to _maxHeight and calls Return to
 * sell the cargo and credit money. It then descends until landing resets every effect and sets
 * _myBase._rocketLanded. SetupRocket runs once from Awake to seed the cargo dictionary and
 * register with the RocketManager on the main camera, and OnDestroy queues the rocket in that
 * manager's removal dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class RocketBaseRocket : MonoBehaviour {

	public float _timeToLand;
	public AudioSource _launchLandAudio;
	public AudioClip _launchAudioClip;
	public AudioClip _landAudioClip;
	public AudioSource _rocketFlameAudio;
	public GameObject _rocketSelectCollider;
	public RocketContainer _myBase;
	public int _totalItemsContained = 0;
	/// <summary>
	/// After SetupRocket this holds one zero entry per item type, and Return sets each sold amount
	/// back to zero.
	/// </summary>
	public Dictionary<string, int> _itemTypeToAmountDict = new Dictionary<string, int>();
	public int _maxItems = 200;
	/// <summary>
	/// Guards SetupRocket, because adding the same item keys a second time would throw.
	/// </summary>
	private bool _alreadySetup = false;
	/// <summary>
	/// Velocities are applied per call of FixedUpdateBehavior and are not scaled by time, so 0.123
	/// moves the rocket 0.123 units per call.
	/// </summary>
	private float _maxUpVelocity = 0.123f;
	/// <summary>
	/// Added once per call below _completeAccelHeight; starting from rest, it takes 492 calls
	/// (0.123 / 0.00025) to reach the cap.
	/// </summary>
	private float _acceleration = 0.00025f;

	/// <summary>
	/// Cargo is valued as if it were 30% larger: 50 units become Mathf.RoundToInt(65.0) = 65 for
	/// pricing and saturation.
	/// </summary>
	private float _rocketIncreaseValueMult = 1.3f;


	//Rocket Values
	private float _maxHeight = 145f;
	private int _increaseAccelHeight = 30000;
	private float _increaseAccelMult = 8f;
	public bool _launching = false;
	public bool _returning = false;
	public float _upVelocity = 0f;
	private bool _forceStopAudio = false;
	private bool _initialLaunch = true;
	public GameObject _mainRocketFlame;
	public GameObject _mainRocketGroundSmokeFollowRocket;
	public GameObject _mainRocketSmokeTrail;
	public GameObject _mainRocketGroundSmoke;
	public GameObject _mainRocketLandSmoke;
	public GameObject _smallRocketFlame0;
	public GameObject _smallRocketGroundSmokeFollowRocket0;
	public GameObject _smallRocketSmokeTrail0;
	public Light _smallRocketLight0;
	public GameObject _smallRocketGroundSmoke0;
	public GameObject _smallRocketFlame1;
	public GameObject _smallRocketGroundSmokeFollowRocket1;
	public GameObject _smallRocketSmokeTrail1;
	public Light _smallRocketLight1;
	public GameObject _smallRocketGroundSmoke1;
	private float _turnOnRocketLandSmokeHeight = 5f;
	private float _modifyRocketFlamesHeight = 4f;
	private bool _startedModifyRocketFlames = false;

	/// <summary>
	/// Above this world height the rocket's renderers and effects switch off, and they are restored
	/// as it comes back down.
	/// </summary>
	private float _enableDisableShadowHeight = 100f;
	/// <summary>
	/// Below this local height the rocket accelerates on the way up and decelerates on the way
	/// down; above it, speed is pinned to _maxUpVelocity.
	/// </summary>
	private float _completeAccelHeight = 30f;
	public MeshRenderer _enableDisableRenderer;
	public MeshRenderer _enableDisableRendererDoor;

	public int _rocketSavedWithAmount = 0;

	public void SetupRocket()
	{
		if(!_alreadySetup)
		{
            _alreadySetup = true;
            _itemTypeToAmountDict.Add("Iron Ore", 0);
		_itemTypeToAmountDict.Add("Iron", 0);
		_itemTypeToAmountDict.Add("Coal Ore", 0);
		_itemTypeToAmountDict.Add("Coal", 0);
		_itemTypeToAmountDict.Add("Gold Ore", 0);
		_itemTypeToAmountDict.Add("Gold", 0);
		_itemTypeToAmountDict.Add("Crude Oil", 0);
		_itemTypeToAmountDict.Add("Oil", 0);
		_itemTypeToAmountDict.Add("Green Grass", 0);
		_itemTypeToAmountDict.Add("Green Grain", 0);
		_itemTypeToAmountDict.Add("Red Grass", 0);
		_itemTypeToAmountDict.Add("Red Grain", 0);
		_itemTypeToAmountDict.Add("Steel", 0);
		_itemTypeToAmountDict.Add("Steel Plates", 0);
		_itemTypeToAmountDict.Add("Super Conductors", 0);
		_itemTypeToAmountDict.Add("Capacitors", 0);
		_itemTypeToAmountDict.Add("Gold Fuel", 0);
		_itemTypeToAmountDict.Add("Oil Alloy", 0);
		_itemTypeToAmountDict.Add("Grain Meal", 0);
		_itemTypeToAmountDict.Add("Ethanol", 0);
		_itemTypeToAmountDict.Add("Carbon Fiber Rings", 0);
		_itemTypeToAmountDict.Add("Scrap Carbon", 0);
		_itemTypeToAmountDict.Add("Scrap Metal", 0);
		_itemTypeToAmountDict.Add("Ash", 0);

		// Raises the main flame's sorting order by 20, lowers the smoke trail by 20 and lowers the
		// follow smoke by 40, so the flame draws over its smoke.
		_mainRocketFlame.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder = _mainRocketFlame.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder + 20;
		_mainRocketSmokeTrail.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder = _mainRocketSmokeTrail.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder - 20;
		_mainRocketGroundSmokeFollowRocket.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder = _mainRocketGroundSmokeFollowRocket.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().sortingOrder - 40;

		// Keyed by instance ID; the _alreadySetup guard keeps this Add from repeating for the same
		// rocket.
		Camera.main.transform.GetComponent<RocketManager>()._rocketDict.Add(transform.GetInstanceID(), this);
		}
	}

	void Awake()
	{
		SetupRocket();
	}

	void OnDestroy()
	{
		// The rocket is queued in a separate removal dictionary rather than taken out of
		// _rocketDict here.
		Camera.main.transform.GetComponent<RocketManager>()._rocketRemoveDict.Add(transform.GetInstanceID(), this);
	}

	public void Launch()
	{
		_launchLandAudio.clip = _launchAudioClip;
		_launchLandAudio.Play();
		// The select collider stays hidden for the whole flight and is shown again only after
		// landing.
		_rocketSelectCollider.gameObject.SetActive(false);
		// Velocity starts at zero, and no movement happens until the main flame grows past 0.6 in
		// FixedUpdateBehavior.
		_upVelocity = 0f;
		_launching = true;
	}

	private void Return()
	{
		PlayerSale playerSale = Camera.main.transform.GetComponent<PlayerSale>();
		// Enumerates a copy so the loop can write zeros into the live dictionary without changing
		// the collection it is walking.
		Dictionary<string, int> tempDict = new Dictionary<string, int>(_itemTypeToAmountDict);
		MarketSaturation marketSat = Camera.main.transform.GetComponent<MarketSaturation>();
		int valueOfRocket = 0;
		int satValueOfRocket = 0;
		foreach(string iType in tempDict.Keys)
		{
			if(_itemTypeToAmountDict[iType] > 0)
			{
				// The price lookup receives the boosted amount, but its result is multiplied by
				// the raw amount: 50 Iron is priced as 65, then multiplied by 50.
				valueOfRocket += (marketSat.UpdateSatAndPriceNoSale(iType, Mathf.RoundToInt(_itemTypeToAmountDict[iType] * _rocketIncreaseValueMult), 0) * _itemTypeToAmountDict[iType]);
				marketSat.IncreaseWeeklyNoBonusIncome(iType, Mathf.RoundToInt(_itemTypeToAmountDict[iType] * _rocketIncreaseValueMult));
				// The crate count uses the boosted amount times the type's integer weight
				// multiplier.
				satValueOfRocket += Mathf.RoundToInt(_itemTypeToAmountDict[iType] * _rocketIncreaseValueMult) * marketSat.GetWeightMultInt(iType);
				_itemTypeToAmountDict[iType] = 0;
			}
		}
		PlayerMoney playerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
		PowerConsumerManager powerManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
		playerMoney._doingObjectDeletion = false;
		playerMoney._money += valueOfRocket;
		playerMoney._allTimeRevenue += valueOfRocket;
		powerManager._currentMonthRevenue += valueOfRocket;
		powerManager._currentMonthCratesSold += satValueOfRocket;
		_returning = true;
		_launching = false;
		_totalItemsContained = 0;
        _mainRocketSmokeTrail.gameObject.SetActive(false);
        _mainRocketGroundSmokeFollowRocket.gameObject.SetActive(false);
        _smallRocketGroundSmokeFollowRocket0.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
		_smallRocketGroundSmokeFollowRocket1.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
		_forceStopAudio = false;
		// Descent starts at full speed and holds it until the rocket drops below
		// _completeAccelHeight.
		_upVelocity = _maxUpVelocity;
	}

	public void FixedUpdateBehavior()
	{
		_rocketSavedWithAmount = 0;
		// These visibility checks run only while the rocket is moving, and the enabled-state tests
		// make each switch happen once per crossing of _enableDisableShadowHeight.
		if(_upVelocity > 0f)
		{
			if(transform.position.y > _enableDisableShadowHeight)
			{
				if(_enableDisableRenderer.enabled == true)
				{
					_enableDisableRenderer.enabled = false;
					_enableDisableRendererDoor.enabled = false;
					SetParticleActiveValue(false);
				}
			}
		}

		if(_upVelocity > 0f)
		{
			if(transform.position.y < _enableDisableShadowHeight)
			{
				if(_enableDisableRenderer.enabled == false && _returning)
				{
					_enableDisableRenderer.enabled = true;
					_enableDisableRendererDoor.enabled = true;
					SetParticleActiveValue(true);
				}
			}
		}

		if(_launching)
		{
			// _initialLaunch makes this effect setup run once per flight, and the landing branch
			// sets it back to true.
			if(_initialLaunch)
			{
				_initialLaunch = false;
				_mainRocketFlame.gameObject.SetActive(true);
				_mainRocketFlame.transform.localScale = Vector3.zero;
				_mainRocketSmokeTrail.gameObject.SetActive(true);

				_mainRocketGroundSmokeFollowRocket.gameObject.SetActive(true);
				_mainRocketGroundSmokeFollowRocket.transform.localScale = Vector3.one;
				_mainRocketLandSmoke.gameObject.SetActive(false);


				_smallRocketFlame1.gameObject.SetActive(true);
				_smallRocketFlame1.transform.localScale = Vector3.zero;
				_smallRocketSmokeTrail1.gameObject.SetActive(true);

				_smallRocketGroundSmokeFollowRocket1.gameObject.SetActive(true);
				_smallRocketGroundSmokeFollowRocket1.transform.localScale = Vector3.one;
				_smallRocketLight0.intensity = 0f;

				_smallRocketFlame0.gameObject.SetActive(true);
				_smallRocketFlame0.transform.localScale = Vector3.zero;
				_smallRocketSmokeTrail0.gameObject.SetActive(true);

				_smallRocketGroundSmokeFollowRocket0.gameObject.SetActive(true);
				_smallRocketGroundSmokeFollowRocket0.transform.localScale = Vector3.one;
				_smallRocketLight1.intensity = 0f;

				_rocketSelectCollider.gameObject.SetActive(false);
			}

			// The main flame grows by 0.375 per second of deltaTime and the flame audio volume
			// follows its scale, so full scale takes about 2.7 seconds.
			if(_mainRocketFlame.transform.localScale.x <= 1f)
			{
				_rocketFlameAudio.volume = _mainRocketFlame.transform.localScale.x;
				_mainRocketFlame.transform.localScale = new Vector3(_mainRocketFlame.transform.localScale.x + Time.deltaTime * 0.375f, _mainRocketFlame.transform.localScale.y + Time.deltaTime * 0.375f, _mainRocketFlame.transform.localScale.z + Time.deltaTime * 0.375f);
			}

			// The small flames grow by deltaTime/4, so they pass 0.2 after about 0.8 seconds, by
			// which time each light has risen to roughly 2.66 intensity.
			if(_smallRocketFlame0.transform.localScale.x <= 0.2f)
			{
				_smallRocketLight0.intensity += Time.deltaTime * 3.33f;
				_smallRocketLight1.intensity += Time.deltaTime * 3.33f;
				_smallRocketFlame0.transform.localScale = new Vector3(_smallRocketFlame0.transform.localScale.x + Time.deltaTime/4, _smallRocketFlame0.transform.localScale.y + Time.deltaTime/4, _smallRocketFlame0.transform.localScale.z + Time.deltaTime/4);
				_smallRocketFlame1.transform.localScale = new Vector3(_smallRocketFlame1.transform.localScale.x + Time.deltaTime/4, _smallRocketFlame1.transform.localScale.y + Time.deltaTime/4, _smallRocketFlame1.transform.localScale.z + Time.deltaTime/4);
			}

			bool ascended = false;
			if(transform.localPosition.y < _maxHeight)
			{
				// Ascent waits for the main flame to pass 0.6 scale, which takes about 1.6 seconds
				// of deltaTime after launch.
				if(_mainRocketFlame.transform.localScale.x > 0.6f)
				{
					transform.position += new Vector3(0, 1, 0) * _upVelocity;
					ascended = true;

					if(transform.localPosition.y < _completeAccelHeight)
					{
						_upVelocity += _acceleration;
						if(_upVelocity > _maxUpVelocity)
						{
							_upVelocity = _maxUpVelocity;
						}
					}
					else
					{
						_upVelocity = _maxUpVelocity;
					}
				}
			}

			// ascended is false here only when the climb was skipped this call, so reaching
			// _maxHeight triggers Return on the next call rather than on the one that crossed it.
			if(!ascended && transform.localPosition.y >= _maxHeight)
			{
				Return();
				_launchLandAudio.Stop();
			}
		}

		if(_returning)
		{
			if(transform.localPosition.y > 0f)
			{
				// The landing clip starts below 87 once the launch clip has been stopped at
				// Return; _forceStopAudio keeps it from restarting, and Return clears that flag
				// for the next flight.
				if(transform.localPosition.y < 87f && _launchLandAudio.isPlaying == false && _forceStopAudio == false)
				{
					_launchLandAudio.clip = _landAudioClip;
					_launchLandAudio.Play();
					_forceStopAudio = true;
				}

				transform.position -= new Vector3(0, 1, 0) * _upVelocity;

				// Speed falls by _acceleration per call in the last 30 units; starting from 0.123,
				// the rocket covers about 30.3 units before its speed would reach zero, which is
				// close to the height of this zone.
				if(transform.localPosition.y < _completeAccelHeight)
				{
					_upVelocity -= _acceleration;
				}
				else
				{
					_upVelocity = _maxUpVelocity;
				}

				// _startedModifyRocketFlames makes the landing smoke switch on once per descent.
				if(transform.localPosition.y < _turnOnRocketLandSmokeHeight)
				{
					if(_startedModifyRocketFlames == false)
					{
						_startedModifyRocketFlames = true;
						_mainRocketLandSmoke.gameObject.SetActive(true);
					}
				}

				// In the last 4 units the main flame shrinks by deltaTime/2 and its audio fades
				// with it, while the small flames shrink by deltaTime/6 and their lights dim.
				if(transform.localPosition.y < _modifyRocketFlamesHeight)
				{
					if(_mainRocketFlame.transform.localScale.x > 0f)
					{
						float decreaseAmount = Time.deltaTime/2;
						_mainRocketFlame.transform.localScale = new Vector3(_mainRocketFlame.transform.localScale.x - decreaseAmount, _mainRocketFlame.transform.localScale.y - decreaseAmount, _mainRocketFlame.transform.localScale.z - decreaseAmount);
						_rocketFlameAudio.volume = _mainRocketFlame.transform.localScale.x;

						if(_smallRocketFlame0.transform.localScale.x > 0f)
						{
							_smallRocketLight0.intensity -= Time.deltaTime * 2f;
							_smallRocketLight1.intensity -= Time.deltaTime * 2f;
							decreaseAmount = Time.deltaTime/6;
							_smallRocketFlame0.transform.localScale = new Vector3(_smallRocketFlame0.transform.localScale.x - decreaseAmount, _smallRocketFlame0.transform.localScale.y - decreaseAmount, _smallRocketFlame0.transform.localScale.z - decreaseAmount);
							_smallRocketFlame1.transform.localScale = new Vector3(_smallRocketFlame1.transform.localScale.x - decreaseAmount, _smallRocketFlame1.transform.localScale.y - decreaseAmount, _smallRocketFlame1.transform.localScale.z - decreaseAmount);
						}
					}
				}

				// These checks sit inside the y > 0 branch but after the move. The call that
				// carries the rocket to or below zero forces the flame to zero, so the next check
				// passes and the landing finishes in that same call.
				if(transform.localPosition.y <= 0f)
				{
					_mainRocketFlame.transform.localScale = Vector3.zero;
					_rocketFlameAudio.volume = 0f;
				}

				if(transform.localPosition.y <= 0f)
				{
					if(_mainRocketFlame.transform.localScale.x <= 0f)
					{
						_rocketSelectCollider.gameObject.SetActive(true);
						// Snaps the rocket to its base position, clears the flight flags and
						// resets every effect, so the next Launch starts from the same state.
						transform.localPosition = Vector3.zero;
						_returning = false;
						_launching = false;
						_myBase._rocketLanded = true;
						_startedModifyRocketFlames = false;
						_initialLaunch = true;
						_mainRocketFlame.gameObject.SetActive(false);
						_mainRocketFlame.transform.localScale = Vector3.zero;
						_mainRocketSmokeTrail.gameObject.SetActive(false);

						_mainRocketGroundSmokeFollowRocket.gameObject.SetActive(false);

						_smallRocketFlame1.gameObject.SetActive(false);
						_smallRocketFlame1.transform.localScale = Vector3.zero;
						_smallRocketSmokeTrail1.gameObject.SetActive(false);

						_smallRocketGroundSmokeFollowRocket1.gameObject.SetActive(false);
						_smallRocketGroundSmokeFollowRocket1.transform.localScale = Vector3.one;
						_smallRocketLight0.intensity = 0f;

						_smallRocketFlame0.gameObject.SetActive(false);
						_smallRocketFlame0.transform.localScale = Vector3.zero;
						_smallRocketSmokeTrail0.gameObject.SetActive(false);

						_smallRocketGroundSmokeFollowRocket0.gameObject.SetActive(false);
						_smallRocketGroundSmokeFollowRocket0.transform.localScale = Vector3.one;
						_smallRocketLight1.intensity = 0f;

						_rocketSelectCollider.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Toggles the flames, trails and small-rocket follow smoke together, leaving the main follow
	/// smoke and the ground smoke objects untouched.
	/// </summary>
	private void SetParticleActiveValue(bool value)
	{
		_mainRocketFlame.gameObject.SetActive(value);
		_mainRocketSmokeTrail.gameObject.SetActive(value);

		_smallRocketFlame1.gameObject.SetActive(value);
		_smallRocketSmokeTrail1.gameObject.SetActive(value);
		_smallRocketGroundSmokeFollowRocket1.gameObject.SetActive(value);

		_smallRocketFlame0.gameObject.SetActive(value);
		_smallRocketSmokeTrail0.gameObject.SetActive(value);
		_smallRocketGroundSmokeFollowRocket0.gameObject.SetActive(value);
	}
}
