/*
 * Keeps one settings panel in step with whichever building or vehicle object is selected, choosing
 * its behaviour by the string _myLoadType. LoadUIFromGO copies the object's state into the panel's
 * controls: resource selector highlights, the priority and on/off draggers, skip and crate count
 * texts, and yes/no status rows found by fixed child indices. SetAcceptedResourcesOfGO reads the
 * same controls back and writes them to the object's components, so it needs _myLoadedGO set by an
 * earlier load. AcceptedRESOURCEButtonCanChangeItemType tells whether a single-type storage may
 * switch item type. With no object loaded, both main methods hide the panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Uses _myLoadedGO and _myLoadType from UILoaderGeneral without declaring them. Every branch below
/// matches _myLoadType against an exact string, so a load type that matches no case leaves the
/// controls as they were.
/// </summary>
public class UIAcceptedResourcesLoader : UILoaderGeneral
{
	/// <summary>
	/// Info panel that the Container branch of LoadUIFromGO activates when the container is linked
	/// to an underground factory building.
	/// </summary>
	public GameObject _undergroundInfo;
	/// <summary>
	/// Never, minimum and maximum toggles for a claw bounce station. Their
	/// _selectionHighlight.enabled flags hold the state, copied from the station's _neverAllow,
	/// _minimumConcerned and _maximumConcerned on load and written back to them on save.
	/// </summary>
	public UIMinMaxNeverButton _neverButton;
	public UIMinMaxNeverButton _minButton;
	public UIMinMaxNeverButton _maxButton;
	/// <summary>
	/// Crate limits for a claw bounce station, shown as text. SetAcceptedResourcesOfGO reads them
	/// with int.Parse, which throws FormatException on anything but a plain integer.
	/// </summary>
	public Text _minCrateText;
	public Text _maxCrateText;

	/// <summary>
	/// Two-level hierarchy. Each child is a selection set, each grandchild a resource box, and the
	/// box's first child carries the selector button. Every selector loop walks sets, then boxes,
	/// and reads child 0 of each box without a check.
	/// </summary>
	public Transform _selectorCollection;
	/// <summary>
	/// Shared priority dragger. Its _currentPriority, from 0 to 3, is the value written to
	/// stations, and its local position shows which of the four buttons below is set.
	/// </summary>
	public UIPriorityDrag _priorityDragger;
	/// <summary>
	/// Each button's _mySetPos is where the dragger snaps for its level: off is 0, low 1, medium 2
	/// and high 3.
	/// </summary>
	public UIPriorityButton _highButton;
	public UIPriorityButton _mediumButton;
	public UIPriorityButton _lowButton;
	public UIPriorityButton _offButton;

	/// <summary>
	/// Gets the same reference as _myLoadedGO on every LoadUIFromGO call, including a null one.
	/// </summary>
	public GameObject _cachedGO;

	/// <summary>
	/// Backgrounds for the yes/no status rows: the red sprite goes behind NO and the dark sprite
	/// behind YES.
	/// </summary>
	public Sprite _redSprite;
	public Sprite _darkSprite;

	/// <summary>
	/// The selector highlight that was last switched on while loading a container, underground
	/// container or train silo. If no selector matched, it keeps its earlier value.
	/// </summary>
	public Image _cachedImage;
	/// <summary>
	/// Shows the item type an object holds or produces. Passing an empty string clears it.
	/// </summary>
	public UIResourceDisplay _containedResourceDisplay;

	/// <summary>
	/// Skip-every count. For transfer tubes without the option its parent row is hidden. The text
	/// is read back with int.Parse, so it must stay a plain integer.
	/// </summary>
	public Text _skipEveryText;

	/// <summary>
	/// _onOffDragger._onValue is the on/off state used by many load types. The _mySetPos of these
	/// two buttons gives the positions the dragger snaps to for off and on.
	/// </summary>
	public UIOnOffButton _offButtonSet;
	public UIOnOffButton _onButtonSet;
	public UIOnOffDrag _onOffDragger;

	public UIOnOffButton _swapDirectionASet;
	public UIOnOffButton _swapDirectionBSet;
	public UIOnOffDrag _swapDirectionDragger;

	/// <summary>
	/// Enabled when the loaded factory has no door and disabled when it has one.
	/// </summary>
	public Image _noDoorFactoryImage;

	/// <summary>
	/// Tells the UnloadStation save which control wins. True means the priority dragger overrides
	/// the destroy-all toggle; false means the toggle can force priority to 0.
	/// SetAcceptedResourcesOfGO resets it to false after use, and since it is public other
	/// components can raise it.
	/// </summary>
	public bool _clickedPriorityButton = false;


	/// <summary>
	/// Copies loadObject's state into the panel. _myLoadedGO and _cachedGO both take the argument
	/// first, so a null call clears them before hiding the panel. Branches fetch components with
	/// GetComponent and use them without null checks, so the object must carry what its load type
	/// expects.
	/// </summary>
	public override void LoadUIFromGO(GameObject loadObject)
	{
		_myLoadedGO =  loadObject;
		_cachedGO = loadObject;
		if(_myLoadedGO != null)
		{
			if(_myLoadType != "Factory")
			{
				UIOpenMenuCache _currentCache = transform.root.GetComponent<UIOpenMenuCache>();
				if(_currentCache != null)
				{
					if(_currentCache.transform.GetInstanceID() != transform.GetInstanceID())
					{
					}
				}
			}


			// Scratch values shared across branches. _containedString holds a storage's item type.
			// _poweredTest and _otherTest are reused for whatever two yes/no checks a branch
			// needs. _canResourceText points first at a status row's value text and then at its
			// label.
			List<String> _newResources = new List<String>();
			string _containedString = string.Empty;
			bool _poweredTest = false;
			bool _otherTest = false;
			Text _canResourceText;

			bool _onValue;

			TrackIDHolder _myHolder;
			switch (_myLoadType) 
			{
			// An empty accepted-resource dictionary is shown with every selector lit. Otherwise a
			// selector is lit only when its _myItemType is a key in the station's dictionary, and
			// all others are switched off.
			case "LoadStation":
				ConveyorUnloadingStation _myUnloadStation = loadObject.transform.GetComponent<ConveyorUnloadingStation> ();
				if (_myUnloadStation._acceptedResourceDict.Count == 0) {//reset

					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							_myButton._selectionHighlight.enabled = true;
						}
					}
				} else {
					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							if (_myUnloadStation._acceptedResourceDict.ContainsKey (_myButton._myItemType)) {
								_myButton._selectionHighlight.enabled = true;
							} else {
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}
			
				// Copies the station's report priority and snaps the dragger to the matching
				// button; for example, 2 moves it to _mediumButton._mySetPos. A value outside 0 to
				// 3 stays in _currentPriority but leaves the dragger where it was.
				_priorityDragger._currentPriority = _myUnloadStation._reportPriority;
				switch (_priorityDragger._currentPriority) {
				case 0:
					_priorityDragger.transform.localPosition = _offButton._mySetPos;
					_priorityDragger._currentPriority = 0;
					break;
				case 1:
					_priorityDragger.transform.localPosition = _lowButton._mySetPos;
					_priorityDragger._currentPriority = 1;
					break;
				case 2:
					_priorityDragger.transform.localPosition = _mediumButton._mySetPos;
					_priorityDragger._currentPriority = 2;
					break;
				case 3:
					_priorityDragger.transform.localPosition = _highButton._mySetPos;
					_priorityDragger._currentPriority = 3;
					break;
				}

				break;
			// The selected object here is a proxy: the TruckTrack lives on its
			// PlayerSelectionAndHover._myObject. Highlighting and priority follow the same rules
			// as LoadStation.
			case "PitStop":
				TruckTrack _myTruckTrack = loadObject.transform.GetComponent<PlayerSelectionAndHover>()._myObject.GetComponent<TruckTrack>();
				if (_myTruckTrack._acceptedResourceDict.Count == 0) {//reset

					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							_myButton._selectionHighlight.enabled = true;
						}
					}
				} else {
					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							if (_myTruckTrack._acceptedResourceDict.ContainsKey (_myButton._myItemType)) {
								_myButton._selectionHighlight.enabled = true;
							} else {
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}

				_priorityDragger._currentPriority = _myTruckTrack._reportPriority;
				switch (_priorityDragger._currentPriority) {
				case 0:
					_priorityDragger.transform.localPosition = _offButton._mySetPos;
					_priorityDragger._currentPriority = 0;
					break;
				case 1:
					_priorityDragger.transform.localPosition = _lowButton._mySetPos;
					_priorityDragger._currentPriority = 1;
					break;
				case 2:
					_priorityDragger.transform.localPosition = _mediumButton._mySetPos;
					_priorityDragger._currentPriority = 2;
					break;
				case 3:
					_priorityDragger.transform.localPosition = _highButton._mySetPos;
					_priorityDragger._currentPriority = 3;
					break;
				}

				break;

			// Shows the power connection in the row under child 4 and DetermineDiscountedMaster in
			// the row under child 2, plus the no-door warning. Marker strings are written to the
			// main camera's DragSelecter._factoryBuildTest between steps, so the last value
			// reached stays there.
			case "Factory":
				Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b1";
				FactoryBuilding _myFactoryBuilding = loadObject.transform.GetComponent<FactoryBuilding> ();
				_poweredTest = _myFactoryBuilding.transform.GetComponent<PowerConsumer>().DeterminePowerConnected();
				_otherTest = _myFactoryBuilding.transform.GetComponent<PowerConsumer>().DetermineDiscountedMaster();
				_canResourceText = transform.GetChild(4).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b2";
				// Status row pattern used throughout. Child 1 of a row is the value text, child 0
				// its label, and their parent holds the row's Image. YES gets the dark sprite and
				// white text. NO gets the red sprite, with the value and label both tinted (1,
				// 0.5, 0.5). The words come from the root CanvasLoader's _translationDict, which
				// must hold the keys YES and NO.
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.color = Color.white;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText = transform.GetChild(4).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b2a";
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b2b";
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText = transform.GetChild(4).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b3";
				// Points at the second row's value text before the door check, so the _otherTest
				// block below fills the row under child 2 rather than the one under child 4.
				_canResourceText = transform.GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if (_myFactoryBuilding._hasDoor) {
					_noDoorFactoryImage.enabled = false;
				} else {
					_noDoorFactoryImage.enabled = true;
				}

				if(_otherTest)
				{
					_canResourceText.color = Color.white;
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText = transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText = transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}


				Camera.main.transform.GetComponent<DragSelecter>()._factoryBuildTest = "5b4";

				break;

			// Single-type storage. When _resetItemTypeOnEmpty is set, the selector whose
			// _myItemType is empty is lit; the save path pairs that state with accepting all
			// transfer types. Otherwise the selector matching _singleItemType is lit. Every other
			// selector is switched off.
			case "Container":
				_containedString = _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType;
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty)
				{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();

							// The empty item type marks the selector that stands for no fixed
							// type. SetAcceptedResourcesOfGO treats choosing it as going back to
							// accept-all mode.
							if(_myButton._myItemType == string.Empty)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}else{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
							
							if(_myButton._myItemType == _containedString)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}

				// The contents display shows the type only while _ItemAmount is positive, so a
				// container that has a type but is empty displays nothing.
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount > 0)
				{
					_containedResourceDisplay.SetActiveResource( _containedString);
				}else{
					_containedResourceDisplay.SetActiveResource(string.Empty);
				}

				// _otherTest is cleared here and reused as the underground-link flag. All four
				// conditions must hold. The && order makes sure _currentFactoryBuilding is read
				// only after the AddContainerToUndergroundFactory lookup has been found non-null.
				_otherTest = false;
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._itemPlane != null && Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground &&
					_myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory>() != null && 
					_myLoadedGO.transform.GetComponent<AddContainerToUndergroundFactory>()._currentFactoryBuilding != null)
				{
					_undergroundInfo.gameObject.SetActive(true);
					transform.GetChild(0).GetChild(0).GetComponent<UIBackImageSwap>().SetActive(true);
					_otherTest = true;
				}

				// Without the link, only the back image swap under child 0/0 is switched off.
				if(!_otherTest)
				{
					transform.GetChild(0).GetChild(0).GetComponent<UIBackImageSwap>().SetActive(false);
				}

				
				break;
			// Same highlighting and contents display as Container, without the underground-link
			// check.
			case "UndergroundContainer":
				_containedString = _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType;
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty)
				{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();

							if(_myButton._myItemType == string.Empty)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}else{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
							
							if(_myButton._myItemType == _containedString)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}

				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount > 0)
				{
					_containedResourceDisplay.SetActiveResource( _containedString);
				}else{
					_containedResourceDisplay.SetActiveResource(string.Empty);
				}
				break;
			// Selectors follow the keys of the arm's _acceptedTransferTypes, and all are lit when
			// the dictionary is empty. After that, the skip count and the arm's _onValue fill the
			// skip text and the on/off dragger.
			case "TransferClaw":
				RobotArm _myArm = loadObject.transform.GetComponent<RobotArm>();
				if (_myArm._acceptedTransferTypes.Count == 0) {//reset

					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							_myButton._selectionHighlight.enabled = true;
						}
					}
				} else {
					foreach (Transform _selectionSet in _selectorCollection) {
						foreach (Transform _ResourceBox in _selectionSet) {
							UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild (0).GetComponent<UIButtonAcceptedResourcesSelector> ();
							if (_myArm._acceptedTransferTypes.ContainsKey (_myButton._myItemType)) {
								_myButton._selectionHighlight.enabled = true;
							} else {
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}

				// The skip count is written as plain integer text so the save path can parse it
				// back with int.Parse.
				_skipEveryText.text = _myArm._skipNumber.ToString ();
				if (_myArm._onValue) {
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				} else {
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;
			// Only on/off and the skip count. The skip text is filled even when
			// _hasSkipEveryOption is false, but its parent row is hidden then.
			case "TransferTube":
				TransferTubeSimple _myTube = loadObject.transform.GetComponent<TransferTubeSimple>();
				if (_myTube._onValue) {
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				} else {
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}

				_skipEveryText.text = _myTube._skipNumber.ToString ();
				if(!_myTube._hasSkipEveryOption)
				{
					_skipEveryText.transform.parent.gameObject.SetActive(false);
				}else{
					_skipEveryText.transform.parent.gameObject.SetActive(true);
				}
				break;
			// Shows the report priority with the same mapping as LoadStation, and shows
			// _destroysAllCrates on the on/off dragger. No selectors are touched for this type.
			case "UnloadStation":
				ConveyorUnloadingStation _myUnloadingStation = loadObject.transform.GetComponent<ConveyorUnloadingStation> ();
				_priorityDragger._currentPriority = _myUnloadingStation._reportPriority;
				switch (_priorityDragger._currentPriority) {
				case 0:
					_priorityDragger.transform.localPosition = _offButton._mySetPos;
					_priorityDragger._currentPriority = 0;
					break;
				case 1:
					_priorityDragger.transform.localPosition = _lowButton._mySetPos;
					_priorityDragger._currentPriority = 1;
					break;
				case 2:
					_priorityDragger.transform.localPosition = _mediumButton._mySetPos;
					_priorityDragger._currentPriority = 2;
					break;
				case 3:
					_priorityDragger.transform.localPosition = _highButton._mySetPos;
					_priorityDragger._currentPriority = 3;
					break;
				}
				if (_myUnloadingStation._destroysAllCrates) {
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				} else {
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;

			// Container-style highlighting, plus the on/off state of the TransferTubeSimple found
			// on the silo's child at index 4. That child order has to hold, or the GetComponent
			// result is null.
			case "Train Silo":
				_containedString = _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType;
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty)
				{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();

							if(_myButton._myItemType == string.Empty)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}else{
					foreach(Transform _selectionSet in _selectorCollection)
					{
						foreach(Transform _ResourceBox in _selectionSet)
						{
							UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
							
							if(_myButton._myItemType == _containedString)
							{
								_myButton._selectionHighlight.enabled = true;
								_cachedImage = _myButton._selectionHighlight;
							}else{
								_myButton._selectionHighlight.enabled = false;
							}
						}
					}
				}

				if(_myLoadedGO.transform.GetChild (4).GetComponent <TransferTubeSimple>()._onValue)
				{
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}

				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount > 0)
				{
					_containedResourceDisplay.SetActiveResource( _containedString);
				}else{
					_containedResourceDisplay.SetActiveResource(string.Empty);
				}
				break;
				
			// A single power row, under child 3, row 1.
			case "Drone Bay":
				_poweredTest = _myLoadedGO.transform.GetComponent<PowerConsumer>().DeterminePowerConnected();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				break;
				
			// Two rows: power under child 3/1 and DetermineDiscountedMaster under child 3/2. Then
			// it shows the produced resource's type and, under child 3/8, the manager's
			// _timeToNextResource as text.
			case "MiningRig":
				_poweredTest = _myLoadedGO.transform.GetComponent<PowerConsumer>().DeterminePowerConnected();
				_otherTest = _myLoadedGO.transform.GetComponent<PowerConsumer>().DetermineDiscountedMaster();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				_canResourceText = transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_otherTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				_containedResourceDisplay.SetActiveResource(_myLoadedGO.GetComponent<ResourceProducer>()._myResource._singleItemType);
				transform.GetChild(3).GetChild(8).GetChild(1).GetComponent<Text>().text = _myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource.ToString();
				break;
				
			// A single water row, taken from the first entry of _myPipes, which must exist. Row 7
			// shows the time to the next resource.
			case "OilDerrick":
				_otherTest = _myLoadedGO.transform.GetComponent<ResourceProducer>()._myPipes[0]._connectedWaterSupply;
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();

				if(_otherTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				_containedResourceDisplay.SetActiveResource(_myLoadedGO.GetComponent<ResourceProducer>()._myResource._singleItemType);
				transform.GetChild(3).GetChild(7).GetChild(1).GetComponent<Text>().text = _myLoadedGO.GetComponent<ResourceProducer>()._myManager._timeToNextResource.ToString();
				break;
				
			// Rows: attached water (1), a GREEN or RED label from _greenFarm (4), greenhouse
			// active (5). Row 6 shows _farmCreateResourceTime multiplied by 4; for example, 2.5 is
			// displayed as 10.
			case "Farm":
				_otherTest = _myLoadedGO.transform.GetComponent<Farm>().AttachedWater();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_otherTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				if(_myLoadedGO.transform.GetComponent < Farm>()._greenFarm)
				{
					transform.GetChild(3).GetChild(4).GetChild(1).GetComponent<Text>().text = transform.root.GetComponent<CanvasLoader>()._translationDict["GREEN"];

				}else{
					transform.GetChild(3).GetChild(4).GetChild(1).GetComponent<Text>().text = transform.root.GetComponent<CanvasLoader>()._translationDict["RED"];
				}
				// activeSelf reads only the greenhouse's own active flag, not whether its parents
				// are active. _attachedGreenhouse must be assigned.
				_otherTest = _myLoadedGO.transform.GetComponent<Farm>()._attachedGreenhouse.activeSelf;
				_canResourceText = transform.GetChild(3).GetChild(5).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_otherTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(5).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(5).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}

				transform.GetChild(3).GetChild(6).GetChild(1).GetComponent<Text>().text = (_myLoadedGO.GetComponent<Farm>()._myManager._farmCreateResourceTime*4.0f).ToString();
				break;
			// Power is read through FactoryPowerConsumer._myBuilding rather than from a
			// PowerConsumer on the object. Row 4 shows the string returned by
			// Refiner.UIGetResourceTime.
			case "Refiner":
				_poweredTest = _myLoadedGO.transform.GetComponent<FactoryPowerConsumer>()._myBuilding.DeterminePowerConnected();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				transform.GetChild(3).GetChild(4).GetChild(1).GetComponent<Text>().text = _myLoadedGO.GetComponent <Refiner>().UIGetResourceTime();
				break;

			// Only the power row, read the same way as for Refiner.
			case "Combiner":
				_poweredTest = _myLoadedGO.transform.GetComponent<FactoryPowerConsumer>()._myBuilding.DeterminePowerConnected();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				break;

			// Power and DetermineDiscountedMaster rows laid out as for MiningRig, with no resource
			// display.
			case "ResearchBay":
				_poweredTest = _myLoadedGO.transform.GetComponent<PowerConsumer>().DeterminePowerConnected();
				_otherTest = _myLoadedGO.transform.GetComponent<PowerConsumer>().DetermineDiscountedMaster();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				_canResourceText = transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_otherTest)
				{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText.color = Color.white;
					_canResourceText = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				break;
			// The holder stores a stop flag, so the dragger shows its inverse: a _stopValue of
			// false shows as on.
			case "MineCart":
				_myHolder = _myLoadedGO.transform.GetComponent<TrackIDHolder>();
				_onValue = !_myHolder._stopValue;

				if(_onValue){
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;
			case "ClawTrain":
				_myHolder = _myLoadedGO.transform.GetComponent<TrackIDHolder>();
				_onValue = !_myHolder._stopValue;
				
				if(_onValue){
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;
			// Row 0 shows free slots out of 30, computed as 30 minus the stocked boxes; 12 stocked
			// gives "18 / 30". Row 1 shows power from HasPower, and the on/off dragger follows
			// _onValue.
			case "CrateMaker":
				BoxCreator _myCreator = loadObject.transform.GetComponent<BoxCreator>();
				
				_canResourceText = transform.GetChild(3).GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				
				_canResourceText.text = (30 - _myCreator._currentlyStockedBoxes.Count).ToString()+" / 30";
				_poweredTest = _myCreator.HasPower();
				_canResourceText = transform.GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.color = Color.white;
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText = transform.GetChild(3).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				if(_myCreator._onValue)
				{
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;
			// On/off state lives on the root ClawTrack, looked up by this object's world position.
			// The skip number shown depends on PlayerSelectionAndHover flags: front is checked
			// first, then middle, and anything else uses back.
			case "ClawTrainPickup":
				if(loadObject.transform.root.GetComponent<ClawTrack>().GetOnPickupStationAtPoint(_myLoadedGO.transform.position))
				{
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._frontPickup)
				{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberFront.ToString();
				}else if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._middlePickup)
				{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberMiddle.ToString();
				}else{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberBack.ToString();
				}
				break;
			// Same as ClawTrainPickup, but queries the putdown station at this position.
			case "ClawTrainPutdown":
				if(loadObject.transform.root.GetComponent<ClawTrack>().GetOnPutdownStationAtPoint(_myLoadedGO.transform.position))
				{
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				}else{
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._frontPickup)
				{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberFront.ToString();
				}else if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._middlePickup)
				{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberMiddle.ToString();
				}else{
					_skipEveryText.text = loadObject.transform.root.GetComponent<ClawTrack>()._skipNumberBack.ToString();
				}
				break;
			// Shows on when GetAnyPutdownStationOn is true for the first track in the root
			// ClawTrackCollection. The _containedTracks list must hold at least one track.
			case "ClawTrainPutdownPitstop":
				if (loadObject.transform.root.GetComponent<ClawTrackCollection> ()._containedTracks [0].GetAnyPutdownStationOn ()) {
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				} else {
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				break;
			// A single row, under child 3/0, showing whether the root entrance's wire connection
			// is active.
			case "TrainTunnelEntrance":
				_poweredTest = loadObject.transform.root.GetComponent<BigTrainTunnelEntrance>()._myWire.DetermineConnectionActive();
				_canResourceText = transform.GetChild(3).GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>();
				if(_poweredTest)
				{
					_canResourceText.color = Color.white;
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _darkSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["YES"];
					_canResourceText = transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = Color.white;
				}else{
					_canResourceText.color = new Color(1f,0.5f,0.5f);
					_canResourceText.transform.parent.GetComponent<UnityEngine.UI.Image>().sprite = _redSprite;
					_canResourceText.text = transform.root.GetComponent<CanvasLoader>()._translationDict["NO"];
					_canResourceText = transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>();
					_canResourceText.color = new Color(1f,0.5f,0.5f);
				}
				break;
			// Only the contents display, set from the robot's GetMyBoxType.
			case "Robot":
				_containedResourceDisplay.SetActiveResource(_myLoadedGO.GetComponent<Robot>().GetMyBoxType());
				break;
			// On/off comes from _on. The three toggle highlights mirror the station's flags, and
			// both limits are shown as text for editing.
			case "ClawBounce":
				ClawTrackBounceStation _myBounceStation = loadObject.transform.GetComponent<ClawTrackBounceStation> ();
				if (_myBounceStation._on) {
					_onOffDragger._onValue = true;
					_onOffDragger.transform.localPosition = _onButtonSet._mySetPos;
				} else {
					_onOffDragger._onValue = false;
					_onOffDragger.transform.localPosition = _offButtonSet._mySetPos;
				}
				if (_myBounceStation._neverAllow) {
					_neverButton._selectionHighlight.enabled = true;
				} else {
					_neverButton._selectionHighlight.enabled = false;
				}
				if (_myBounceStation._minimumConcerned) {
					_minButton._selectionHighlight.enabled = true;
				} else {
					_minButton._selectionHighlight.enabled = false;
				}
				if (_myBounceStation._maximumConcerned) {
					_maxButton._selectionHighlight.enabled = true;
				} else {
					_maxButton._selectionHighlight.enabled = false;
				}
				_maxCrateText.text = _myBounceStation._maximumNumber.ToString ();
				_minCrateText.text = _myBounceStation._minimumNumber.ToString ();
				break;
				
			}
		}else{
			// With no object, the whole panel is hidden rather than left showing old values.
			transform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Writes the panel's current control states back to _myLoadedGO, using the same load-type
	/// strings and child layout as LoadUIFromGO. Types with no branch here, such as Factory,
	/// MiningRig or Farm, are display-only. With no object loaded, the panel hides itself.
	/// </summary>
	public override void SetAcceptedResourcesOfGO()
	{
		if(_myLoadedGO != null)
		{
			// Working values: a list for multi-select stations, a dictionary for the transfer
			// claw, one string for single-type storages, and the priority sent alongside the list.
			List<String> _acceptedResources = new List<String>();
			Dictionary<String,bool> _acceptedTransfers = new Dictionary<String,bool>();
			string _acceptString = string.Empty;
			int _myPriorityLevel = 0;

			switch (_myLoadType) 
			{
			// Collects every lit selector's item type, in hierarchy order. When none is lit, the
			// placeholder "emptyValue" is sent instead of an empty list. For example, lighting
			// types A and B sends [A, B] with the dragger's priority.
			case "LoadStation":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedResourcesSelector>();

						if(_myButton._selectionHighlight.enabled)
						{
							_acceptedResources.Add(_myButton._myItemType);
						}
					}
				}
				if(_acceptedResources.Count == 0)
				{
					_acceptedResources.Add("emptyValue");
				}
				_myPriorityLevel = _priorityDragger._currentPriority;
				_myLoadedGO.transform.GetComponent<ConveyorUnloadingStation>().SetPriorityAndType(_acceptedResources,_myPriorityLevel);
				break;
			// Same list rules as LoadStation, written to the TruckTrack behind the selection proxy
			// together with the report priority.
			case "PitStop":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedResourcesSelector>();
						
						if(_myButton._selectionHighlight.enabled)
						{
							_acceptedResources.Add(_myButton._myItemType);
						}
					}
				}
				if(_acceptedResources.Count == 0)
				{
					_acceptedResources.Add("emptyValue");
				}
				_myPriorityLevel = _priorityDragger._currentPriority;
				_myLoadedGO.transform.GetComponent<PlayerSelectionAndHover>()._myObject.GetComponent<TruckTrack>().SetItemTypeAndReportPriority(_acceptedResources,_myPriorityLevel);

				// If a truck occupies the track, AllLoadStationUnreport and then
				// AllLoadStationReport are called on it, after the new types and priority have
				// already been applied.
				if(_myLoadedGO.transform.GetComponent<PlayerSelectionAndHover>()._myObject.GetComponent<TruckTrack>()._currentlyOccupyingTruck != null )
				{
					_myLoadedGO.transform.GetComponent<PlayerSelectionAndHover>()._myObject.GetComponent<TruckTrack>()._currentlyOccupyingTruck.AllLoadStationUnreport();
					_myLoadedGO.transform.GetComponent<PlayerSelectionAndHover>()._myObject.GetComponent<TruckTrack>()._currentlyOccupyingTruck.AllLoadStationReport();
				}
				break;


			// Takes a lit selector's item type as the chosen type; break leaves the inner box loop
			// of the current set.
			case "Container":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
						if(_myButton._selectionHighlight.enabled)
						{
							_acceptString = _myButton._myItemType;
							break;
						}
					}
				}
				// A non-empty type locks the container to it: reset-on-empty is turned off,
				// _singleItemType is set, and the accepted types shrink to that one key. Clear
				// must come first, because Dictionary.Add throws ArgumentException if the key is
				// already present.
				if(_acceptString != string.Empty)
				{
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = false;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = _acceptString;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Add(_acceptString,true);
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}else{
					// No type chosen, or the empty selector lit: the container goes back to
					// accepting all types and resetting its type when empty. A stored type is
					// cleared right away only when _ItemAmount is 0, so a container still holding
					// items keeps its type. CreateEquillibrium runs on both paths after the
					// change.
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = true;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().AcceptAllTransferTypes();

					if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType != string.Empty && _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount == 0)
					{
						_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = string.Empty;
					}
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}
				break;
			case "UndergroundContainer":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
						if(_myButton._selectionHighlight.enabled)
						{
							_acceptString = _myButton._myItemType;
							break;
						}
					}
				}
				// Same locking and accept-all rules as Container.
				if(_acceptString != string.Empty)
				{
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = false;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = _acceptString;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Add(_acceptString,true);
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}else{
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = true;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().AcceptAllTransferTypes();
					if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType != string.Empty && _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount == 0)
					{
						_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = string.Empty;
					}
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}
				break;

			// Builds a new dictionary from the lit selectors. Dictionary.Add throws if two lit
			// selectors share an item type. "emptyValue" stands in when none is lit. The arm
			// receives a copy, then the parsed skip count, then the on/off state in _isOn rather
			// than the _onValue that the load path reads.
			case "TransferClaw":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedResourcesSelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedResourcesSelector>();
						if(_myButton._selectionHighlight.enabled)
						{
							_acceptedTransfers.Add(_myButton._myItemType,true);
						}
					}
				}

				if(_acceptedTransfers.Count == 0)
				{
					_acceptedTransfers.Add("emptyValue", true);
				}

				_myLoadedGO.transform.GetComponent<RobotArm>()._acceptedTransferTypes = new Dictionary<String, bool>(_acceptedTransfers);
				_myLoadedGO.transform.GetComponent<RobotArm>().SetSkipNumber(int.Parse(_skipEveryText.text));
				_myLoadedGO.transform.GetComponent<RobotArm>()._isOn = _onOffDragger._onValue;
				
				break;
			// Writes on/off into _isOn, then the skip count parsed from text. The parse runs even
			// when the skip row is hidden.
			case "TransferTube":
				_myLoadedGO.transform.GetComponent<TransferTubeSimple>()._isOn = _onOffDragger._onValue;
				_myLoadedGO.transform.GetComponent<TransferTubeSimple>().SetSkipNumber (int.Parse(_skipEveryText.text));
				break;
			// Only the on/off state is saved, into _isOn.
			case "CrateMaker":
				_myLoadedGO.transform.GetComponent<BoxCreator>()._isOn = _onOffDragger._onValue;
				break;
			// Sets on/off on the root ClawTrack at this object's position. The skip count goes to
			// the front, middle or back slot, checked in the same order used when loading.
			case "ClawTrainPickup":
				
				_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(_myLoadedGO.transform.position, _onOffDragger._onValue);

				if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._frontPickup)
				{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberFront(int.Parse(_skipEveryText.text));
				}else if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._middlePickup)
				{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberMiddle(int.Parse(_skipEveryText.text));
				}else{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberBack(int.Parse(_skipEveryText.text));
				}
				break;
			case "ClawTrainPutdown":
				
				_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(_myLoadedGO.transform.position, _onOffDragger._onValue);
				if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._frontPickup)
				{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberFront(int.Parse(_skipEveryText.text));
				}else if(_myLoadedGO.GetComponent<PlayerSelectionAndHover>()._middlePickup)
				{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberMiddle(int.Parse(_skipEveryText.text));
				}else{
					_myLoadedGO.transform.root.GetComponent<ClawTrack>().SetSkipNumberBack(int.Parse(_skipEveryText.text));
				}
				break;
			// One toggle covers the whole collection through SetOnOffTruckStop.
			case "ClawTrainPutdownPitstop":
				
				_myLoadedGO.transform.root.GetComponent<ClawTrackCollection>().SetOnOffTruckStop(_onOffDragger._onValue);
				break;


			// Resolves the clash between priority and destroy-all. With the dragger at 2 and the
			// toggle on: if no priority click was flagged, priority becomes 0 and destroy-all
			// true; if a priority click was flagged, priority stays 2 and destroy-all is forced
			// false. A priority of 0 after a click keeps the toggle's value.
			case "UnloadStation":

				if (!_clickedPriorityButton) {
					_myPriorityLevel = _priorityDragger._currentPriority;
					
					_myLoadedGO.transform.GetComponent<ConveyorUnloadingStation>()._destroysAllCrates = _onOffDragger._onValue;
					if (_onOffDragger._onValue) {
						_myPriorityLevel = 0;
					}

				} else {
					// The flag is reset so the next save defaults back to the toggle winning.
					_clickedPriorityButton = false;
					_myLoadedGO.transform.GetComponent<ConveyorUnloadingStation>()._destroysAllCrates = _onOffDragger._onValue;
				
				
					_myPriorityLevel = _priorityDragger._currentPriority;
					if (_myPriorityLevel > 0) {
						_myLoadedGO.transform.GetComponent<ConveyorUnloadingStation>()._destroysAllCrates = false;
					}
				}
				_myLoadedGO.transform.GetComponent<ConveyorUnloadingStation>().SetPriorityAndType (_acceptedResources, _myPriorityLevel);
				break;


			// Container rules, then the on/off state goes into _isOn of the TransferTubeSimple on
			// child index 4, the same child the load path reads.
			case "Train Silo":
				foreach(Transform _selectionSet in _selectorCollection)
				{
					foreach(Transform _ResourceBox in _selectionSet)
					{
						UIButtonAcceptedRESOURCESelector _myButton = _ResourceBox.GetChild(0).GetComponent<UIButtonAcceptedRESOURCESelector>();
						if(_myButton._selectionHighlight.enabled)
						{
							_acceptString = _myButton._myItemType;
							break;
						}
					}
				}
				if(_acceptString != string.Empty)
				{
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = false;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = _acceptString;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Add(_acceptString,true);
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}else{
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._resetItemTypeOnEmpty = true;
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._acceptedTransferTypes.Clear();
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().AcceptAllTransferTypes();
					
					if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType != string.Empty && _myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._ItemAmount == 0)
					{
						_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType = string.Empty;
					}
					
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>().CreateEquillibrium();
				}
				_myLoadedGO.transform.GetChild (4).GetComponent <TransferTubeSimple>()._isOn = _onOffDragger._onValue;
				break;

			// Each train in _containedTrains gets _playerForceStop set to the inverse of the
			// toggle, so off means stopped. SpreadStopValue is then given the same stop flag.
			case "MineCart":
				foreach(GameObject _item in _myLoadedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
				{
					_item.GetComponent<Train>()._playerForceStop = !_onOffDragger._onValue;
				}
				_myLoadedGO.transform.GetComponent<TrackIDHolder>().SpreadStopValue(!_onOffDragger._onValue);
				break;
			// Same as MineCart, but it sets the flag on each train's ClawTrain component.
			case "ClawTrain":
				foreach(GameObject _item in _myLoadedGO.transform.GetComponent<TrackIDHolder>()._containedTrains.Values)
				{
					_item.GetComponent<ClawTrain>()._playerForceStop = !_onOffDragger._onValue;
				}
				_myLoadedGO.transform.GetComponent<TrackIDHolder>().SpreadStopValue(!_onOffDragger._onValue);
				break;

			// On/off goes through SetOnValue, and the three flags copy the toggle highlights. The
			// maximum is parsed before the minimum, so a non-integer minimum text throws after
			// _maximumNumber has already been written.
			case "ClawBounce":
				ClawTrackBounceStation _bounceStation = _myLoadedGO.transform.GetComponent<ClawTrackBounceStation> ();
				if (_onOffDragger._onValue) {
					_bounceStation.SetOnValue (true);
				} else {
					_bounceStation.SetOnValue (false);
				}

				if (_neverButton._selectionHighlight.enabled) {
					_bounceStation._neverAllow = true;
				} else {
					_bounceStation._neverAllow = false;
				}
				if (_minButton._selectionHighlight.enabled) {
					_bounceStation._minimumConcerned = true;
				} else {
					_bounceStation._minimumConcerned = false;
				}
				if (_maxButton._selectionHighlight.enabled) {
					_bounceStation._maximumConcerned = true;
				} else {
					_bounceStation._maximumConcerned = false;
				}
				_bounceStation._maximumNumber = int.Parse (_maxCrateText.text);
				_bounceStation._minimumNumber = int.Parse (_minCrateText.text);
				break;
			}
		}else{
			// No object loaded: hide the panel instead of writing anything.
			transform.gameObject.SetActive(false);
		}
	
	}



	/// <summary>
	/// For Container, UndergroundContainer and Train Silo, returns true when the storage has no
	/// type yet, holds zero items, already has newItemType, or newItemType is empty. For example, a
	/// storage typed A holding 5 items refuses B but accepts A or the empty string. Every other
	/// load type, or a null object, returns false.
	/// </summary>
	public bool AcceptedRESOURCEButtonCanChangeItemType(string newItemType)
	{
		if(_myLoadedGO != null)
		{
			switch (_myLoadType) 
			{
			case "Container":
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == string.Empty ||
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._itemAmount == 0 || 
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == newItemType || 
					newItemType == string.Empty)
				{
					return true;
				}
				break;
			case "UndergroundContainer":
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == string.Empty ||
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._itemAmount == 0 || 
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == newItemType || 
					newItemType == string.Empty)
				{
					return true;
				}
				break;
			case "Train Silo":
				if(_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == string.Empty ||
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._itemAmount == 0 || 
					_myLoadedGO.transform.GetComponent <BasicContainerStandalone>()._singleItemType == newItemType || 
					newItemType == string.Empty)
				{
					return true;
				}
				break;
			}
		}

		return false;
	}
}
