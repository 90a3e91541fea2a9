/*
 * Every LateUpdate, picks at most one UI panel to trail the mouse and places it beside the cursor.
 * Other scripts drive it through the public mode fields: build attempts with a cost or error key,
 * delete mode, and an explain key for UI or resource hovers. The frame's work runs in a fixed
 * order: hide last frame's panels, choose a build or delete panel, let a UI or resource tooltip
 * override that choice, then recompute the gap with SetOffsets and flip the panel left or down so
 * it stays on screen. Panels for text keys are looked up in the CanvasLoader's English-key
 * dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CurosorSetter : MonoBehaviour {

	public string _explainString = string.Empty;
	/// <summary>
	/// When not empty during a build attempt, the panel for this key (after trimming) is shown
	/// instead of the normal build panel; the insufficient-funds case writes into it and nothing in
	/// this class clears it.
	/// </summary>
	public string _attemptBuildingErrorKey = string.Empty;
	/// <summary>
	/// Key of the tooltip panel shown while the pointer is over UI or a resource; empty means no
	/// tooltip.
	/// </summary>
	public string _hoverExplainHoverKey = string.Empty;

	/// <summary>
	/// Supplies _englishKeyToUIElement, mapping English text keys to their panels; keys read
	/// through the indexer must exist there.
	/// </summary>
	public CanvasLoader _loader;

	public bool _hoveringForExplain = false;

	/// <summary>
	/// Mode panels expect a Text on child index 1 for the cost or refund label.
	/// </summary>
	public GameObject _cursorFollowBuildingPole;
	public GameObject _cursorFollowBuildingMineCart;
	public GameObject _cursorFollowBuilding;
	public GameObject _cursorFollowBuildingCant;
	public GameObject _cursorFollowDelete;
	public GameObject _cursorFollowDeleteHover;
	public GameObject _cursorFollowExplainHover;

	/// <summary>
	/// Panel chosen for the current frame; it is hidden at the start of the next LateUpdate, so it
	/// stays visible only while it is chosen again.
	/// </summary>
	GameObject _cachedCursorFollow = null;

	/// <summary>
	/// Pixel gap between cursor and panel; Awake scales it to the screen and SetOffsets rewrites it
	/// before every placement.
	/// </summary>
	float _normalOffsetX = 30;
	float _normalOffsetY = 10;

	public bool _attemptingBuild = false;
	/// <summary>
	/// Shown as "-" when zero or negative, otherwise grouped with N0, so 12500 reads "12,500" in an
	/// English culture.
	/// </summary>
	public int _attemptBuildingCost = 0;

	public bool _hoveringExplainHover;
	public bool _attemptingDelete = false;

	public bool _hoverDelete = false;
	/// <summary>
	/// Sale price of the hovered object, copied each delete-mode frame for the refund label.
	/// </summary>
	public int _hoverDeleteReturn = 0;
	/// <summary>
	/// Highlight object returned by the hovered object, kept so the next frame can switch it off.
	/// </summary>
	GameObject _cachedDestroyHover;

	public LayerMask _everythingLayer;

	// MOUSE AND KEYBOARD FUNCTIONALITY HOVERING RESOURCE
	public bool _hoveringResource = false;

	public GameObject _testFollow;

	private void Awake() {
		// Initial gaps scale with resolution: 1920x1080 gives X = 96 and Y = 36.
		_normalOffsetY = (Screen.height/30f);
		_normalOffsetX = (Screen.width/20f);
	}

	void LateUpdate() {
		// Hide everything shown last frame first; only what the branches below pick again becomes
		// visible.
		if (_cachedCursorFollow != null)
			_cachedCursorFollow.gameObject.SetActive(false);
		if (_cursorFollowBuildingCant != null)
			_cursorFollowBuildingCant.gameObject.SetActive(false);
		if (_cachedDestroyHover != null)
			_cachedDestroyHover.gameObject.SetActive(false);


		// Build feedback only when "Mouse 3" is not held, interiors are not all being rendered and
		// DragSelecter's recently-built cache reads "none"; build mode also switches delete mode
		// off.
		if (_attemptingBuild && !Input.GetButton("Mouse 3") && !Camera.main.transform.GetComponent<DragSelecter>()._currentlyRenderingAllFactoryInteriors && Camera.main.transform.GetComponent<DragSelecter>().GetRecentlyBuiltObjectCacheString() == "none") {
			_attemptingDelete = false;
			// An error key wins over the money and selection checks; if the trimmed key is missing
			// from the dictionary, the panel reference from the previous frame is kept.
			if (_attemptBuildingErrorKey != string.Empty) {
				_attemptBuildingErrorKey = _attemptBuildingErrorKey.Trim();
				if (_loader._englishKeyToUIElement.ContainsKey(_attemptBuildingErrorKey)) {
					_cachedCursorFollow = _loader._englishKeyToUIElement[_attemptBuildingErrorKey];
					if (_attemptBuildingCost <= 0) {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = "-";
					}
					else {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = _attemptBuildingCost.ToString("N0");
					}
				}
			}
			else if (_attemptBuildingCost > Camera.main.transform.GetComponent<PlayerMoney>()._money) {
				// Storing the key makes later frames take the error branch until another script
				// resets it.
				_attemptBuildingErrorKey = "Insufficient funds.";
				_cachedCursorFollow = _loader._englishKeyToUIElement[_attemptBuildingErrorKey];
				_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = _attemptBuildingCost.ToString("N0");
			}
			else {
				// Mine track selection is checked before power poles, and any other selection uses
				// the generic build panel.
				if (Camera.main.transform.GetComponent<DragSelecter>()._mineTrackSelected) {
					_cachedCursorFollow = _cursorFollowBuildingMineCart;
					if (_attemptBuildingCost <= 0) {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = "-";
					}
					else {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = _attemptBuildingCost.ToString("N0");
					}
				}
				else if (Camera.main.transform.GetComponent<DragSelecter>()._powerPoleSelected) {
					_cachedCursorFollow = _cursorFollowBuildingPole;
					if (_attemptBuildingCost <= 0) {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = "-";
					}
					else {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = _attemptBuildingCost.ToString("N0");
					}
				}
				else {
					_cachedCursorFollow = _cursorFollowBuilding;
					if (_attemptBuildingCost <= 0) {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = "-";
					}
					else {
						_cachedCursorFollow.transform.GetChild(1).transform.GetComponent<Text>().text = _attemptBuildingCost.ToString("N0");
					}
				}
			}


		}
		else if (_attemptingDelete && !Input.GetButton("Mouse 3") && !Camera.main.transform.GetComponent<DragSelecter>()._currentlyRenderingAllFactoryInteriors) {
			// Stays false unless DragSelecter reports a hovered non-factory object, in which case
			// the refund panel replaces the plain delete panel.
			bool negativeCodeHit = false;
			if (Camera.main.GetComponent<DragSelecter>()._currentlyHoverNonFactoryObject != null) {
				negativeCodeHit = true;
				_hoverDeleteReturn = Camera.main.GetComponent<DragSelecter>()._currentlyHoverNonFactoryObject._myObjectSalePrice;
				// The returned highlight is switched on now and off at the top of the next frame,
				// so it follows whatever object is hovered.
				_cachedDestroyHover = Camera.main.GetComponent<DragSelecter>()._currentlyHoverNonFactoryObject.TurnOnDestroyHoverSimple();
				if (_cachedDestroyHover != null) {
					_cachedDestroyHover.gameObject.SetActive(true);
				}
				_cachedCursorFollow = _cursorFollowDeleteHover;
				_cursorFollowDeleteHover.transform.GetChild(1).GetComponent<Text>().text = _hoverDeleteReturn.ToString("N0");
			}
			if (!negativeCodeHit) {
				_cachedCursorFollow = _cursorFollowDelete;
			}
		}
		else {
			// No mode: nothing trails the cursor unless a tooltip below takes over.
			_cachedCursorFollow = null;
		}

		// A selected UI element or the pointer over UI suppresses the mode panel; only the explain
		// tooltip may show, measured by its child 0 rather than its root.
		if (EventSystem.current.currentSelectedGameObject != null || EventSystem.current.IsPointerOverGameObject()) {
			_cachedCursorFollow = null;
			if (_hoverExplainHoverKey != string.Empty) {
				_cachedCursorFollow = _loader._englishKeyToUIElement[_hoverExplainHoverKey];
				_cachedCursorFollow.gameObject.SetActive(true);
				SetOffsets();
				// Right-edge test: with width 300, mouse x 1800 and gap 20 on a 1920 screen, 300 +
				// 1800 + 20 = 2120 > 1920, so the pivot goes left to 1800 - 150 - 20 = 1630.
				if (_cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x + Input.mousePosition.x + _normalOffsetX > Screen.width) {
					// Vertical test: below the cursor if its full height plus gap fits above y =
					// 0, otherwise above it.
					if (Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
						Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
					}
					else {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
						Input.mousePosition.y + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
					}
				}
				else {
					if (Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
						Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
					}
					else {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
						Input.mousePosition.y + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
					}
				}

			}

		}
		else if (_hoveringResource && _cachedCursorFollow == null) {
			if (_hoverExplainHoverKey != string.Empty) {
				_cachedCursorFollow = _loader._englishKeyToUIElement[_hoverExplainHoverKey];
				_cachedCursorFollow.gameObject.SetActive(true);
				SetOffsets();
				if (_cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x + Input.mousePosition.x + _normalOffsetX > Screen.width) {
					if (Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
						Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
					}
					else {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
						Input.mousePosition.y + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
					}

				}
				else {
					if (Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
						Input.mousePosition.y - _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
					}
					else {
						_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
						Input.mousePosition.y + _cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
					}
				}

			}
		}
		else if (_cachedCursorFollow != null) {
			_cachedCursorFollow.gameObject.SetActive(true);
			SetOffsets();
			if (_cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.x + Input.mousePosition.x + _normalOffsetX > Screen.width) {
				if (Input.mousePosition.y - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
					_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
					Input.mousePosition.y - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
				}
				else {
					_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.x / 2 - _normalOffsetX,
					Input.mousePosition.y + _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
				}

			}
			else {
				if (Input.mousePosition.y - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y - _normalOffsetY > 0) {
					_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
				Input.mousePosition.y - _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y / 2 - _normalOffsetY, Input.mousePosition.z);
				}
				else {
					_cachedCursorFollow.transform.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x + _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.x / 2 + _normalOffsetX,
				Input.mousePosition.y + _cachedCursorFollow.GetComponent<RectTransform>().sizeDelta.y / 2 + _normalOffsetY, Input.mousePosition.z);
				}
			}

		}

	}


	/// <summary>
	/// Recomputes the gaps for the current panel from screen size and panel size, so it must run
	/// after _cachedCursorFollow is assigned.
	/// </summary>
	private void SetOffsets() {
		if (_cachedCursorFollow != null) {
			if (_cachedCursorFollow.GetComponent<CursorFollowerPersonalOffset>() != null) {
				// Personal offsets replace the size term: at 1920x1080 with both offsets 0, Y =
				// (657 - 1080) * -0.05 = 21.15 and X = (1955 - 1920) * -0.03 = -1.05.
				_normalOffsetY = (657 - Screen.height + _cachedCursorFollow.GetComponent<CursorFollowerPersonalOffset>()._yOffset) * -.05f;
				_normalOffsetX = (1955 - Screen.width + _cachedCursorFollow.GetComponent<CursorFollowerPersonalOffset>()._xOffset) * -.03f;
			}
			else {
				// Without personal offsets, child 0's size beyond 218x84 adds 1.5 per pixel; a
				// child 318 wide on a 1920 screen gives X = (35 + 150) * -0.03 = -5.55.
				_normalOffsetY = (657 - Screen.height + (_cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y - 84) * 1.5f) * -.05f;
				_normalOffsetX = (1955 - Screen.width + (_cachedCursorFollow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x - 218) * 1.5f) * -.03f;
			}
		}

	}
}

/// <summary>
/// Per-panel values SetOffsets uses in place of the size-derived term, letting a panel tune its own
/// gap.
/// </summary>
public class CursorFollowerPersonalOffset : MonoBehaviour {
	public float _yOffset;
	public float _xOffset;
}
