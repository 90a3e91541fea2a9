/*
 * Handles mouse hover, click selection and delete-mode removal of player objects by casting rays
 * from _myCam through the mouse position. TotalSelectionBehavior is the entry point: it checks UI
 * focus and camera orbiting, then sends control to the delete, hover or select routine that
 * matches the cursor mode. Those routines share the hover field, which each of them resets, and
 * they read the two selected-object fields to decide whether a hit on the selected factory's shell
 * should be passed through to what lies behind it. Passing through means casting again further
 * along the same ray, either by moving the origin forward or by starting just past the hit point;
 * rocks and no-build zones are passed through the same way. SelectionUpdateBehavior works apart
 * from the mouse and fades the selected factory's interior walls according to where this object's
 * transform stands.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class DragSelecter : MonoBehaviour
{
	/// <summary>
	/// Refreshes both current selections. For a selected factory it also sets wall visibility by
	/// comparing this object's transform position, not the mouse, with the building centre plus or
	/// minus twice the half size. That is one full building length from the centre on each side.
	/// </summary>
	public void SelectionUpdateBehavior()
	{
		if(_currentlySelectedNonFactoryObject != null)
		{
			_currentlySelectedNonFactoryObject.UpdateSelection();
		}
		if(_currentlySelectedFactoryObject != null)
		{
			_currentlySelectedFactoryObject.UpdateSelection();

			// The FactoryBuilding is read from the selected object's own transform, not its root.
			// If that transform has none, the wall logic is skipped.
			FactoryBuilding myBuilding = _currentlySelectedFactoryObject.transform.GetComponent<FactoryBuilding>();
			if(myBuilding != null)
			{
				// Example: _middleForwardBack 10 and _halfSizeZDimension 3 give thresholds of 16
				// and 4. At z 20 the north wall fades out, at z 1 the south wall fades out, and at
				// z 10 both walls are shown.
				if(transform.position.z > myBuilding._middleForwardBack + _currentlySelectedFactoryObject.transform.GetComponent<FactoryBuilding>()._halfSizeZDimension * 2)
				{
					FadeOutWall(myBuilding._northWallInterior);
					FadeInWall(myBuilding._southWallInterior);
				}
				else
				if(transform.position.z < myBuilding._middleForwardBack - _currentlySelectedFactoryObject.transform.GetComponent<FactoryBuilding>()._halfSizeZDimension * 2)
				{
					FadeOutWall(myBuilding._southWallInterior);
					FadeInWall(myBuilding._northWallInterior);
				}
				else
				{
					FadeInWall(myBuilding._southWallInterior);
					FadeInWall(myBuilding._northWallInterior);
				}

				// The X test runs on its own after the Z test, so from a diagonal position one
				// north/south wall and one east/west wall can be faded out at the same time.
				if(transform.position.x > myBuilding._middleLeftRight + _currentlySelectedFactoryObject.transform.GetComponent<FactoryBuilding>()._halfSizeXDimension * 2)
				{
					FadeOutWall(myBuilding._eastWallInterior);
					FadeInWall(myBuilding._westWallInterior);
				}
				else
				if(transform.position.x < myBuilding._middleLeftRight - _currentlySelectedFactoryObject.transform.GetComponent<FactoryBuilding>()._halfSizeXDimension * 2)
				{
					FadeOutWall(myBuilding._westWallInterior);
					FadeInWall(myBuilding._eastWallInterior);
				}
				else
				{
					FadeInWall(myBuilding._westWallInterior);
					FadeInWall(myBuilding._eastWallInterior);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when no non-factory object is selected. Otherwise it turns off that object's
	/// selection and clears the field, so later identity checks no longer match it.
	/// </summary>
	void TurnOffCurrentNonfactorySelection()
	{
		if(_currentlySelectedNonFactoryObject != null)
		{
			_currentlySelectedNonFactoryObject.TurnOffSelection();
			_currentlySelectedNonFactoryObject = null;
		}
	}

	/// <summary>
	/// Runs only when no UI element holds focus, the pointer is not over UI, and the main camera's
	/// RtsCameraMouse is not orbiting. EventSystem.current and Camera.main must both exist, and the
	/// camera must carry that component.
	/// </summary>
	public void TotalSelectionBehavior()
	{
		if(EventSystem.current.currentSelectedGameObject == null)
		{
			if(EventSystem.current.IsPointerOverGameObject() == false)
			{
				if(Camera.main.transform.GetComponent<RtsCameraMouse>()._orbitting == false)
				{
					//turn off any interactions with current hover if there is any
					if(_currentlyHoverNonFactoryObject != null)
					{
						_currentlyHoverNonFactoryObject.TurnOffHover();
						_currentlyHoverNonFactoryObject.TurnOffDestroyHover();
						// Clearing the hover here means every frame starts with no hover. The
						// branches below find it again, so an object no longer under the cursor
						// stops being highlighted.
						_currentlyHoverNonFactoryObject = null;
					}

					// Delete mode is checked before build mode. Build mode does nothing here, so
					// while building the hover stays cleared.
					if(_cursorSetter._attemptingDelete)
					{
						//step 1 - is mouse being held down
						if(Input.GetButton("Mouse 1") == true)
						{
							// Counts consecutive frames with the button down; a frame without it
							// resets the count to zero.
							_mouseHeldDeleteFrames ++;
						}
						else
						{
							_mouseHeldDeleteFrames = 0;
						}
						//step 2 - if mouse has been held for 30 or more frames, behave as if the button was pressed
						if(_mouseHeldDeleteFrames >= 30)
						{
							// Example: on frame 1 the button-down deletes, frames 2 to 29 only
							// show the delete hover, and from frame 30 on a delete runs every
							// frame while the button is held. Dragging the cursor then removes
							// each object it passes over.
							DeleteSelectionBehavior(0);
						}
						else
						if(Input.GetButtonDown("Mouse 1") == true)
						{
							DeleteSelectionBehavior(0);
						}
						else
						{
							// DeleteHoverBehavior only fills the hover field. The destroy
							// highlight is switched on afterwards, and only if a candidate was
							// found.
							DeleteHoverBehavior(0);
							if(_currentlyHoverNonFactoryObject != null)
							{
								_currentlyHoverNonFactoryObject.TurnOnDestroyHover();
							}
						}
					}
					else
					if(_cursorSetter._attemptingBuild)
					{
						
					}
					else
					{
						// Outside delete and build modes, a button-down frame selects and any
						// other frame hovers. Select and hover never run in the same frame.
						if(Input.GetButtonDown("Mouse 1") == true)
						{
							SelectionBehavior();
						}
						else
						{
							HoverBehavior();
							if(_currentlyHoverNonFactoryObject != null)
							{
								_currentlyHoverNonFactoryObject.TurnOnHover();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// forceForwardDistance moves the ray origin forward along its direction, so that each
	/// recursive call starts past whatever blocked the previous one. An object that carries the
	/// component itself is deactivated. When only its root has the component, the whole root object
	/// is destroyed. Factory roots are never acted on here.
	/// </summary>
	public void DeleteSelectionBehavior(float forceForwardDistance)
	{
		RaycastHit hit;
		
		Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
		ray.origin = ray.origin + ray.direction * forceForwardDistance;
		// Deleting clears the hover field first, so no stale highlight points at an object that
		// may be removed below.
		_currentlyHoverNonFactoryObject = null;
		
		// Uses the _deletionRaycast layer mask with a range of 10000.
		if(Physics.Raycast(ray, out hit, 10000, _deletionRaycast)){
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					// Any hit whose root is typed "Factory" is retried with the origin 0.1 further
					// on, whether or not that factory is selected. The origin goes 0, 0.1, 0.2 and
					// so on until the shell no longer registers.
					DeleteSelectionBehavior(forceForwardDistance + 0.1f);
				}
				else
				{
					//if non factory
					if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
					{
						//current object IS a player selection and hover
						PlayerSelectionAndHover otherHover = hit.transform.GetComponent<PlayerSelectionAndHover>();
						// An object held by a factory is affected only when that factory is the
						// one currently selected. Clicking through an unselected factory leaves
						// its contents alone.
						if(otherHover._factoryHolder != null)
						{
							if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
							{
								// The selection is dropped before the object is removed, so the
								// selected field does not keep pointing at a deactivated object.
								if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
								{
									TurnOffCurrentNonfactorySelection();
								}
								// The interior flag is read from the FactoryBuilding on the
								// holder's root. The action is skipped while that interior is not
								// being rendered.
								bool isRenderingInterior = true;
								if(otherHover._factoryHolder != null)
								{
									if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
									{
										isRenderingInterior = false;
									}
								}

								if(isRenderingInterior)
								{
									// A hit object that carries the component itself is
									// deactivated rather than destroyed.
									otherHover.DeactivateNoDestroy();
								}
							}
						}
						else
						{
							if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
							{
								TurnOffCurrentNonfactorySelection();
							}
							// In this branch the holder is null, so the flag stays true and the
							// object is always deactivated.
							bool isRenderingInterior = true;
							if(otherHover._factoryHolder != null)
							{
								if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
								{
									isRenderingInterior = false;
								}
							}

							if(isRenderingInterior)
							{
								otherHover.DeactivateNoDestroy();
							}
						}
					}
					else
					{
						// Here the hit collider belongs to a child without the component, so the
						// root's component is used. Destroying its gameObject removes the whole
						// hierarchy.
						if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
						{
							//current object IS a player selection and hover
							PlayerSelectionAndHover otherHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
							if(otherHover._factoryHolder != null)
							{
								if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
								{
									if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
									{
										TurnOffCurrentNonfactorySelection();
									}
									bool isRenderingInterior = true;
									if(otherHover._factoryHolder != null)
									{
										if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
										{
											isRenderingInterior = false;
										}
									}

									if(isRenderingInterior)
									{
										Destroy(otherHover.transform.gameObject);
									}
								}
							}
							else
							{
								if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
								{
									TurnOffCurrentNonfactorySelection();
								}
								bool isRenderingInterior = true;
								if(otherHover._factoryHolder != null)
								{
									if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
									{
										isRenderingInterior = false;
									}
								}

								if(isRenderingInterior)
								{
									Destroy(otherHover.transform.gameObject);
								}
							}
						}
					}
				}
			}
			else
			{
				//not found, do second search

				if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
				{
					//current object IS a player selection and hover
					PlayerSelectionAndHover otherHover = hit.transform.GetComponent<PlayerSelectionAndHover>();
					// Same rules as the branch above, reached when the root has no component but
					// the hit object does.
					if(otherHover._factoryHolder != null)
					{
						if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
						{
							if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
							{
								TurnOffCurrentNonfactorySelection();
							}
							bool isRenderingInterior = true;
							if(otherHover._factoryHolder != null)
							{
								if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
								{
									isRenderingInterior = false;
								}
							}

							if(isRenderingInterior)
							{
								otherHover.DeactivateNoDestroy();
							}
						}
					}
					else
					{
						if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
						{
							TurnOffCurrentNonfactorySelection();
						}
						bool isRenderingInterior = true;
						if(otherHover._factoryHolder != null)
						{
							if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
							{
								isRenderingInterior = false;
							}
						}

						if(isRenderingInterior)
						{
							otherHover.DeactivateNoDestroy();
						}

					}
				}
				else
				{
					
					if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
					{
						//current object IS a player selection and hover
						PlayerSelectionAndHover otherHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
						if(otherHover._factoryHolder != null)
						{
							if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
							{
								if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
								{
									TurnOffCurrentNonfactorySelection();
								}
								bool isRenderingInterior = true;
								if(otherHover._factoryHolder != null)
								{
									if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
									{
										isRenderingInterior = false;
									}
								}

								if(isRenderingInterior)
								{
									Destroy(otherHover.transform.gameObject);
								}
							}
						}
						else
						{
							if(_currentlySelectedNonFactoryObject != null && _currentlySelectedNonFactoryObject.transform.GetInstanceID() == otherHover.transform.GetInstanceID())
							{
								TurnOffCurrentNonfactorySelection();
							}
							bool isRenderingInterior = true;
							if(otherHover._factoryHolder != null)
							{
								if(otherHover._factoryHolder.transform.root.GetComponent<FactoryBuilding>()._renderingInterior == false)
								{
									isRenderingInterior = false;
								}
							}

							if(isRenderingInterior)
							{
								Destroy(otherHover.transform.gameObject);
							}
							
						}
					}
					else
					if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
					{
						// Rocks and no-build zones are stepped through 0.1 units at a time, so
						// objects placed behind them can still be deleted.
						DeleteSelectionBehavior(forceForwardDistance + 0.1f);
					}
				}
			}
		}
	}




	/// <summary>
	/// Uses the same ray and pass-through rules as DeleteSelectionBehavior, but only records the
	/// candidate in the hover field and changes nothing. It does not check _renderingInterior, so
	/// an item it highlights may still be left alone by DeleteSelectionBehavior when its factory's
	/// interior is not rendered.
	/// </summary>
	public void DeleteHoverBehavior(float forceForwardDistance)
	{
		RaycastHit hit;
		
		Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
		ray.origin = ray.origin + ray.direction * forceForwardDistance;
		_currentlyHoverNonFactoryObject = null;
		
		if(Physics.Raycast(ray, out hit, 10000, _deletionRaycast)){
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					// Factory shells are stepped through by 0.1, the same step the delete path
					// uses.
					DeleteHoverBehavior(forceForwardDistance + 0.1f);
				}
				else
				{
					//if non factory
					if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
					{
						//current object IS a player selection and hover
						PlayerSelectionAndHover otherHover = hit.transform.GetComponent<PlayerSelectionAndHover>();
						if(otherHover._factoryHolder != null)
						{
							if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
							{
								// A factory-held object becomes the hover candidate only when its
								// holder is the selected factory; otherwise the field stays null.
								_currentlyHoverNonFactoryObject = otherHover;
							}
						}
						else
						{
							_currentlyHoverNonFactoryObject = otherHover;
						}
					}
					else
					{
						if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
						{
							//current object IS a player selection and hover
							PlayerSelectionAndHover otherHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
							if(otherHover._factoryHolder != null)
							{
								if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
								{
									_currentlyHoverNonFactoryObject = otherHover;
								}
							}
							else
							{
								_currentlyHoverNonFactoryObject = otherHover;
							}
						}
					}
				}
			}
			else
			{
				//not found, do second search

				if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
				{
					//current object IS a player selection and hover
					PlayerSelectionAndHover otherHover = hit.transform.GetComponent<PlayerSelectionAndHover>();
					if(otherHover._factoryHolder != null)
					{
						if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
						{
							_currentlyHoverNonFactoryObject = otherHover;
						}
					}
					else
					{
						_currentlyHoverNonFactoryObject = otherHover;
					}
				}
				else
				{
					
					if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
					{
						//current object IS a player selection and hover
						PlayerSelectionAndHover otherHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
						if(otherHover._factoryHolder != null)
						{
							if(_currentlySelectedFactoryObject != null && _currentlySelectedFactoryObject.transform.GetInstanceID() == otherHover._factoryHolder.transform.GetInstanceID())
							{
								_currentlyHoverNonFactoryObject = otherHover;
							}
						}
						else
						{
							_currentlyHoverNonFactoryObject = otherHover;
						}
					}
					else
					if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
					{
						// Rocks and no-build zones are stepped by 2 here instead of 0.1, so the
						// origin goes 0, 2, 4 and so on.
						DeleteHoverBehavior(forceForwardDistance + 2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the _selectionRaycast mask. A component on the hit object wins first, then one on its
	/// root. The selected factory is looked through to reach its contents, while an unselected
	/// factory itself becomes the hover.
	/// </summary>
	public void HoverBehavior()
	{
		RaycastHit hit;
		
		Ray ray = _myCam.ScreenPointToRay(Input.mousePosition);
		_currentlyHoverNonFactoryObject = null;
		
		if(Physics.Raycast(ray, out hit, 10000, _selectionRaycast)){
			if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
			{
				_currentlyHoverNonFactoryObject = hit.transform.GetComponent<PlayerSelectionAndHover>();
			}
			else
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					if(_currentlySelectedFactoryObject != null)
					{
						if(_currentlySelectedFactoryObject.transform.GetInstanceID() == hitHover.transform.GetInstanceID())
						{
							// Casts again from 0.01 past the hit point in the same direction,
							// instead of moving the original origin.
							HoverBehaviorIterate(hit.point + ray.direction * 0.01f, ray.direction);
						}
						else
						{
							_currentlyHoverNonFactoryObject = hitHover;
						}
					}
					else
					{
						_currentlyHoverNonFactoryObject = hitHover;
					}
				}
				else
				{
					_currentlyHoverNonFactoryObject = hitHover;
				}
			}
			else
			if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
			{
				HoverBehaviorIterate(hit.point + ray.direction * 0.01f, ray.direction);
			}
		}
	}


	/// <summary>
	/// Repeats the HoverBehavior rules from any start point and calls itself while it keeps hitting
	/// the selected factory or a rock or no-build zone. The caller has already cleared the hover,
	/// so if nothing further is hit the hover stays null.
	/// </summary>
	public void HoverBehaviorIterate(Vector3 newStartPoint, Vector3 direction)
	{
		RaycastHit hit;
		
		Ray oldRay = new Ray(newStartPoint, direction);
		if(Physics.Raycast(oldRay, out hit, 10000, _selectionRaycast)){
			if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
			{
				_currentlyHoverNonFactoryObject = hit.transform.GetComponent<PlayerSelectionAndHover>();
			}
			else
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					if(_currentlySelectedFactoryObject != null)
					{
						if(_currentlySelectedFactoryObject.transform.GetInstanceID() == hitHover.transform.GetInstanceID())
						{
							HoverBehaviorIterate(hit.point + oldRay.direction * 0.01f, oldRay.direction);
						}
						else
						{
							_currentlyHoverNonFactoryObject = hitHover;
						}
					}
					else
					{
						_currentlyHoverNonFactoryObject = hitHover;
					}
				}
				else
				{
					_currentlyHoverNonFactoryObject = hitHover;
				}
			}
			else
			if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
			{
				HoverBehaviorIterate(hit.point + oldRay.direction * 0.01f, oldRay.direction);
			}
		}
	}

	/// <summary>
	/// Works only through the components' TurnOnSelection and TurnOffSelection calls and never
	/// writes the selected fields itself. It resolves hits in the same priority order as
	/// HoverBehavior.
	/// </summary>
	public void SelectionBehavior()
	{
		RaycastHit hit;

		Ray ray = _myCam.ScreenPointToRay (Input.mousePosition);
		
		//cast a ray onto terrain, find what was hit
		if(Physics.Raycast(ray, out hit, 10000, _selectionRaycast))
		{
			if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
			{
				hit.transform.GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
			}
			else
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					if(_currentlySelectedFactoryObject != null)
					{
						if(_currentlySelectedFactoryObject.transform.GetInstanceID() == hitHover.transform.GetInstanceID())
						{
							SelectBehaviorIterate(hit.point + ray.direction * 0.01f, ray.direction);
						}
						else
						{
							hitHover.TurnOnSelection();
						}
					}
					else
					{
						hitHover.TurnOnSelection();
					}
				}
				else
				{
					hitHover.TurnOnSelection();
				}
			}
			else
			if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
			{
				SelectBehaviorIterate(hit.point + ray.direction * 0.01f, ray.direction);
			}
			else
			{
				// A hit with no component and no pass-through tag counts as clicking empty ground:
				// the cached menu is told first, then at most one selection level is cleared. The
				// first empty click clears the item inside a factory, and the second clears the
				// factory.
				if(_cachedOpenMenu != null)
				{
					_cachedOpenMenu.ReclickFromDragSelect();
				}
				//selecting nothing, should clear
				if(_currentlySelectedNonFactoryObject != null)
				{
					_currentlySelectedNonFactoryObject.TurnOffSelection();
				}
				else
				if(_currentlySelectedFactoryObject != null)
				{
					_currentlySelectedFactoryObject.TurnOffSelection();
				}
			}
		}
		else
		{
			// Same clearing when the ray hits nothing within 10000 units.
			if(_cachedOpenMenu != null)
			{
				_cachedOpenMenu.ReclickFromDragSelect();
			}
			//selecting nothing, should clear
			if(_currentlySelectedNonFactoryObject != null)
			{
				_currentlySelectedNonFactoryObject.TurnOffSelection();
			}
			else
			if(_currentlySelectedFactoryObject != null)
			{
				_currentlySelectedFactoryObject.TurnOffSelection();
			}
		}

	}

	/// <summary>
	/// Resolves like SelectionBehavior from a point past the hit. On an empty result it clears only
	/// the non-factory selection, so clicking through the selected factory onto nothing keeps that
	/// factory selected.
	/// </summary>
	public void SelectBehaviorIterate(Vector3 newStartPoint, Vector3 direction)
	{
		RaycastHit hit;
		
		Ray oldRay = new Ray(newStartPoint, direction);
		
		//cast a ray onto terrain, find what was hit
		if(Physics.Raycast(oldRay, out hit, 10000, _selectionRaycast))
		{
			if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
			{
				hit.transform.GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
			}
			else
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					if(_currentlySelectedFactoryObject != null)
					{
						if(_currentlySelectedFactoryObject.transform.GetInstanceID() == hitHover.transform.GetInstanceID())
						{
							SelectBehaviorIterate(hit.point + oldRay.direction * 0.01f, oldRay.direction);
						}
						else
						{
							hitHover.TurnOnSelection();
						}
					}
					else
					{
						hitHover.TurnOnSelection();
					}
				}
				else
				{
					hitHover.TurnOnSelection();
				}
			}
			else
			if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
			{
				SelectBehaviorIterate(hit.point + oldRay.direction * 0.01f, oldRay.direction);
			}
			else
			{
				if(_cachedOpenMenu != null)
				{
					_cachedOpenMenu.ReclickFromDragSelect();
				}
				//selecting nothing, should clear
				if(_currentlySelectedNonFactoryObject != null)
				{
					_currentlySelectedNonFactoryObject.TurnOffSelection();
				}
			}
		}
		else
		{
			if(_cachedOpenMenu != null)
			{
				_cachedOpenMenu.ReclickFromDragSelect();
			}
			//selecting nothing, should clear
			if(_currentlySelectedNonFactoryObject != null)
			{
				_currentlySelectedNonFactoryObject.TurnOffSelection();
			}
		}
	}

	/// <summary>
	/// Uses the same resolution as SelectionBehavior but returns the _myObjectType of the object
	/// that would be selected, without calling any selection methods. Pass-through cases hand their
	/// result over to SelectBehaviorIterateString.
	/// </summary>
	public string SelectionBehaviorString()
	{
		RaycastHit hit;
		
		Ray ray = _myCam.ScreenPointToRay (Input.mousePosition);
		
		//cast a ray onto terrain, find what was hit
		if(Physics.Raycast(ray, out hit, 10000, _selectionRaycast))
		{
			if(hit.transform.GetComponent<PlayerSelectionAndHover>() != null)
			{
				return hit.transform.GetComponent<PlayerSelectionAndHover>()._myObjectType;
			}
			else
			if(hit.transform.root.GetComponent<PlayerSelectionAndHover>() != null)
			{
				PlayerSelectionAndHover hitHover = hit.transform.root.GetComponent<PlayerSelectionAndHover>();
				if(hitHover._myObjectType == "Factory")
				{
					if(_currentlySelectedFactoryObject != null)
					{
						if(_currentlySelectedFactoryObject.transform.GetInstanceID() == hitHover.transform.GetInstanceID())
						{
							return SelectBehaviorIterateString(hit.point + ray.direction * 0.01f, ray.direction);
						}
						else
						{
							return hitHover._myObjectType;
						}
					}
					else
					{
						return hitHover._myObjectType;
					}
				}
				else
				{
					return hitHover._myObjectType;
				}
			}
			else
			if(hit.transform.root.GetComponent<RockTag>() != null || hit.transform.root.GetComponent<NoBuildZoneTag>() != null)
			{
				return SelectBehaviorIterateString(hit.point + ray.direction * 0.01f, ray.direction);
			}
		}
		// Reached when the ray hits nothing, or hits something that has no component and no rock
		// or no-build tag.
		return string.Empty;
	}
}
