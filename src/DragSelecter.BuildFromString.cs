/*
 * Turns the string in _currentlySelectedObject into one ghost preview and routes that ghost to a
 * placement routine, running again on each call. A single switch first retires the previously
 * shown ghost whenever the selection points to a different object: it hides that ghost and its
 * exchange ghost, disables its drag ghosts and zeroes drag state. It then stores the new ghost in
 * _lastUsedGhost. Next it asks Unity's EventSystem whether the pointer is on the UI; if so the
 * ghost is hidden, otherwise control passes to GhostPlacementGeneral, DragMineCartTrackBehavior,
 * DragPipeBehavior or the _createBuilding flag, often after CheckForFactorySelectFactory.
 * _lastUsedGhost, _mcDragA, _mcDragB and three selection flags are shared with the rest of the
 * partial class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

//Script to select and load the relevant drag ghost game object into the gameplay manager script for available drag buildings
public partial class DragSelecter : MonoBehaviour {
    /// <summary>
    /// This function is the first function used when a button is clicked. All others are overwritten by it calling the BuildBehaviorFromString.
    /// </summary>
    public void BuildBehaviorFromString() {

			//Reset
			_mineTrackSelected = false;
			_powerPoleSelected = false;
			// _createBuilding is set to true only by the "Factory" case, and only while the
			// pointer is over the world, so after any other selection it stays false from this
			// reset.
			_createBuilding = false;

			// Matching is exact and case-sensitive; a null or unlisted string falls through to
			// default, which hides the current ghost. Every case keeps the same order: switch
			// ghosts if needed, then test the pointer against the UI, then hand off. The three
			// flags reset above are true afterwards only if the matched case sets them again; for
			// example, going from "PowerPole" to "Door" leaves _powerPoleSelected false.
			switch(_currentlySelectedObject) {
				// Single-object ghost with the factory check before GhostPlacementGeneral. The
				// other underground colours, the containers, the transfer tubes and the transfer
				// claw repeat this exact shape with a different ghost field.
				case "UndergroundYellow":
					//activate the underground ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Equal transform instance IDs mean the previous ghost is this same
						// object, because each GameObject has exactly one Transform. Only a real
						// change of ghost runs the teardown in this block; repeated calls with the
						// same selection skip it entirely.
						if (_undergroundYellowGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							// _exchangeGhost is optional. When it is set, it is a separate object
							// that belongs to the old ghost, and it has to be hidden here or it
							// would stay visible after the switch.
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							// The old ghost is deactivated, then told to disable the drag ghosts
							// it keeps track of, so its extra preview pieces go away together with
							// it.
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							// _mcDragA is zeroed only on a change of ghost. Because this block is
							// skipped when the selection is unchanged, the value survives repeated
							// calls for the same ghost but is not carried into a different one.
							_mcDragA = Vector3.zero;

							// Example: _container1x1Ghost was last used and the string is
							// "UndergroundYellow". The IDs differ, so the container ghost and its
							// exchange ghost are hidden, _mcDragA becomes (0,0,0), and the yellow
							// ghost becomes _lastUsedGhost and is activated.
							_lastUsedGhost = _undergroundYellowGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						// Reached whenever _lastUsedGhost is null, for instance after the default
						// case cleared it. There is nothing to tear down, so the ghost is simply
						// adopted and shown, and _mcDragA keeps whatever it held.
						_lastUsedGhost = _undergroundYellowGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// currentSelectedGameObject is non-null while a UI element holds focus, and
					// IsPointerOverGameObject is true while the pointer is over an EventSystem
					// object. The world is acted on only when neither is true; otherwise the else
					// branch hides the ghost, so no preview shows under menus.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						// CheckForFactorySelectFactory runs first. When it returns true,
						// GhostPlacementGeneral is not called on this pass, and the ghost stays
						// active but unplaced.
						if (!inFallBack) {
							// The ghost field is passed directly rather than _lastUsedGhost; after
							// the switch above, its transform matches the one _lastUsedGhost sits
							// on.
							GhostPlacementGeneral (_undergroundYellowGhost);
                        }
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							// Hiding on UI hover leaves _lastUsedGhost and _mcDragA unchanged. On
							// the next call with the pointer back over the world, the switch is
							// skipped and the unconditional activation above shows the same ghost
							// again.
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Blue underground ghost. Only the ghost field differs from the yellow case, so
				// the three underground colours can be swapped freely, and each swap runs the
				// teardown.
				case "UndergroundBlue":
					//activate the underground ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// If the yellow or green ghost was last used, the IDs differ here, so
						// switching colours always hides the old colour's ghost and its drag
						// ghosts before this one appears.
						if (_undergroundBlueGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _undergroundBlueGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _undergroundBlueGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// The pointer test runs after the ghost switch. A call made while hovering the
					// UI therefore still makes this the last-used ghost before the else branch
					// hides it.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							// Placement receives the blue ghost only when the factory check
							// returned false; a true result leaves the ghost shown but places
							// nothing.
							GhostPlacementGeneral (_undergroundBlueGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Green underground ghost, following the same steps with _undergroundGreenGhost.
				case "UndergroundGreen":
					//activate the underground ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// A different underground colour or any other ghost counts as a change
						// here; only this same object skips the teardown.
						if (_undergroundGreenGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _undergroundGreenGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _undergroundGreenGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// The same UI-versus-world split as the other colours: over the UI the ghost
					// is hidden, over the world it goes through the factory check.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							GhostPlacementGeneral (_undergroundGreenGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// 1x1 container ghost. The 1x1 and 2x2 containers are separate objects, so
				// switching between them runs the full teardown, including zeroing _mcDragA.
				case "Container1x1":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Comparing IDs rather than strings means two case labels bound to the
						// same ghost object would not trigger a teardown between them.
						if (_container1x1Ghost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _container1x1Ghost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _container1x1Ghost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							// The container goes through the same GhostPlacementGeneral routine as
							// most buildings; only the ghost object passed in differs.
							GhostPlacementGeneral (_container1x1Ghost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// 2x2 container ghost, placed the same way as the 1x1 after the factory check.
				case "Container2x2":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Switching from the 1x1 container lands here with differing IDs, so the
						// 1x1 ghost and its exchange ghost are hidden first.
						if (_container2x2Ghost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _container2x2Ghost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _container2x2Ghost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// While the 2x2 container stays selected, each call re-decides between placing
					// and hiding purely from where the pointer is at that moment.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							GhostPlacementGeneral (_container2x2Ghost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// The label ends in "L" while the field is _transfterTubeD2D3Ghost. Callers must
				// put exactly this label in _currentlySelectedObject to reach that ghost.
				case "TransferTubeD2D3L":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// The D2D3L and D2D ghosts are different objects, so alternating between
						// these two selections tears down and re-shows each time.
						if (_transfterTubeD2D3Ghost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _transfterTubeD2D3Ghost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _transfterTubeD2D3Ghost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// The factory check also applies to this transfer tube, so clicks that
					// CheckForFactorySelectFactory claims never reach placement.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							GhostPlacementGeneral (_transfterTubeD2D3Ghost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Second transfer-tube ghost, _transfterTubeD2DGhost, with the same single-ghost
				// flow and factory check.
				case "TransferTubeD2D":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// A switch from the D2D3L tube hides that ghost and its exchange ghost and
						// zeroes _mcDragA before adopting this one.
						if (_transfterTubeD2DGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _transfterTubeD2DGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _transfterTubeD2DGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							// Placement is attempted only after the factory check returns false.
							GhostPlacementGeneral (_transfterTubeD2DGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Transfer-claw ghost, handled exactly like the transfer tubes: direct field
				// assignment, unconditional activation, then the factory check before
				// GhostPlacementGeneral.
				case "TransferClaw":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Coming from a drag-track ghost, this teardown clears only _mcDragA;
						// _mcDragB keeps its value because this case never touches it.
						if (_transfterClawGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _transfterClawGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _transfterClawGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							// GhostPlacementGeneral receives _transfterClawGhost only on a world
							// click that the factory check did not claim.
							GhostPlacementGeneral (_transfterClawGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

			// First of three claw-track cases that use the drag-track routine instead of single
			// placement. On a change they zero both _mcDragA and _mcDragB, fetch the
			// GhostTrackInfo component instead of assigning the field directly, and skip the
			// unconditional re-activation used by building cases.
			case "ClawTrackSingle":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Example: from "Combiner" to "ClawTrackSingle" the IDs differ, so both
						// drag vectors become zero, the combiner ghost is hidden and this ghost's
						// component is adopted and shown.
						if (_clawTrainSingleGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							// Both drag vectors are cleared before the old ghost is torn down;
							// _mcDragA is set to zero again a few steps later, and it ends at zero
							// either way.
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							// The component comes from the ghost object through GetComponent, so
							// that object must carry a GhostTrackInfo for _lastUsedGhost to be
							// usable afterwards.
							_lastUsedGhost = _clawTrainSingleGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						// Same component lookup on the adopt path when no ghost was in use.
						_lastUsedGhost = _clawTrainSingleGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// Only the branches above activate this ghost. When it was already
					// _lastUsedGhost, this case leaves its active state as it was, for example
					// still hidden after a previous UI hover.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
					// Drag placement is skipped for this call when the factory check returns true,
					// the same rule the single-ghost cases follow.
					if(!inFallBack) {
						// The literal values 2, 0.5f, 3f, true, 1f and the trailing false, true,
						// 4f, the prefabs, the masks and the prices _clawTurnPrice and _clawPrice
						// are identical in all three claw-track calls. A change to one of them
						// usually needs the same change in the other two.
						DragMineCartTrackBehavior (_clawGhostListUpDown, _clawGhostListLeftRight,
							_clawTrainSingleGhost, _clawTrainTurnGhost,
							_clawTrainTriplePrefab, _clawTrainTurnPrefab,
							true, false, 2, 0.5f, 3f, true, 1f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _clawTurnPrice, _clawPrice,
							false, true, 4f);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

			// Turn piece for the claw track. It reuses the ClawTrackSingle drag call, with the
			// turn ghost placed in both ghost positions.
			case "ClawTrackTurn":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_clawTrainTurnGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							// The turn piece is fetched as a GhostTrackInfo just like the straight
							// piece, so the same component requirement applies to
							// _clawTrainTurnGhost.
							_lastUsedGhost = _clawTrainTurnGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _clawTrainTurnGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
					if(!inFallBack) {
							// Only the third argument differs from the single-track call:
							// _clawTrainTurnGhost replaces _clawTrainSingleGhost, while prefabs,
							// masks and prices are shared.
							DragMineCartTrackBehavior (_clawGhostListUpDown, _clawGhostListLeftRight,
							_clawTrainTurnGhost, _clawTrainTurnGhost,
							_clawTrainTriplePrefab, _clawTrainTurnPrefab,
							true, false, 2, 0.5f, 3f, true, 1f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _clawTurnPrice, _clawPrice,
								false, true, 4f);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

			// Up-level claw piece. It becomes the main ghost while _clawTrainTurnGhost is still
			// passed as the turn ghost, and every other argument matches the other claw-track
			// calls.
			case "ClawTrackUpLevel":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_clawTrainUpLevelGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							// Adopting this piece requires a GhostTrackInfo on
							// _clawTrainUpLevelGhost, as for the other claw-track pieces.
							_lastUsedGhost = _clawTrainUpLevelGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _clawTrainUpLevelGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
					if (!inFallBack) {
							// The main-ghost argument is the up-level ghost; everything after it
							// is copied from the single-track call.
							DragMineCartTrackBehavior (_clawGhostListUpDown, _clawGhostListLeftRight,
							_clawTrainUpLevelGhost, _clawTrainTurnGhost,
							_clawTrainTriplePrefab, _clawTrainTurnPrefab,
							true, false, 2, 0.5f, 3f, true, 1f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _clawTurnPrice, _clawPrice,
								false, true, 4f);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Despite the claw-track label, this case uses the single-ghost pattern with
					// GhostPlacementGeneral and the factory check. On a switch it resets only
					// _mcDragA.
					case "ClawTrackBounce":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_bounceGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							// Only _mcDragA is cleared here, so switching from a drag-track case
							// into this one keeps whatever _mcDragB held.
							_mcDragA = Vector3.zero;

							_lastUsedGhost = _bounceGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _bounceGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							// Bounce placement runs only on an unclaimed world click, like the
							// transfer cases.
							GhostPlacementGeneral (_bounceGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Claw pick-up ghost, with the same single-ghost flow and factory check as the
					// bounce case.
					case "ClawTrackPickUp":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_clawPickUpGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							// _clawPickUpGhost is assigned directly, with no GetComponent, so the
							// field itself is the ghost component.
							_lastUsedGhost = _clawPickUpGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _clawPickUpGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							GhostPlacementGeneral (_clawPickUpGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Claw put-down ghost. It has its own object separate from the pick-up ghost,
					// so toggling between the two tears down and re-shows each time.
					case "ClawTrackPutDown":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_clawPutDownGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							// After the teardown the put-down ghost becomes the shared
							// _lastUsedGhost that later calls compare against.
							_lastUsedGhost = _clawPutDownGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _clawPutDownGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if (!inFallBack) {
							GhostPlacementGeneral (_clawPutDownGhost);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Places _truckTrackClawGhost through the single-ghost flow. Unlike the
					// neighbouring claw cases, it has no CheckForFactorySelectFactory step after
					// the UI test.
					case "ClawTrackPitStop":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_truckTrackClawGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _truckTrackClawGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _truckTrackClawGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					// A world pointer is the only condition for placement here.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// Without the factory check, every world click reaches
						// GhostPlacementGeneral for this ghost.
						GhostPlacementGeneral (_truckTrackClawGhost);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Uses _truckPitStopStraightGhost, the same object as the "TruckTrackPitStop"
					// case further down. Switching between those two strings compares equal IDs,
					// so no teardown or drag reset happens.
					case "PitStop":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							// On a change from any other ghost, both drag vectors are zeroed
							// first, as in the track cases.
							if (_truckPitStopStraightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _truckPitStopStraightGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _truckPitStopStraightGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// This call differs from the "TruckTrackPitStop" one only in the two
							// price arguments: it passes 0 and 0 where that case passes
							// _roadTurnPrice and _roadPrice. There is no factory check before it.
							DragMineCartTrackBehavior (_truckGhostListUpDown, _truckGhostListLeftRight,
								_truckPitStopStraightGhost, _truckTrackTurnGhost,
								_truckTrackStraightPrefab, _truckTrackTurnPrefab,
								true, false, 6, 4.5f, 3f, false, 3f,
								_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
								_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, 0, 0,
							false, false, 2f);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Power pole ghost. _powerPoleSelected is set before the ghost switch and
					// stays true until the reset at the top of the next call.
					case "PowerPole":
					//built flags
					_powerPoleSelected = true;

					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// A change from another ghost runs the usual teardown but does not touch
						// _currentlyTetheringPowerPole.
						if (_powerPoleGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _powerPoleGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						// _currentlyTetheringPowerPole is cleared only on this path, where
						// _lastUsedGhost was null. Switching to the pole from another ghost, or
						// calling again with the pole already chosen, leaves it as it was.
						_currentlyTetheringPowerPole = false;
						_lastUsedGhost = _powerPoleGhost;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// No factory check: a world click goes straight to
							// GhostPlacementGeneral with the pole ghost.
							GhostPlacementGeneral (_powerPoleGhost);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Truck tunnel entrance. It assigns the field directly and re-activates it
					// like a building, but on a switch it zeroes both drag vectors like the track
					// cases.
					case "TruckTunnelEntrance":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_truckTunnelEntranceGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								// Clearing _mcDragB here means leaving a truck or train track drag
								// for the tunnel starts any later drag without the old second
								// vector.
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _truckTunnelEntranceGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _truckTunnelEntranceGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Placement needs only a world pointer; there is no factory check for
							// tunnel pieces.
							GhostPlacementGeneral (_truckTunnelEntranceGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;
					// Exit counterpart of the entrance case, using _truckTunnelExitGhost. Entrance
					// and exit are separate ghosts, so alternating between them runs the teardown
					// each time.
					case "TruckTunnelExit":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_truckTunnelExitGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								// The exit ghost is assigned directly, so the field must already
								// be the ghost component.
								_lastUsedGhost = _truckTunnelExitGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _truckTunnelExitGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							GhostPlacementGeneral (_truckTunnelExitGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Begins a run of buildings (farms, greenhouse, rigs, rocket, reservoir, silo,
					// bays, door, power station) that place through GhostPlacementGeneral without
					// the factory check. Combiner, BoxMaker, Refiner and Drone are the exceptions
					// that add it.
					case "RedFarm":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_redFarmGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _redFarmGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _redFarmGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// The red farm is placed on every world-pointer call while selected;
							// nothing here checks for an existing factory.
							GhostPlacementGeneral (_redFarmGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Green farm ghost, with the same flow as the red farm and a separate object,
					// so swapping farms runs the teardown.
					case "GreenFarm":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_greenFarmGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _greenFarmGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _greenFarmGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// No factory check, as for the red farm.
							GhostPlacementGeneral (_greenFarmGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Greenhouse ghost, placed the same way as the farms.
					case "GreenHouse":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_greenHouseGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _greenHouseGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _greenHouseGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Each call with the pointer over the world hands the greenhouse ghost
							// to GhostPlacementGeneral.
							GhostPlacementGeneral (_greenHouseGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Combiner is one of the buildings that does run the factory check; where
					// CheckForFactorySelectFactory returns true, nothing is placed on that call.
					case "Combiner":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_combinerGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _combinerGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _combinerGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// Placement is skipped whenever the factory check claims the click.
							if(!inFallBack) {
								GhostPlacementGeneral (_combinerGhost);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

						// Box maker ghost, also gated by the factory check.
						case "BoxMaker":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_boxMakerGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _boxMakerGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _boxMakerGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// Same guard as the combiner: only an unclaimed world click reaches
							// GhostPlacementGeneral.
							if(!inFallBack) {
								GhostPlacementGeneral (_boxMakerGhost);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

						// Mining rig ghost, placed without the factory check.
						case "MiningRig":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_miningRigGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _miningRigGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _miningRigGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Every world-pointer call passes the rig ghost straight to placement.
							GhostPlacementGeneral (_miningRigGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

						// Oil rig ghost, with the same unchecked placement as the mining rig; the
						// two are distinct objects, so switching between them tears down.
						case "OilRig":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_oilRigGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _oilRigGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _oilRigGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// No factory check before placement.
							GhostPlacementGeneral (_oilRigGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Refiner ghost, one of the few buildings gated by the factory check.
					case "Refiner":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_refinerGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _refinerGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _refinerGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// A true result from the factory check skips placement for this call
							// only; the ghost stays active.
							if(!inFallBack) {
								GhostPlacementGeneral (_refinerGhost);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Rocket ghost, placed without the factory check.
					case "Rocket":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_rocketGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _rocketGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _rocketGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Placement runs on each world-pointer call while the rocket is
							// selected.
							GhostPlacementGeneral (_rocketGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Water reservoir ghost, placed without the factory check.
					case "WaterReservoir":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_waterReservoirGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _waterReservoirGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _waterReservoirGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
								// GhostPlacementGeneral receives the reservoir ghost directly.
								GhostPlacementGeneral (_waterReservoirGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Train silo ghost. It is a single-placement building, separate from the train
					// track drag cases below.
					case "TrainSilo":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_trainSiloGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _trainSiloGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _trainSiloGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Placement needs only a world pointer.
							GhostPlacementGeneral (_trainSiloGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Research bay ghost, with unchecked single placement.
					case "ResearchBay":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_researchBayGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _researchBayGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _researchBayGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Each world-pointer call hands the research bay ghost to placement.
							GhostPlacementGeneral (_researchBayGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Drone bay ghost, a separate object from the "Drone" ghost below, so
					// switching between them tears down.
					case "DroneBay":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_droneBayGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _droneBayGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _droneBayGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// No factory check for the drone bay.
							GhostPlacementGeneral (_droneBayGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Door ghost, with unchecked single placement like the other buildings in this
					// run.
					case "Door":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_doorGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _doorGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _doorGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Placement runs whenever the pointer is over the world.
							GhostPlacementGeneral (_doorGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Drone ghost, gated by the factory check like Combiner, BoxMaker and Refiner.
					case "Drone":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_droneGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _droneGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _droneGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// The drone is placed only when CheckForFactorySelectFactory returns
							// false.
							if(!inFallBack) {
								GhostPlacementGeneral (_droneGhost);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Power station ghost, placed without the factory check. This is the last of
					// the single-placement buildings before the pipe cases.
					case "PowerStation":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_powerStationGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _powerStationGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _powerStationGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// GhostPlacementGeneral receives the power station ghost on each
							// world-pointer call.
							GhostPlacementGeneral (_powerStationGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// First of three pipe cases. They switch ghosts like the track cases, register
					// the half-pipe ghosts with the chosen ghost, then hand off to
					// DragPipeBehavior with no factory check.
					case "StraightPipe":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// A switch into a pipe ghost zeroes both drag vectors, so no drag state
						// from a track or conveyor case carries over.
						if (_pipeStraightSingleDragGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _pipeStraightSingleDragGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _pipeStraightSingleDragGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// Each half-pipe ghost is added to the chosen ghost's disable dictionary,
					// keyed by transform instance ID, and to its list. This runs on every call, so
					// the ContainsKey test keeps it idempotent: Dictionary.Add would throw on a
					// repeated key, and the list would gain duplicates.
					foreach(GameObject halfPipes in _halfPipeGhostList) {
						if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_lastUsedGhost._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_lastUsedGhost._myDisableDragGOs.Add(halfPipes);

						}
					}

					// _halfPipeDragGhost is registered by its GameObject in the same way. Both
					// registrations happen before the UI test, so they are in place before either
					// branch, including the DisableMyDragGhosts call on UI hover.
					if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(_halfPipeDragGhost.transform.GetInstanceID())) {
						_lastUsedGhost._myDisableDragDictionary.Add(_halfPipeDragGhost.transform.GetInstanceID(), _halfPipeDragGhost.gameObject);
						_lastUsedGhost._myDisableDragGOs.Add(_halfPipeDragGhost.gameObject);

					}

					// There is no factory check for pipes; a world pointer is enough to start the
					// drag routine.
					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// DragPipeBehavior receives the ghost, the literal 60, the half-pipe
							// and two straight-pipe lists, the turn drag ghost and two collision
							// masks. All three pipe cases pass the same arguments apart from the
							// first.
							DragPipeBehavior (_pipeStraightSingleDragGhost, 60, _halfPipeGhostList, _pipeStraightGhostList, _pipeStraightSingleGhostList, _pipeTurnDragGhost, _pipeColMask, _halfPipeColMask);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// PipeSmoveL ghost, with the same half-pipe registration and DragPipeBehavior
					// call as the straight pipe, but with _pipeSMoveLDragGhost first.
					case "PipeSmoveL":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_pipeSMoveLDragGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _pipeSMoveLDragGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _pipeSMoveLDragGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// Registration is per ghost: the same half-pipe objects go into
					// _pipeSMoveLDragGhost's own collections, separate from those of the straight
					// pipe ghost.
					foreach(GameObject halfPipes in _halfPipeGhostList) {
						if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_lastUsedGhost._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_lastUsedGhost._myDisableDragGOs.Add(halfPipes);

						}
					}

					if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(_halfPipeDragGhost.transform.GetInstanceID())) {
						_lastUsedGhost._myDisableDragDictionary.Add(_halfPipeDragGhost.transform.GetInstanceID(), _halfPipeDragGhost.gameObject);
						_lastUsedGhost._myDisableDragGOs.Add(_halfPipeDragGhost.gameObject);

					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Only the first argument differs from the straight-pipe call.
							DragPipeBehavior (_pipeSMoveLDragGhost, 60, _halfPipeGhostList, _pipeStraightGhostList, _pipeStraightSingleGhostList, _pipeTurnDragGhost, _pipeColMask, _halfPipeColMask);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// _pipeUpLevelGhostPrefab is handled like the other pipe ghosts: it is
					// compared by transform ID, adopted through GetComponent<GhostTrackInfo>,
					// given the half-pipes and passed first to DragPipeBehavior.
					case "UpLevelPipe":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						// Its ID is compared like any other ghost, so the object this field refers
						// to is the one that is activated and tracked.
						if (_pipeUpLevelGhostPrefab.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _pipeUpLevelGhostPrefab.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _pipeUpLevelGhostPrefab.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// The half-pipes are added to the up-level ghost's collections, once per
					// object thanks to the ContainsKey test.
					foreach(GameObject halfPipes in _halfPipeGhostList) {
						if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_lastUsedGhost._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_lastUsedGhost._myDisableDragGOs.Add(halfPipes);

						}
					}

					if(!_lastUsedGhost._myDisableDragDictionary.ContainsKey(_halfPipeDragGhost.transform.GetInstanceID())) {
						_lastUsedGhost._myDisableDragDictionary.Add(_halfPipeDragGhost.transform.GetInstanceID(), _halfPipeDragGhost.gameObject);
						_lastUsedGhost._myDisableDragGOs.Add(_halfPipeDragGhost.gameObject);

					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Same DragPipeBehavior arguments as the other pipe cases after the
							// first.
							DragPipeBehavior (_pipeUpLevelGhostPrefab, 60, _halfPipeGhostList, _pipeStraightGhostList, _pipeStraightSingleGhostList, _pipeTurnDragGhost, _pipeColMask, _halfPipeColMask);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// _mineTrackSelected is set here and in the other two Minecart cases only.
					// Placement uses the drag-track routine with a turn piece chosen by
					// _toggledToTinyTurn, after the factory check.
					case "MinecartSingle":
						//built flags
						_mineTrackSelected = true;

						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							// A switch into a minecart piece zeroes both drag vectors before the
							// old ghost is torn down.
							if (_singleTrackStraightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _singleTrackStraightGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _singleTrackStraightGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// The factory check guards both turn variants below.
							if(!inFallBack) {
								// _toggledToTinyTurn picks one of two turn setups: the tiny one
								// uses _trackTurnTinyPrefabGhost, _tinyTrackTurnPrefab and 2.5f,
								// the other uses _trackDragTurnGhost, _trackTurnPrefab and 4.5f.
								// The turn ghost that is not used is deactivated first, so only
								// one of the two can be visible.
								if(_toggledToTinyTurn) {
									_trackDragTurnGhost.gameObject.SetActive(false);
									// Apart from the turn ghost, turn prefab and that one float,
									// the arguments are the same in both branches and across all
									// three Minecart cases, except for the main ghost.
									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost, 
										_singleTrackStraightGhost, _trackTurnTinyPrefabGhost,
										_trackStraightPrefab, _tinyTrackTurnPrefab,
										true, false, 1, 2.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
								else {
									// Deactivating the tiny turn ghost before the drag call keeps
									// it hidden after a toggle from tiny to normal turns.
									_trackTurnTinyPrefabGhost.gameObject.SetActive(false);
									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost, 
										_singleTrackStraightGhost, _trackDragTurnGhost,
										_trackStraightPrefab, _trackTurnPrefab,
										true, false, 1, 4.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// S-move minecart piece. It sets _mineTrackSelected and uses the same two turn
					// variants, with _trackSMoveLPrefabGhost as the main ghost.
					case "MinecartSMove":
						//built flags
						_mineTrackSelected = true;

						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_trackSMoveLPrefabGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _trackSMoveLPrefabGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _trackSMoveLPrefabGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							if(!inFallBack) {
								// Same tiny-versus-normal turn choice as MinecartSingle, with the
								// unused turn ghost hidden first.
								if(_toggledToTinyTurn) {
									_trackDragTurnGhost.gameObject.SetActive(false);

									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost,
										_trackSMoveLPrefabGhost, _trackTurnTinyPrefabGhost,
										_trackStraightPrefab, _tinyTrackTurnPrefab,
										true, false, 1, 2.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
								else {
									// The non-tiny branch hides the tiny turn ghost and passes
									// _trackDragTurnGhost with 4.5f.
									_trackTurnTinyPrefabGhost.gameObject.SetActive(false);

									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost,
										_trackSMoveLPrefabGhost, _trackDragTurnGhost,
										_trackStraightPrefab, _trackTurnPrefab,
										true, false, 1, 4.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Up-level minecart piece, with the same flag, switch and turn choice as the
					// other Minecart cases, plus a height-button adjustment before the UI test.
					case "MinecartUpLevel":
						//built flags
						_mineTrackSelected = true;

						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_trackUpLevelPrefabGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _trackUpLevelPrefabGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _trackUpLevelPrefabGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						// When the third height button's _selectionHighlight is enabled, the
						// second button's OnMouseClickBehavior is invoked. This runs on every call
						// with this selection and before the UI test, so it happens even while the
						// pointer is over the UI.
						if(_mineCartUIHeightButton3._selectionHighlight.enabled) {
							_mineCartUIHeightButton2.OnMouseClickBehavior ();
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							if(!inFallBack) {
								// The turn choice is the same as in the other Minecart cases, with
								// _trackUpLevelPrefabGhost as the main ghost.
								if(_toggledToTinyTurn) {
									_trackDragTurnGhost.gameObject.SetActive(false);
									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost,
										_trackUpLevelPrefabGhost, _trackTurnTinyPrefabGhost,
										_trackStraightPrefab, _tinyTrackTurnPrefab,
										true, false, 1, 2.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
								else {
									_trackTurnTinyPrefabGhost.gameObject.SetActive(false);
									DragMineCartTrackBehavior (_trackStraightUpDownGhost, _trackStraightLeftRightGhost,
										_trackUpLevelPrefabGhost, _trackDragTurnGhost,
										_trackStraightPrefab, _trackTurnPrefab,
										true, false, 1, 4.5f, 3f, true, 1f,
										_singleTrackStraightUpDownGhost, _singleTrackStraightLeftRightGhost,
										_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _singleTrackStraightPrefab, _mineTrackTurnPrice, _mineTrackSinglePrice,
										false, true, 2f);
								}
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Factory does no placement itself. It shows _houseStretch and only sets
					// _createBuilding, zeroes both drag vectors after the teardown rather than
					// before, and its UI branch hides the ghost without calling
					// DisableMyDragGhosts.
					case "Factory":
						//show render
						if(_lastUsedGhost != null) {
							// Comparison and teardown follow the usual rule; only the position of
							// the drag resets differs.
							if (_houseStretch.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								// Both drag vectors become zero only on a change of ghost, as in
								// the track cases.
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								_lastUsedGhost = _houseStretch.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _houseStretch.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}
						// Unlike the track cases, this re-activates the ghost unconditionally, so
						// a ghost hidden by an earlier UI hover comes back on the next call.
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// _createBuilding is true after this call only while the pointer is
							// over the world; the reset at the top together with the else branch
							// keeps it false otherwise.
							_createBuilding = true;
						} else {
							if (_lastUsedGhost != null) {
								// In this branch only the ghost object is deactivated;
								// DisableMyDragGhosts is not called here.
								_lastUsedGhost.gameObject.SetActive(false);
								_createBuilding = false;
							}
						}
						break;



				// _transfterTubeD2T and the _transfterTubeT2D case below are single ghosts placed
				// through the factory check and GhostPlacementGeneral, like the other transfer
				// tubes.
				case "TransferTubeD2T":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_transfterTubeD2T.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _transfterTubeD2T;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _transfterTubeD2T;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						// Placement is attempted only when the factory check returns false.
						if(!inFallBack) {
							GhostPlacementGeneral (_transfterTubeD2T);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// T2D transfer tube. It is a separate object from D2T, so alternating between
					// them runs the teardown each time.
					case "TransferTubeT2D":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_transfterTubeT2D.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _transfterTubeT2D;
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _transfterTubeT2D;
						_lastUsedGhost.gameObject.SetActive(true);
					}
					//activate the render of the ghost
					_lastUsedGhost.gameObject.SetActive(true);

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							// Same factory-check guard as D2T.
							GhostPlacementGeneral (_transfterTubeT2D);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Train track pieces use _trainGhostListUpDown/_trainGhostListLeftRight, the train
				// prefabs and the train prices, with the literals 7, 16.5f and 0.75f where the
				// claw and truck calls pass other values. There is no factory check before the
				// drag call.
				case "TrainTrackSingle":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_trainTrackStraightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _trainTrackStraightGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _trainTrackStraightGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// The single-piece list arguments are the claw lists and
						// _clawTrainSinglePrefab, shared with the claw and truck calls.
						DragMineCartTrackBehavior (_trainGhostListUpDown, _trainGhostListLeftRight,
							_trainTrackStraightGhost, _trainTrackTurnGhost,
							_trainTrackStraightPrefab, _trainTrackTurnPrefab,
							true, false, 7, 16.5f, 3f, false, 3f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _trainTrackTurnPrice, _trainTrackPrice,
							false, false, 0.75f);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;


					// Same drag call as TrainTrackSingle with _trainTrackSLGhost as the main
					// ghost; the turn ghost, prefabs and prices are shared.
					case "TrainTrackSMoveL":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_trainTrackSLGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _trainTrackSLGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _trainTrackSLGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// Only the main-ghost argument differs from the straight train call.
						DragMineCartTrackBehavior (_trainGhostListUpDown, _trainGhostListLeftRight,
							_trainTrackSLGhost, _trainTrackTurnGhost,
							_trainTrackStraightPrefab, _trainTrackTurnPrefab,
							true, false, 7, 16.5f, 3f, false, 3f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _trainTrackTurnPrice, _trainTrackPrice,
							false, false, 0.75f);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Train tunnel entrance, placed singly like the truck tunnels. On a switch it
					// zeroes both drag vectors.
					case "TrainTunnelEntrance":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_trainTunnelEntranceGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _trainTunnelEntranceGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _trainTunnelEntranceGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
								// No factory check; a world pointer is enough for placement.
								GhostPlacementGeneral (_trainTunnelEntranceGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Exit counterpart of the train tunnel entrance, using _trainTunnelExitGhost.
					case "TrainTunnelExit":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_trainTunnelExitGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _trainTunnelExitGhost;
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _trainTunnelExitGhost;
							_lastUsedGhost.gameObject.SetActive(true);
						}
						//activate the render of the ghost
						_lastUsedGhost.gameObject.SetActive(true);

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Placement runs on every world-pointer call while the exit is
							// selected.
							GhostPlacementGeneral (_trainTunnelExitGhost);
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

				// Truck track uses the _truckGhostList pair, the truck prefabs,
				// _roadTurnPrice/_roadPrice and the literals 6, 4.5f, false, 3f and false, false,
				// 2f. Like the train cases, it skips the factory check.
				case "TruckTrackSingle":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_truckTrackStraightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _truckTrackStraightGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _truckTrackStraightGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// This argument list is the one that "PitStop" repeats with 0 prices and
						// that the S-move and pit-stop truck cases repeat with another main ghost.
						DragMineCartTrackBehavior (_truckGhostListUpDown, _truckGhostListLeftRight,
							_truckTrackStraightGhost, _truckTrackTurnGhost,
							_truckTrackStraightPrefab, _truckTrackTurnPrefab,
							true, false, 6, 4.5f, 3f, false, 3f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _roadTurnPrice, _roadPrice,
							false, false, 2f);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Truck S-move piece, passed as the main ghost with everything else copied from
				// TruckTrackSingle.
				case "TruckTrackSMoveL":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_truckSMoveLGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _truckSMoveLGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _truckSMoveLGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// Only _truckSMoveLGhost differs from the straight truck call.
						DragMineCartTrackBehavior (_truckGhostListUpDown, _truckGhostListLeftRight,
							_truckSMoveLGhost, _truckTrackTurnGhost,
							_truckTrackStraightPrefab, _truckTrackTurnPrefab,
							true, false, 6, 4.5f, 3f, false, 3f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _roadTurnPrice, _roadPrice,
							false, false, 2f);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Shares _truckPitStopStraightGhost with "PitStop", so moving between these
					// two labels skips the teardown and keeps both drag vectors.
					case "TruckTrackPitStop":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_truckPitStopStraightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _truckPitStopStraightGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _truckPitStopStraightGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						// Same call as "PitStop" except that road prices are passed instead of 0
						// and 0.
						DragMineCartTrackBehavior (_truckGhostListUpDown, _truckGhostListLeftRight,
							_truckPitStopStraightGhost, _truckTrackTurnGhost,
							_truckTrackStraightPrefab, _truckTrackTurnPrefab,
							true, false, 6, 4.5f, 3f, false, 3f,
							_clawGhostListUpDownSingle, _clawGhostListLeftRightSingle,
							_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 1, _clawTrainSinglePrefab, _roadTurnPrice, _roadPrice,
							false, false, 2f);
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

					// Loading station. Both direction lists and the station ghost itself are
					// registered in the station's drag-disable collections, then it is dragged
					// with no turn ghost or turn prefab (both null), a 0f float and _clsPrice for
					// both prices.
					case "ConveyorLoadingStation":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_loadStationGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _loadStationGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _loadStationGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// The component is looked up on _loadStationGhost with GetComponent for each
					// access rather than through _lastUsedGhost; after the switch above, both
					// refer to the same GhostTrackInfo.
					foreach(GameObject halfPipes in _loadStationGhostListLeftRight) {
						if(!_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(halfPipes);
						}
					}

					// The up-down list is registered the same way as the left-right list; the
					// ContainsKey test prevents a throw on the next call.
					foreach(GameObject halfPipes in _loadStationGhostListUpDown) {
						if(!_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(halfPipes);
						}
					}

					// The station adds its own GameObject, keyed by its transform ID, so the
					// station object is listed next to its direction pieces.
					if(!_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(_loadStationGhost.transform.GetInstanceID())) {
						_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(_loadStationGhost.transform.GetInstanceID(), _loadStationGhost);
						_loadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(_loadStationGhost);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							// A fresh empty list is created on each call and passed for both
							// single-piece list parameters, so both parameters refer to this one
							// empty instance.
							List<GameObject> temp = new List<GameObject>();
							// The mask argument combines _canBuildMinecartTrackMask and
							// _doorBottomLayer with a bitwise OR, so any layer set in either is
							// included. The conveyor turn cases pass _canBuildMinecartTrackMask
							// alone.
							DragMineCartTrackBehavior (_loadStationGhostListUpDown, _loadStationGhostListLeftRight,
								_loadStationGhost, null,
								_loadStationPrefab, null,
								false, true, 5, 0f, 1f, false, 1f,
								temp, temp,
								_canBuildMinecartTrackMask | _doorBottomLayer, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 0, null, _clsPrice, _clsPrice,
								false, false, 2f);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							_lastUsedGhost.gameObject.SetActive (false);
							_lastUsedGhost.DisableMyDragGhosts ();
						}
						else if (_loadStationGhost != null) {
							_loadStationGhost.gameObject.SetActive (false);
							_loadStationGhost.transform.GetComponent<GhostTrackInfo>().DisableMyDragGhosts ();
						}
					}
					break;

					// Straight conveyor drag. The two turn ghosts are registered with the conveyor
					// ghost inside the world-pointer branch, unlike the stations and pipes, which
					// register before the UI test.
					case "Conveyor":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_conveyorGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _conveyorGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _conveyorGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						// The turn-ghost registration below happens only on world-pointer calls,
						// so a call made while hovering the UI does not register them.
						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							// Registering both turn ghosts puts them in the conveyor ghost's
							// collections, the ones DisableMyDragGhosts is called on; the
							// ContainsKey tests stop repeated Adds from throwing on later calls.
							if(!_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(_conveyorTurnRightGhost.transform.GetInstanceID())) {
								_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(_conveyorTurnRightGhost.transform.GetInstanceID(), _conveyorTurnRightGhost);
								_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(_conveyorTurnRightGhost);
							}
							if(!_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(_conveyorTurnLeftGhost.transform.GetInstanceID())) {
								_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(_conveyorTurnLeftGhost.transform.GetInstanceID(), _conveyorTurnLeftGhost);
								_conveyorGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(_conveyorTurnLeftGhost);
							}
							
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							// The factory check is done after the turn registration, so
							// registration happens even when the click is claimed.
							if(inFallBack == false) {
								List<GameObject> temp = new List<GameObject>();
								// This call passes false, true in the first boolean pair and the
								// empty temp list for the single-piece lists. The two turn cases
								// pass true, false and the conveyor lists again, and they share
								// the trailing true, false, 2f.
								DragMineCartTrackBehavior (_conveyorGhostListUpDown, _conveyorGhostListLeftRight,
									_conveyorGhost, _conveyorTurnRightGhost,
									_conveyorPrefab, _conveyorTurnRightPrefab,
									false, true, 4, 0.5f, 1f, false, 1f,
									temp, temp,
									_canBuildMinecartTrackMask | _doorBottomLayer, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 0, null, _conveyorTurnPrice, _conveyorPrice,
									true, false, 2f);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

						// Right-turn conveyor. The turn ghost fills both ghost positions, and the
						// conveyor direction lists are passed a second time as the single-piece
						// lists.
						case "ConveyorTurnRight":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_conveyorTurnRightGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _conveyorTurnRightGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _conveyorTurnRightGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							if(inFallBack == false) {
								List<GameObject> temp = new List<GameObject>();
								// The mask here is _canBuildMinecartTrackMask alone, without the
								// _doorBottomLayer bits the straight conveyor adds.
								DragMineCartTrackBehavior (_conveyorGhostListUpDown, _conveyorGhostListLeftRight,
									_conveyorTurnRightGhost, _conveyorTurnRightGhost,
									_conveyorPrefab, _conveyorTurnRightPrefab,
									true, false, 4, 0.5f, 1f, false, 1f,
									_conveyorGhostListUpDown, _conveyorGhostListLeftRight,
									_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 0, null, _conveyorTurnPrice, _conveyorPrice,
									true, false, 2f);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Left-turn conveyor, mirroring the right-turn case with
					// _conveyorTurnLeftGhost in both ghost positions.
					case "ConveyorTurnLeft":
						//activate the selected ghost, deactivate the last ghost
						if(_lastUsedGhost != null) {
							if (_conveyorTurnLeftGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
								_mcDragA = Vector3.zero;
								_mcDragB = Vector3.zero;

								if(_lastUsedGhost._exchangeGhost != null) {
									_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
								}
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();

								_mcDragA = Vector3.zero;

								_lastUsedGhost = _conveyorTurnLeftGhost.GetComponent<GhostTrackInfo> ();
								_lastUsedGhost.gameObject.SetActive(true);
							}
						}
						else {
							_lastUsedGhost = _conveyorTurnLeftGhost.GetComponent<GhostTrackInfo>();
							_lastUsedGhost.gameObject.SetActive(true);
						}

						if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
							//are you clicking an existing factory
							bool inFallBack = CheckForFactorySelectFactory();
							if(inFallBack == false) {
								List<GameObject> temp = new List<GameObject>();
								// Apart from the ghost arguments, this call matches the right-turn
								// call argument for argument.
								DragMineCartTrackBehavior (_conveyorGhostListUpDown, _conveyorGhostListLeftRight,
									_conveyorTurnLeftGhost, _conveyorTurnLeftGhost,
									_conveyorPrefab, _conveyorTurnRightPrefab,
									true, false, 4, 0.5f, 1f, false, 1f,
									_conveyorGhostListUpDown, _conveyorGhostListLeftRight,
									_canBuildMinecartTrackMask, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 0, null, _conveyorTurnPrice, _conveyorPrice,
									true, false, 2f);
							}
						}
						else {
							//pointer is over the UI, disable the highlight render
							if (_lastUsedGhost != null) {
								_lastUsedGhost.gameObject.SetActive(false);
								_lastUsedGhost.DisableMyDragGhosts();
							}
						}
						break;

					// Unloading station, built like the loading station from the _unloadStation
					// fields: both direction lists and the station itself are registered, then it
					// is dragged with a null turn ghost and prefab and _clsPrice for both prices.
					case "ConveyorUnloadingStation":
					//activate the selected ghost, deactivate the last ghost
					if(_lastUsedGhost != null) {
						if (_unloadStationGhost.transform.GetInstanceID() != _lastUsedGhost.transform.GetInstanceID()) {
							_mcDragA = Vector3.zero;
							_mcDragB = Vector3.zero;

							if(_lastUsedGhost._exchangeGhost != null) {
								_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
							}
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();

							_mcDragA = Vector3.zero;

							_lastUsedGhost = _unloadStationGhost.GetComponent<GhostTrackInfo> ();
							_lastUsedGhost.gameObject.SetActive(true);
						}
					}
					else {
						_lastUsedGhost = _unloadStationGhost.GetComponent<GhostTrackInfo>();
						_lastUsedGhost.gameObject.SetActive(true);
					}

					// Direction pieces go into the unloading station's own collections, once per
					// transform ID.
					foreach(GameObject halfPipes in _unloadStationGhostListLeftRight) {
						if(!_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(halfPipes);
						}
					}

					foreach(GameObject halfPipes in _unloadStationGhostListUpDown) {
						if(!_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(halfPipes.transform.GetInstanceID())) {
							_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(halfPipes.transform.GetInstanceID(), halfPipes);
							_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(halfPipes);
						}
					}

					// The station registers itself, as the loading station does.
					if(!_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.ContainsKey(_unloadStationGhost.transform.GetInstanceID())) {
						_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragDictionary.Add(_unloadStationGhost.transform.GetInstanceID(), _unloadStationGhost);
						_unloadStationGhost.GetComponent<GhostTrackInfo>()._myDisableDragGOs.Add(_unloadStationGhost);
					}

					if (EventSystem.current.currentSelectedGameObject == null && !EventSystem.current.IsPointerOverGameObject()) {
						//are you clicking an existing factory
						bool inFallBack = CheckForFactorySelectFactory();
						if(!inFallBack) {
							List<GameObject> temp = new List<GameObject>();
							// Same literal values and widened mask as the loading-station call,
							// with the unload lists and prefab.
							DragMineCartTrackBehavior (_unloadStationGhostListUpDown, _unloadStationGhostListLeftRight,
								_unloadStationGhost, null,
								_unloadStationPrefab, null,
								false, true, 5, 0f, 1f, false, 1f,
								temp, temp,
								_canBuildMinecartTrackMask | _doorBottomLayer, _shouldRenderMinecartTrackMask, _mineCartTrackMask, 0, null, _clsPrice, _clsPrice,
								false, false, 2f);
						}
					}
					else {
						//pointer is over the UI, disable the highlight render
						if (_lastUsedGhost != null) {
							// Unlike the loading station, this branch has no fallback for a null
							// _lastUsedGhost.
							_lastUsedGhost.gameObject.SetActive(false);
							_lastUsedGhost.DisableMyDragGhosts();
						}
					}
					break;

				// Any string with no case, null included, lands here. The current ghost and its
				// exchange ghost are hidden, its drag ghosts are disabled, and _lastUsedGhost
				// becomes null, so the next recognised selection takes the plain adopt path with
				// no teardown.
				default:
					if(_lastUsedGhost != null) {
						if(_lastUsedGhost._exchangeGhost != null) {
							_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);
						}
						_lastUsedGhost.gameObject.SetActive(false);
						_lastUsedGhost.DisableMyDragGhosts();
						// Neither drag vector is touched here, and the adopt path does not zero
						// them either, so values from before this point carry over to the next
						// selection.
						_lastUsedGhost = null;
					}
					break;
			}
    }
}
