/*
 * Turns gamepad-style axes and keys into clicks on a row of menu tabs, on the object buttons
 * inside the highlighted tab, on a delete button and on an options menu. All of it runs from
 * Update once per frame. While the "CopySelect" axis is held, the selection kind is read from a
 * DragSelecter on the main camera, and the tab and button mapped to that kind are opened. With
 * "Modifier" held, the left and right toggles cycle the tabs; without it they cycle the unlocked
 * buttons of the highlighted tab. No selection is stored here: each frame finds the current tab
 * and button again from whichever _selectionHighlight is enabled, and the previous-frame flags
 * turn held axes into one action per press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every action is a call to OnMouseClickBehavior on the chosen tab, button or menu. This component
/// only picks the target, and on later frames it learns the outcome by reading the targets'
/// _selectionHighlight flags.
/// </summary>
public class UIMenuToggle : MonoBehaviour 
{
	/// <summary>
	/// The tab order here is fixed, because the CopySelect mapping addresses indices 0 through 9
	/// directly. The list therefore needs at least ten entries, and each tab needs enough
	/// _mySelectObjectButtons for the highest index its cases use, such as index 8 in tab 1 and
	/// index 6 in tab 7. The order also sets the wrap-around when cycling with Modifier held. The
	/// list must not be empty, since the nothing-selected case clicks index 0 or Count - 1.
	/// </summary>
	public List<UIOpenMenu> _uiOpenMenuList = new List<UIOpenMenu>();
	/// <summary>
	/// Clicked on a fresh press of the Delete axis or key; it must be assigned before such a press
	/// reaches it.
	/// </summary>
	public UIDeleteButton _uiDeleteButton;
	/// <summary>
	/// Scratch index shared by every search in Update. It holds a tab index in the tab searches and
	/// a position in the filtered button list in the button searches. Every read follows a write in
	/// the same frame, so no value carries meaning from one frame to the next.
	/// </summary>
	int _currentIndex;

	/// <summary>
	/// Latch for the left toggle. It is set when a left press is acted on and cleared only at the
	/// end of Update, once the axis drops to 0.001 or below, so a held stick moves one step per
	/// press rather than one per frame. Tab and button cycling share this latch, so pressing or
	/// releasing Modifier while left is still held does not cause an extra step.
	/// </summary>
	bool _pressedLeftPreviousFrame;
	/// <summary>
	/// Same latch for the right toggle, shared in the same way by tab and button cycling.
	/// </summary>
	bool _pressedRightPreviousFrame;

	int _frameCounter = 0;
	int _frameCounterExceedValue = 5;

	/// <summary>
	/// Latch for delete. It is set after the delete button is clicked and cleared on the first
	/// frame where neither the Delete axis nor the Delete key registers.
	/// </summary>
	bool _pressedDeletePreviousFrame;

	/// <summary>
	/// Clicked when Escape goes down; it must be assigned before that happens.
	/// </summary>
	public UIOpenMenu _optionsMenu;
	
	// Update is called once per frame
	void Update () 
	{
		// CopySelect has no latch and is tested on every frame it is held. Each case clicks the
		// tab and the button only while their highlight is off, so if those clicks turn the
		// highlights on, later frames with the axis still held click nothing more.
		if (Input.GetAxisRaw ("CopySelect") > 0.0001f)
		{
			// Decides whether the target button may be clicked. Only the cases that read a
			// _lockImage change it, setting it to false while that lock's GameObject is active in
			// the hierarchy, so a locked button is skipped while its tab is still opened. Only one
			// case runs per frame, so it starts true for each.
			bool press = true;
			
			// The switch is a case-sensitive exact string match, and a kind not listed falls
			// through with no click. Spaces count, so "Drone Bay" and "Train Silo" must arrive
			// with their space. Camera.main must carry a DragSelecter; otherwise GetComponent
			// returns null and the call throws.
			switch (Camera.main.transform.GetComponent<DragSelecter>().SelectionBehaviorString())
			{
				// Tab 0 holds Robot, Drone Bay, ResearchBay and Factory at button indices 0, 1, 2
				// and 4. These cases have no lock check, so the button is clicked whenever its
				// highlight is off. In every case the tab is clicked before its button.
				case "Robot":
					
					if( !_uiOpenMenuList[0]._selectionHighlight.enabled ) { _uiOpenMenuList[0].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[0]._mySelectObjectButtons[0]._selectionHighlight.enabled ) { _uiOpenMenuList[0]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "Drone Bay":
					
					if( !_uiOpenMenuList[0]._selectionHighlight.enabled ) { _uiOpenMenuList[0].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[0]._mySelectObjectButtons[1]._selectionHighlight.enabled ) { _uiOpenMenuList[0]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "ResearchBay":
					
					if( !_uiOpenMenuList[0]._selectionHighlight.enabled ) { _uiOpenMenuList[0].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[0]._mySelectObjectButtons[2]._selectionHighlight.enabled ) { _uiOpenMenuList[0]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "Factory":
					
					if( !_uiOpenMenuList[0]._selectionHighlight.enabled ) { _uiOpenMenuList[0].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[0]._mySelectObjectButtons[4]._selectionHighlight.enabled ) { _uiOpenMenuList[0]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;
				// In tab 1, the transfer tube kinds use buttons 0 to 3 and the container kinds use
				// buttons 4 to 8, again with no lock check.
				case "TransferTubeT2D":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[0]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "TransferTubeD2T":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "TransferTubeD2D":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[2]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "TransferTubeD2D3":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[3]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;

				case "Container":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[4]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;
				case "BigContainer":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[5]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[5].OnMouseClickBehavior(); }
					break;
				case "ContainerUndergroundYellow":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[6]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[6].OnMouseClickBehavior(); }
					break;
				case "ContainerUndergroundBlue":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[7]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[7].OnMouseClickBehavior(); }
					break;
				case "ContainerUndergroundGreen":
					
					if( !_uiOpenMenuList[1]._selectionHighlight.enabled ) { _uiOpenMenuList[1].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[1]._mySelectObjectButtons[8]._selectionHighlight.enabled ) { _uiOpenMenuList[1]._mySelectObjectButtons[8].OnMouseClickBehavior(); }
					break;

				// Tab 2: PowerPole and PowerStation skip the lock check, while Pipe, PipeUpLevel
				// and WaterReservoir click their button only when it is unlocked.
				case "PowerPole":
					
					if( !_uiOpenMenuList[2]._selectionHighlight.enabled ) { _uiOpenMenuList[2].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[2]._mySelectObjectButtons[0]._selectionHighlight.enabled ) { _uiOpenMenuList[2]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "PowerStation":
					
					if( !_uiOpenMenuList[2]._selectionHighlight.enabled ) { _uiOpenMenuList[2].OnMouseClickBehavior(); }
					if( !_uiOpenMenuList[2]._mySelectObjectButtons[1]._selectionHighlight.enabled ) { _uiOpenMenuList[2]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "Pipe":
					
					if( !_uiOpenMenuList[2]._selectionHighlight.enabled ) { _uiOpenMenuList[2].OnMouseClickBehavior(); }
					// A null _lockImage means the button has no lock, and press stays true.
					// Otherwise the lock's activeInHierarchy decides, and that is also false when
					// any parent of the lock is inactive.
					if (_uiOpenMenuList[2]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[2]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					// When press is false the tab still opens, but the locked button is not
					// clicked.
					if( !_uiOpenMenuList[2]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[2]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "PipeUpLevel":
					
					if( !_uiOpenMenuList[2]._selectionHighlight.enabled ) { _uiOpenMenuList[2].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[2]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[2]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[2]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[2]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				case "WaterReservoir":
					
					if( !_uiOpenMenuList[2]._selectionHighlight.enabled ) { _uiOpenMenuList[2].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[2]._mySelectObjectButtons[4]._lockImage!=null){
						press = !_uiOpenMenuList[2]._mySelectObjectButtons[4]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[2]._mySelectObjectButtons[4]._selectionHighlight.enabled && press) { _uiOpenMenuList[2]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;
				// Tab 3 does not follow the order of these cases: CrateMaker is button 0,
				// MiningRig 1, Refiner 2, Combiner 3, OilRig 4 and LaunchPad 5.
				case "Refiner":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;

				case "CrateMaker":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "MiningRig":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "OilRig":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[4]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[4]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[4]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;
				case "Combiner":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				case "LaunchPad":
					
					if( !_uiOpenMenuList[3]._selectionHighlight.enabled ) { _uiOpenMenuList[3].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[3]._mySelectObjectButtons[5]._lockImage!=null){
						press = !_uiOpenMenuList[3]._mySelectObjectButtons[5]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[3]._mySelectObjectButtons[5]._selectionHighlight.enabled && press) { _uiOpenMenuList[3]._mySelectObjectButtons[5].OnMouseClickBehavior(); }
					break;

				// Tab 4 holds FarmGreen at button 0 and FarmRed at button 1.
				case "FarmGreen":
					
					if( !_uiOpenMenuList[4]._selectionHighlight.enabled ) { _uiOpenMenuList[4].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[4]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[4]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[4]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[4]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "FarmRed":
					
					if( !_uiOpenMenuList[4]._selectionHighlight.enabled ) { _uiOpenMenuList[4].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[4]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[4]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[4]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[4]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;

				// Tab 5 holds LoadStation at 0, UnloadStation at 1, Conveyor at 2 and TransferClaw
				// at 3.
				case "LoadStation":
					
					if( !_uiOpenMenuList[5]._selectionHighlight.enabled ) { _uiOpenMenuList[5].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[5]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[5]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[5]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[5]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "UnloadStation":
					
					if( !_uiOpenMenuList[5]._selectionHighlight.enabled ) { _uiOpenMenuList[5].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[5]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[5]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[5]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[5]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "Conveyor":
					
					if( !_uiOpenMenuList[5]._selectionHighlight.enabled ) { _uiOpenMenuList[5].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[5]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[5]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}	
					if( !_uiOpenMenuList[5]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[5]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "TransferClaw":
					
					if( !_uiOpenMenuList[5]._selectionHighlight.enabled ) { _uiOpenMenuList[5].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[5]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[5]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[5]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[5]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				// Tab 6 holds the mine cart pieces at buttons 0 to 2.
				case "MineCart":
					
					if( !_uiOpenMenuList[6]._selectionHighlight.enabled ) { _uiOpenMenuList[6].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[6]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[6]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[6]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[6]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "MineCartSMove":
					
					if( !_uiOpenMenuList[6]._selectionHighlight.enabled ) { _uiOpenMenuList[6].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[6]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[6]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[6]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[6]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "MineCartUpLevel":
					
					if( !_uiOpenMenuList[6]._selectionHighlight.enabled ) { _uiOpenMenuList[6].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[6]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[6]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[6]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[6]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;

				// Tab 7 has seven claw entries at buttons 0 to 6, so that tab needs at least seven
				// buttons.
				case "ClawTrain":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "ClawTrainTurn":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "ClawTrainUpLevel":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "ClawTrainPutdown":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				case "ClawTrainPickup":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[4]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[4]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[4]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;

				case "ClawTrainPutdownPitstop":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[5]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[5]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[5]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[5].OnMouseClickBehavior(); }
					break;
				case "ClawBounce":
					
					if( !_uiOpenMenuList[7]._selectionHighlight.enabled ) { _uiOpenMenuList[7].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[7]._mySelectObjectButtons[6]._lockImage!=null){
						press = !_uiOpenMenuList[7]._mySelectObjectButtons[6]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[7]._mySelectObjectButtons[6]._selectionHighlight.enabled && press) { _uiOpenMenuList[7]._mySelectObjectButtons[6].OnMouseClickBehavior(); }
					break;

				// Tab 8 holds the train track, "Train Silo" and tunnel pieces at buttons 0 to 4.
				case "TrainTrack":
					
					if( !_uiOpenMenuList[8]._selectionHighlight.enabled ) { _uiOpenMenuList[8].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[8]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[8]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[8]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[8]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "TrainTrackSMove":
					
					if( !_uiOpenMenuList[8]._selectionHighlight.enabled ) { _uiOpenMenuList[8].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[8]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[8]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[8]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[8]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "Train Silo":
					
					if( !_uiOpenMenuList[8]._selectionHighlight.enabled ) { _uiOpenMenuList[8].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[8]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[8]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[8]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[8]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "TrainTunnelEntrance":
					
					if( !_uiOpenMenuList[8]._selectionHighlight.enabled ) { _uiOpenMenuList[8].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[8]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[8]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[8]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[8]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				case "TrainTunnelExit":
					
					if( !_uiOpenMenuList[8]._selectionHighlight.enabled ) { _uiOpenMenuList[8].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[8]._mySelectObjectButtons[4]._lockImage!=null){
						press = !_uiOpenMenuList[8]._mySelectObjectButtons[4]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[8]._mySelectObjectButtons[4]._selectionHighlight.enabled && press) { _uiOpenMenuList[8]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;

				// Tab 9 is the highest index this mapping uses; it holds road, PitStop and tunnel
				// pieces at buttons 0 to 4.
				case "TruckRoad":
					
					if( !_uiOpenMenuList[9]._selectionHighlight.enabled ) { _uiOpenMenuList[9].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[9]._mySelectObjectButtons[0]._lockImage!=null){
						press = !_uiOpenMenuList[9]._mySelectObjectButtons[0]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[9]._mySelectObjectButtons[0]._selectionHighlight.enabled && press) { _uiOpenMenuList[9]._mySelectObjectButtons[0].OnMouseClickBehavior(); }
					break;
				case "TruckRoadSMove":
					
					if( !_uiOpenMenuList[9]._selectionHighlight.enabled ) { _uiOpenMenuList[9].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[9]._mySelectObjectButtons[1]._lockImage!=null){
						press = !_uiOpenMenuList[9]._mySelectObjectButtons[1]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[9]._mySelectObjectButtons[1]._selectionHighlight.enabled && press) { _uiOpenMenuList[9]._mySelectObjectButtons[1].OnMouseClickBehavior(); }
					break;
				case "PitStop":
					
					if( !_uiOpenMenuList[9]._selectionHighlight.enabled ) { _uiOpenMenuList[9].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[9]._mySelectObjectButtons[2]._lockImage!=null){
						press = !_uiOpenMenuList[9]._mySelectObjectButtons[2]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[9]._mySelectObjectButtons[2]._selectionHighlight.enabled && press) { _uiOpenMenuList[9]._mySelectObjectButtons[2].OnMouseClickBehavior(); }
					break;
				case "TruckTunnelEntrance":
					
					if( !_uiOpenMenuList[9]._selectionHighlight.enabled ) { _uiOpenMenuList[9].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[9]._mySelectObjectButtons[3]._lockImage!=null){
						press = !_uiOpenMenuList[9]._mySelectObjectButtons[3]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[9]._mySelectObjectButtons[3]._selectionHighlight.enabled && press) { _uiOpenMenuList[9]._mySelectObjectButtons[3].OnMouseClickBehavior(); }
					break;
				case "TruckTunnelExit":
					
					if( !_uiOpenMenuList[9]._selectionHighlight.enabled ) { _uiOpenMenuList[9].OnMouseClickBehavior(); }
					if (_uiOpenMenuList[9]._mySelectObjectButtons[4]._lockImage!=null){
						press = !_uiOpenMenuList[9]._mySelectObjectButtons[4]._lockImage.gameObject.activeInHierarchy;
					}
					if( !_uiOpenMenuList[9]._mySelectObjectButtons[4]._selectionHighlight.enabled && press) { _uiOpenMenuList[9]._mySelectObjectButtons[4].OnMouseClickBehavior(); }
					break;


			}
			
		}


		// With Modifier held, the toggles move between tabs and button cycling is skipped for the
		// frame. The CopySelect handling above has already run either way. Delete, the latch
		// resets and Escape below run in both modes.
		if (Input.GetAxisRaw ("Modifier") > 0.0001f) {
						//modifier menu scrolling
				if (Input.GetAxisRaw ("MenuToggleLeft") > 0.001f && !_pressedLeftPreviousFrame) {
							// The latch is set before acting, so the press is handled once even
							// though the axis stays high over the next frames.
							_pressedLeftPreviousFrame = true;
							_currentIndex = 0;

						
						
							
							bool found = false;
							
							//find if selected
							for (int l = 0; l < _uiOpenMenuList.Count; l++) {
									// The first enabled highlight wins, so if several tabs were
									// highlighted at once, only the lowest index is treated as
									// current.
									if (_uiOpenMenuList [l]._selectionHighlight.enabled) {
										_currentIndex = l;
										found = true;
										break;
									}
							}
							//if none are selected, select one, then dont go further
							if (!found) {
								// With no tab highlighted, left starts at the first tab instead of
								// stepping. For example, with ten tabs and none highlighted, tab 0
								// is clicked; with tab 0 highlighted, the step below wraps to tab
								// 9.
								_uiOpenMenuList [0].OnMouseClickBehavior ();
							} else {
									//select previous one
									_currentIndex--;
									// Wrap-around: stepping left from index 0 lands on Count - 1.
									if (_currentIndex < 0) {
											_currentIndex = _uiOpenMenuList.Count - 1;
									}

								
							// Only the newly chosen tab is clicked; the tab that was highlighted
							// before is not touched here.
							_uiOpenMenuList [_currentIndex].OnMouseClickBehavior ();
									
							}
						
	
					
						
				}
		
		
				// Mirror of the left branch. Both branches can run in the same frame if both
				// toggles are high, and then the right search sees whatever highlight the left
				// click produced.
				if (Input.GetAxisRaw ("MenuToggleRight") > 0.001f && !_pressedRightPreviousFrame) {
							_pressedRightPreviousFrame = true;
							_currentIndex = 0;
						
						bool found = false;
						
						//find if selected
						for (int l = 0; l < _uiOpenMenuList.Count; l++) {
							if (_uiOpenMenuList [l]._selectionHighlight.enabled) {
								_currentIndex = l;
								found = true;
								break;
							}
						}
						//if none are selected, select one, then dont go further
						if (!found) {
							// Right with nothing highlighted starts at the last tab, mirroring
							// left starting at the first.
							_uiOpenMenuList [_uiOpenMenuList.Count-1].OnMouseClickBehavior ();
						} else {
							//select next one
							_currentIndex++;
							// Example with ten tabs: highlighted index 9 steps to 10, which
							// exceeds 9, so it wraps to 0.
							if (_currentIndex > _uiOpenMenuList.Count - 1) {
								_currentIndex = 0;
							}
							
							
							_uiOpenMenuList [_currentIndex].OnMouseClickBehavior ();
							
						}
							
						

				}
		} else {

				//regular switching
				//first find the current open menu selected
				bool found = false;
				
				// Without Modifier, the highlighted tab decides whose buttons to cycle. If no tab
				// is highlighted, the toggles do nothing in this mode and their latches are not
				// set.
				for (int l = 0; l < _uiOpenMenuList.Count; l++) {
						if (_uiOpenMenuList [l]._selectionHighlight.enabled) {
							_currentIndex = l;
							found = true;
							break;
						}
				}

				if (found) {

						//only the buttons of this menu that are not locked take part in the switching
						List<UISelectObjectButton> _menuButtons=_uiOpenMenuList [_currentIndex]._mySelectObjectButtons;
						// This list is rebuilt every frame from the tab's current buttons, so
						// locking or unlocking a button takes effect on the next press with no
						// cached state.
						List<UISelectObjectButton> _menuButtonsFinal = new List<UISelectObjectButton> ();

						foreach (UISelectObjectButton _uiSelectObjectButton in _menuButtons) {
								// A button is left out only when its lock exists, the lock
								// component is enabled and its GameObject is active in the
								// hierarchy; a disabled or inactive lock keeps the button in the
								// cycle. The CopySelect cases differ: they treat an active lock as
								// locking whatever its enabled flag says.
								if (_uiSelectObjectButton._lockImage == null) {
										_menuButtonsFinal.Add (_uiSelectObjectButton);
								} else {
										if (_uiSelectObjectButton._lockImage.enabled && _uiSelectObjectButton._lockImage.gameObject.activeInHierarchy) {

										} else {
												_menuButtonsFinal.Add (_uiSelectObjectButton);
										}
								}
						}


										// The Count > 0 guard keeps an empty or fully locked tab
										// from being indexed. In that case the latch stays unset,
										// so a button that unlocks while the toggle is still held
										// is acted on at once.
										if (Input.GetAxisRaw ("MenuToggleLeft") > 0.001f && !_pressedLeftPreviousFrame && _menuButtonsFinal.Count > 0) {
												_pressedLeftPreviousFrame = true;
												_currentIndex = 0;
						
						
														// Positions here are in the filtered list, so
														// stepping skips locked buttons. With buttons A, B
														// (locked) and C, and C highlighted, the filtered
														// list is A, C, and left goes from position 1 to 0,
														// which is A rather than B.
														bool found2 = false;
						
														//find if selected
						for (int l = 0; l < _menuButtonsFinal.Count; l++) {
								// A highlighted button that is locked is absent from the filtered
								// list. It then counts as nothing selected, and the first unlocked
								// button is clicked.
								if (_menuButtonsFinal [l]._selectionHighlight.enabled) {
											_currentIndex = l;
											found2 = true;
												
												break;
										}
								}
														//if none are selected, select one, then dont go further
														if (!found2) {
															_menuButtonsFinal [0].OnMouseClickBehavior ();
														} else {
																//select previous one
																_currentIndex--;
																// Wrap-around happens among the unlocked buttons
																// only.
																if (_currentIndex < 0) {
																		_currentIndex = _menuButtonsFinal.Count - 1;
																}
						
						
																_menuButtonsFinal [_currentIndex].OnMouseClickBehavior ();
						
														}
												
						
					
												
										}
		
		
										// Right mirrors left over the same filtered list built
										// this frame. If left already clicked a button in this
										// frame, this search may find that new highlight.
										if (Input.GetAxisRaw ("MenuToggleRight") > 0.001f && !_pressedRightPreviousFrame && _menuButtonsFinal.Count > 0) {
												_pressedRightPreviousFrame = true;
												_currentIndex = 0;

						
														bool found2 = false;

														//find if selected
						for (int l = 0; l <_menuButtonsFinal.Count; l++) {
								if (_menuButtonsFinal [l]._selectionHighlight.enabled) {
											_currentIndex = l;
											found2 = true;
											break;
										}
								}
														//if none are selected, select one,then dont go further
														if (!found2) {
															// When no unlocked button is highlighted, right
															// starts at the last unlocked button.
															_menuButtonsFinal [_menuButtonsFinal.Count-1].OnMouseClickBehavior (); 
														} else {
																//select next one
																_currentIndex++; //go to other one
																// Example with three unlocked buttons and the third
																// highlighted: index 2 becomes 3, which exceeds 2,
																// so it wraps to 0.
																if (_currentIndex > _menuButtonsFinal.Count - 1) {
																		_currentIndex = 0;
																}
						
						
																_menuButtonsFinal [_currentIndex].OnMouseClickBehavior ();
						
														}
												}
				
		
		
		
				}
		}



		//delete press
		if (Input.GetAxisRaw ("Delete") > 0.0001f || Input.GetKeyDown(KeyCode.Delete)) {
			// Either input counts. GetKeyDown is true only on the first frame of the key press,
			// while the axis stays high, and the latch makes a held axis delete once per press.
			if (_pressedDeletePreviousFrame==false){
				_uiDeleteButton.OnMouseClickBehavior();
				_pressedDeletePreviousFrame=true;
			}
		} else {
			// The latch is cleared only when both inputs are quiet, so the next press acts again.
			_pressedDeletePreviousFrame=false;
		}


		// These resets run after all the handlers, so a press acted on this frame stays latched.
		// They use the same 0.001 threshold as the press tests, so the latch and the release agree
		// on what counts as pressed.
		if (!(Input.GetAxisRaw ("MenuToggleLeft") > 0.001f)) {
			_pressedLeftPreviousFrame=false;
		}
		
		if (!(Input.GetAxisRaw ("MenuToggleRight") > 0.001f)) {
			_pressedRightPreviousFrame=false;
		}


		// GetKeyDown is true only on the frame Escape goes down, so no latch is needed here.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			_optionsMenu.OnMouseClickBehavior();
		}
	}
}
