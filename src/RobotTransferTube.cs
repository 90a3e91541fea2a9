/*
 * Pulls items one unit at a time into this tube's BasicContainer from a conveyor, standalone
 * container or track found behind it, then asks the GoalManager to have the stored item type
 * fetched. SetInputAndOutput must run first: it picks the source and links that source back to
 * this tube. QueryInput dispatches on the resulting _inputType string, and while that string is
 * still empty it moves nothing.
 */
using UnityEngine;

public class RobotTransferTube : TransferTubeSimple {

	private ConveyorTrigger _inputConveyor;
	private ConveyorTrigger _outputConveyor;
	private BasicContainerStandalone _inputContainer;
	private BasicContainerStandalone _outputContainer;
	private Track _inputTrack;
	private Track _outputTrack;

	private string _inputType = string.Empty;
	private string _outputType = string.Empty;
	private BasicContainer _myContainer;

	private Vector3 _inputLocation;
	private Vector3 _outputLocation;

	private GoalManager _goalManager;

	private ConveyorManagerRunner _myRunner;

	protected override void Awake()
	{
		_myContainer = transform.GetComponent<BasicContainer>();
		_goalManager = Camera.main.transform.GetComponent<GoalManager>();
		base.Awake();
	}
	
	public override void SetInputAndOutput()
	{
		_inputLocation = (transform.position - transform.forward);

		float dist = 0.3f;

		// Probes one unit behind the tube, since transform.forward has length 1, within a 0.3
		// radius; the first collider carrying a conveyor, container or track component wins, and
		// the rest are ignored.
		Collider[] cols = Physics.OverlapSphere(_inputLocation, dist, _conveyorMask + _containerMask + _trackMask);
		foreach(Collider col in cols)
		{
			ConveyorTrigger convT = col.transform.GetComponent<ConveyorTrigger>();
			if(convT != null)
			{
				_inputType = "conveyor";
				_inputConveyor = convT;
				_myRunner = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._conveyorManager;
				// The instance-ID check keeps repeated setup from adding this tube to the runner
				// twice.
				if(!_myRunner._robotTransferTubeDict.ContainsKey(transform.GetInstanceID()))
				{
					_myRunner._robotTransferTubeDict.Add(transform.GetInstanceID(), this);
				}
				break;
			}
			BasicContainerStandalone contS = col.transform.GetComponent<BasicContainerStandalone>();
			if(contS != null)
			{
				_inputType = "container";
				_inputContainer = contS;
				_inputContainer._outputTransferTube = this;
				break;
			}
			Track trk = col.transform.GetComponent<Track>();
			if(trk != null)
			{
				_inputType = "track";
				_inputTrack = trk;
				_inputTrack._transferTubeRobot = this;
				break;
			}
		}
	}

	public override void QueryInput(int callLevel = 0)
	{
		// Nothing is pulled once the container is full, but the request below still runs if the
		// container holds items.
		if(_myContainer._itemAmount < _myContainer._maxItemAmount)
		{
			if(_inputType == "conveyor")
			{
				if(_inputConveyor != null)
				{
					if(_inputConveyor._myItems.Count > 0)
					{
						Box fb = _inputConveyor._myItems[0].GetComponent<Box>();
						if(fb._hasItem)
						{
							_myContainer._itemAmount ++;
							_myContainer._singleItemType = fb._itemType;
							// The box stays on the conveyor but is marked empty, so the same item
							// cannot be taken again.
							fb._hasItem = false;
						}
					}
				}
			}
			else if(_inputType == "container")
			{
				if(_inputContainer != null)
				{
					if(_inputContainer._itemAmount > 0)
					{
						_myContainer._itemAmount ++;
						_inputContainer._ItemAmount --;
						_myContainer._singleItemType = _inputContainer._singleItemType;
					}
				}
			}
			else if(_inputType == "track")
			{
				if(_inputTrain != null)
				{
					if(_inputTrain._myContainer._itemAmount > 0)
					{
						_myContainer._itemAmount ++;
						_inputTrain._myContainer._itemAmount --;
						_myContainer._singleItemType = _inputTrain._myContainer._singleItemType;
						// Clearing _inputTrain before recursing means the nested call takes
						// nothing more from the track, and the raised callLevel keeps both calls
						// from making the GoalManager request.
						_inputTrain = null;
						callLevel ++;
						QueryInput(callLevel);
					}
				}
			}
		}

		if(_myContainer._itemAmount > 0 && callLevel == 0)
		{
			_goalManager.AddBringFromTypePriority(transform.gameObject, _myContainer._singleItemType, 1);
		}
	}
}
