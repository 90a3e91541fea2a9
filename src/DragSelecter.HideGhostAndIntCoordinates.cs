/*
 * Hides the last used drag ghost and clears hover on a non-factory object, defines an integer
 * coordinate value type, and reports a click that selects a factory other than the one already
 * selected.
 */
using UnityEngine;

public partial class DragSelecter : MonoBehaviour {

	public void VisuallyDisableLastUsedGhost()
	{
		if(null != _lastUsedGhost)
		{
			// The exchange ghost is hidden separately, only when present.
			if(null != _lastUsedGhost._exchangeGhost)
				_lastUsedGhost._exchangeGhost.gameObject.SetActive(false);

			_lastUsedGhost.gameObject.SetActive(false);
			_lastUsedGhost.DisableMyDragGhosts();
		}

		if(null != _currentlyHoverNonFactoryObject)
		{
			_currentlyHoverNonFactoryObject.TurnOffHover();
			_currentlyHoverNonFactoryObject.TurnOffDestroyHover();
			_currentlyHoverNonFactoryObject = null;
		}
	}

	struct IntCoordinates3
	{
		public int x,y,z;
		
		public IntCoordinates3(int vX, int vY, int vZ)
		{
			x=vX;y=vY;z=vZ;
		}
		
		public override bool Equals(object obj)
		{
			if(!(obj is IntCoordinates3))
				return false;
			
			IntCoordinates3 rhs =(IntCoordinates3)obj;
			return x == rhs.x && y == rhs.y && z== rhs.z;
		}
		
		public override int GetHashCode ()
		{
			// Hash XORs the three parts, so (1,2,3) and (2,1,3) both hash to 0; Equals still tells
			// them apart.
			return x ^ y ^ z;
		}
		
		public static bool operator == (IntCoordinates3 a, IntCoordinates3 b)
		{
			return a.Equals(b);
		}
		
		public static bool operator != (IntCoordinates3 a, IntCoordinates3 b)
		{
			return !a.Equals(b);
		}
	};

	bool CheckForFactorySelectFactory()
	{
		if(Input.GetButtonDown("Mouse 1"))
		{
			RaycastHit hit;
			Ray clickRay = _myCam.ScreenPointToRay(Input.mousePosition);
			// Casts from the cursor up to 1000 units, only against layers in _selectionRaycast.
			if(Physics.Raycast(clickRay, out hit, 1000.0f, _selectionRaycast))
			{
				
				FactoryBuilding factoryFound = hit.transform.root.GetComponent<FactoryBuilding>();
				if(null != factoryFound)
				{
					if(null == _currentlySelectedFactoryObject)
					{
						factoryFound.GetComponent<PlayerSelectionAndHover> ().TurnOnSelection();						
						return true;
					}
					else
					{
						// Instance IDs decide whether the hit is a different factory; clicking the
						// already selected one falls through to false.
						if( _currentlySelectedFactoryObject.transform.GetInstanceID() != factoryFound.transform.GetInstanceID())
						{
							factoryFound.GetComponent<PlayerSelectionAndHover> ().TurnOnSelection();							
							return true;
						}
						
					}
					
				}//end if factory
				
			}//end if we hit something
		}//end if button down
		
		return false;//could not find valid selection
		
	}
}
