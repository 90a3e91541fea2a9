/*
 * Shows how full a container is by sliding a plane up and down in proportion to _ItemAmount over
 * _maxItemAmount, and by giving that plane the material of the single item type held. The
 * _itemAmount and _singleItemType properties keep this state: a non-positive amount resets to zero
 * and clears the type, and a change of type picks the material. FillUpVisual moves the plane one
 * time-scaled step toward its target on each call, comparing heights in hundredths.
 * DestroyMyContent empties the container and drops the plane at once. Awake replays the serialized
 * type through the property so the material matches a loaded value.
 */
using UnityEngine;

public class BasicContainer : MonoBehaviour
{
	public bool _mineCartForceFakeVisual;
	public Train _myTrain;
	public GameObject _myUpParticle;
	public GameObject _myDownParticle;
	public int _maxItemAmount;
	public int _ItemAmount;
	public Transform _itemPlane;
	public float desiredHeight;
	public int desiredHeightIDTemp;
	public int currentHeightIDTemp;
	public float _maxHeight = 1f;
	public float _riseLowerSpeed = 0.1f;
	public float _minPlaneHeight;
	public MeshRenderer _testVisibilityRenderer;
	public GameObject _currentActiveParticle;
	public Transform _collisionPlane;
	public float _maxHeightCollisionPlane;
	public Renderer _matPlaneRend;
	public Material _coalOreMat;
	public Material _ironOreMat;
	public Material _goldOreMat;
	public Material _crudeOreMat;
	public Material _coalMat;
	public Material _ironMat;
	public Material _goldMat;
	public Material _oilMat;
	public Material _steelCubeMat;
	public Material _capacitorMat;
	public Material _goldFuelMat;
	public Material _greenGrassMat;
	public Material _redGrassMat;
	public Material _greenGrainMat;
	public Material _redGrainMat;
	public Material _grainMealMat;
	public Material _ethanolMat;
	public Material _ashMat;
	/// <summary>
	/// Position written to the item plane. Its y is what the step logic advances, and its x and z
	/// replace the plane's own; they stay zero unless set elsewhere.
	/// </summary>
	public Vector3 _setVectorCache = Vector3.zero;
	public float _maxPlaneHeight = 2f;
	public bool _togglesPlaneRenderer = true;
	/// <summary>
	/// Serialized backing for _singleItemType; assigning it directly skips the material swap.
	/// </summary>
	public string _SingleItemType = string.Empty;
	
	public void LoadFromSave()
	{
		string savedItemType = _SingleItemType;
		// Clearing the field first makes the setter see a change, since the setter does nothing
		// for an unchanged value. An empty saved type stays empty and applies no material.
		_SingleItemType = string.Empty;
		_singleItemType = savedItemType;
	}

	private void Awake()
	{
		LoadFromSave();
	}

	public int _itemAmount
	{
		get
		{
			return _ItemAmount;
		}
		set
		{
			_ItemAmount = value;
			// Writes to _ItemAmount bypass this clamp. Through the property, setting -3 stores 0
			// and clears the type.
			if (_ItemAmount <= 0)
			{
				_singleItemType = string.Empty;
				_ItemAmount = 0;
			}
		}
	}

	public int ConvertToIntID(float value)
	{
		// Truncates toward zero, so heights compare in hundredths: 0.537 and 0.539 both give 53.
		return (int)(value * 100f);
	}

	public void InitializeFillUpVisual()
	{
		// Sets only the cached y; the plane moves when FillUpVisual or DestroyMyContent writes the
		// cache. With heights 0 to 2 and 50 of 100 items, the y is -0.01 + 1.99 * 0.5 = 0.985.
		_setVectorCache = new Vector3(0f, Mathf.Clamp(_minPlaneHeight - 0.01f + ((_maxPlaneHeight - _minPlaneHeight - 0.01f) * (float)_ItemAmount / (float)_maxItemAmount), _minPlaneHeight - 0.01f, _maxPlaneHeight), 0f);
	}

	public void DestroyMyContent()
	{
		_itemAmount = 0;
		if (_itemPlane != null)
		{
			if (_mineCartForceFakeVisual)
			{
				// The amount was just zeroed, so the ratio is 0 and the 0.7 bump cannot apply. The
				// target is _minPlaneHeight - 0.01.
				float num = (float)_ItemAmount / (float)_maxItemAmount;
				if (num < 0.6f && num > 0.1f)
				{
					num = 0.7f;
				}
				desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp(_minPlaneHeight - 0.01f + ((_maxPlaneHeight - _minPlaneHeight - 0.01f) * num), _minPlaneHeight - 0.01f, _maxPlaneHeight));
			}
			else
			{
				desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp(_minPlaneHeight - 0.01f + ((_maxPlaneHeight - _minPlaneHeight - 0.01f) * (float)_ItemAmount / (float)_maxItemAmount), _minPlaneHeight - 0.01f, _maxPlaneHeight));
			}
			currentHeightIDTemp = ConvertToIntID(_itemPlane.transform.localPosition.y);
			_setVectorCache.y = _minPlaneHeight - 0.01f;
			// Snaps straight to the bottom rather than stepping. For a non-negative
			// _minPlaneHeight, the check below then hides the renderer, because the amount is
			// zero.
			_itemPlane.transform.localPosition = _setVectorCache;
			if (_togglesPlaneRenderer)
			{
				if (_itemPlane.transform.localPosition.y < _minPlaneHeight * 1.01f)
				{
					_matPlaneRend.enabled = false;
				}
				else
				{
					_matPlaneRend.enabled = true;
				}
				if (_itemAmount > 0 || _ItemAmount > 0)
				{
					_matPlaneRend.enabled = true;
				}
			}
		}
	}

	public void FillUpVisual()
	{
		if (_myTrain == null)
		{
			// Without a train the bottom sits 0.01 below _minPlaneHeight; the train branch uses
			// 0.02.
			desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp(_minPlaneHeight - 0.01f + ((_maxPlaneHeight - _minPlaneHeight - 0.01f) * (float)_ItemAmount / (float)_maxItemAmount), _minPlaneHeight - 0.01f, _maxPlaneHeight));
			currentHeightIDTemp = ConvertToIntID(_itemPlane.transform.localPosition.y);
			// Moves one step of deltaTime * _riseLowerSpeed per call. At the default 0.1 and 60
			// frames a second, a step is about 0.0017, which is under the 0.01 bucket, so the
			// plane stops within the target's hundredth.
			if (currentHeightIDTemp < desiredHeightIDTemp)
			{
				_setVectorCache.y += Time.deltaTime * _riseLowerSpeed;
				_itemPlane.transform.localPosition = _setVectorCache;
			}
			else if (currentHeightIDTemp > desiredHeightIDTemp)
			{
				_setVectorCache.y -= Time.deltaTime * _riseLowerSpeed;
				_itemPlane.transform.localPosition = _setVectorCache;
			}
			if (_togglesPlaneRenderer)
			{
				// Hides the plane once it is less than 1% above the minimum, unless any items
				// remain, which forces it on.
				if (_itemPlane.transform.localPosition.y < _minPlaneHeight * 1.01f)
				{
					_matPlaneRend.enabled = false;
				}
				else
				{
					_matPlaneRend.enabled = true;
				}
				if (_itemAmount > 0 || _ItemAmount > 0)
				{
					_matPlaneRend.enabled = true;
				}
			}
		}
		else if (!_myTrain._requiresReparent)
		{
			// This branch runs only while the train does not need reparenting; otherwise the plane
			// holds still. Fill ratios strictly between 0.1 and 0.7 display as 0.725. With heights
			// 0 to 2, a ratio of 0.3 aims at -0.02 + 1.98 * 0.725 = 1.4155, which is ID 141.
			if (_mineCartForceFakeVisual)
			{
				float num = (float)_ItemAmount / (float)_maxItemAmount;
				if (num < 0.7f && num > 0.1f)
				{
					num = 0.725f;
				}
				desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp(_minPlaneHeight - 0.02f + ((_maxPlaneHeight - _minPlaneHeight - 0.02f) * num), _minPlaneHeight - 0.02f, _maxPlaneHeight));
			}
			else
			{
				desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp(_minPlaneHeight - 0.02f + ((_maxPlaneHeight - _minPlaneHeight - 0.02f) * (float)_ItemAmount / (float)_maxItemAmount), _minPlaneHeight - 0.02f, _maxPlaneHeight));
			}
			currentHeightIDTemp = ConvertToIntID(_itemPlane.transform.localPosition.y);
			// Writes the markers B, C and D to the main camera's DragSelecter at three points in
			// this branch. Each write needs Camera.main to carry that component.
			Camera.main.transform.GetComponent<DragSelecter>()._mcContainerTest = "B";
			if (currentHeightIDTemp < desiredHeightIDTemp)
			{
				_setVectorCache.y += Time.deltaTime * _riseLowerSpeed;
				_itemPlane.transform.localPosition = _setVectorCache;
				// The collision plane only rises here. It stops before a step would reach
				// _maxHeightCollisionPlane.
				if (_collisionPlane != null && _collisionPlane.transform.localPosition.y + Time.deltaTime * _riseLowerSpeed < _maxHeightCollisionPlane)
				{
					_collisionPlane.transform.localPosition = new Vector3(_collisionPlane.transform.localPosition.x, _collisionPlane.transform.localPosition.y + (Time.deltaTime * _riseLowerSpeed), _collisionPlane.transform.localPosition.z);
				}
			}
			else if (currentHeightIDTemp > desiredHeightIDTemp)
			{
				_setVectorCache.y -= Time.deltaTime * _riseLowerSpeed;
				_itemPlane.transform.localPosition = _setVectorCache;
			}
			Camera.main.transform.GetComponent<DragSelecter>()._mcContainerTest = "C";
			if (_togglesPlaneRenderer)
			{
				// Unlike the no-train branch, this hides the plane only below _minPlaneHeight
				// itself, without the 1% margin.
				if (_itemPlane.transform.localPosition.y < _minPlaneHeight)
				{
					_matPlaneRend.enabled = false;
				}
				else
				{
					_matPlaneRend.enabled = true;
				}
				if (_ItemAmount > 0 || _itemAmount > 0)
				{
					_matPlaneRend.enabled = true;
				}
			}
			Camera.main.transform.GetComponent<DragSelecter>()._mcContainerTest = "D";
		}
	}

	public string _singleItemType
	{
		get
		{
			return _SingleItemType;
		}
		set
		{
			// Only a changed value acts. When a renderer exists, it is re-enabled and, for a
			// listed name, given that material; unlisted names, including empty, keep the old
			// material. The field updates even when there is no renderer.
			if (!(value == _SingleItemType))
			{
				if (_matPlaneRend != null)
				{
					_matPlaneRend.enabled = true;
					switch (value)
					{
					case "Coal Ore":
						_matPlaneRend.material = _coalOreMat;
						break;
					case "Iron Ore":
						_matPlaneRend.material = _ironOreMat;
						break;
					case "Gold Ore":
						_matPlaneRend.material = _goldOreMat;
						break;
					case "Crude Oil":
						_matPlaneRend.material = _crudeOreMat;
						break;
					case "Coal":
						_matPlaneRend.material = _coalMat;
						break;
					case "Iron":
						_matPlaneRend.material = _ironMat;
						break;
					case "Gold":
						_matPlaneRend.material = _goldMat;
						break;
					case "Oil":
						_matPlaneRend.material = _oilMat;
						break;
					case "Steel Plates":
						_matPlaneRend.material = _steelCubeMat;
						break;
					case "Capacitors":
						_matPlaneRend.material = _capacitorMat;
						break;
					case "Gold Fuel":
						_matPlaneRend.material = _goldFuelMat;
						break;
					case "Green Grass":
						_matPlaneRend.material = _greenGrassMat;
						break;
					case "Red Grass":
						_matPlaneRend.material = _redGrassMat;
						break;
					case "Green Grain":
						_matPlaneRend.material = _greenGrainMat;
						break;
					case "Red Grain":
						_matPlaneRend.material = _redGrainMat;
						break;
					case "Grain Meal":
						_matPlaneRend.material = _grainMealMat;
						break;
					case "Ethanol":
						_matPlaneRend.material = _ethanolMat;
						break;
					case "Ash":
						_matPlaneRend.material = _ashMat;
						break;
					}
				}
				_SingleItemType = value;
			}
		}
	}
}
