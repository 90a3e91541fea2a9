/*
 * Wall segments sit on the ground, give approaching aliens spots to attack and keep ordered lists
 * of neighbouring walls. Awake snaps the NavMeshLink's two ends to the ground on either side.
 * AttackPointList and AlienFaceDirection turn an alien's position into the side it faces plus two
 * points on that side. AddWallToList files each neighbour into one of four lists by quadrant in
 * this wall's local frame. OnDeath asks every listed neighbour to drop this wall through
 * RemoveWallFromList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A neighbouring wall and its offset from the owning wall, in the owner's local axes.
/// </summary>
public class WallCoord {
	public Wall _thisWall;
	public Vector3 _relativePos;
}

public class Wall : MonoBehaviour {

	public int _maxAliensHere = 3;
	public int _aliensHere;
	public int _healthPoints = 100;
	public bool _partOfcompleteLoop;
	public LayerMask _groundMask;

	public List<WallCoord> _leftMostWallsFront = new List<WallCoord>();
	public List<WallCoord> _rightMostWallsFront = new List<WallCoord>();
	public List<WallCoord> _leftMostWallsBack = new List<WallCoord>();
	public List<WallCoord> _rightMostWallsBack = new List<WallCoord>();

	void Awake () {
		RaycastHit hit;

		// Rays start 20 units above the points one unit ahead and one unit behind, and reach 60
		// units down against _groundMask. A hit sets only the y of the link's start or end; a miss
		// leaves it as it was.
		Ray ray = new Ray(transform.position + transform.forward + new Vector3(0,20f,0), -Vector3.up);
		
		
			if(Physics.Raycast(ray, out hit, 60, _groundMask)){
			transform.GetComponent<NavMeshLink>().startPoint = new Vector3(transform.GetComponent<NavMeshLink>().startPoint.x, hit.point.y, transform.GetComponent<NavMeshLink>().startPoint.z);
		}
		
		ray = new Ray(transform.position - transform.forward + new Vector3(0,20f,0), -Vector3.up);
			if(Physics.Raycast(ray, out hit, 60, _groundMask)){
			transform.GetComponent<NavMeshLink>().endPoint = new Vector3(transform.GetComponent<NavMeshLink>().endPoint.x, hit.point.y, transform.GetComponent<NavMeshLink>().endPoint.z);
		}
	}

	public List<Vector3> AttackPointList (Vector3 approachingPosition) {
		List<Vector3> attackPoints = new List<Vector3>();
		// The first entry is a direction, not a position; the two that follow are world positions.
		Vector3 faceDirection = AlienFaceDirection(approachingPosition);
		attackPoints.Add(faceDirection);
		// This compares the world-space face direction with the world-space right vector.
		if(faceDirection != transform.right) {
			// The points sit 3 and 1.9 units out on the side the alien approaches from: a face
			// direction of -right means the alien is on the +right side.
			Vector3 corner1 = transform.position + (transform.right * 3f);
			Vector3 corner2 = transform.position + (transform.right * 1.9f);

			// One random offset moves both points along forward by the same amount. Example: a z
			// scale of 6 gives an offset between -2 and 2.
			float randomForwardValue = Random.Range(-(transform.localScale.z / 3f), (transform.localScale.z / 3f));
			corner1 += (transform.forward * randomForwardValue);
			corner2 += (transform.forward * randomForwardValue);

			attackPoints.Add(corner1);
			attackPoints.Add(corner2);
			
		} else {
			Vector3 corner1 = transform.position - (transform.right * 3f);
			Vector3 corner2 = transform.position - (transform.right * 1.9f);

			float randomForwardValue = Random.Range(-(transform.localScale.z / 3f), (transform.localScale.z / 3f));
			corner1 += (transform.forward * randomForwardValue);
			corner2 += (transform.forward * randomForwardValue);
		
			attackPoints.Add(corner1);
			attackPoints.Add(corner2);
		}
		return attackPoints;
	}

	public Vector3 AlienFaceDirection (Vector3 approachingPosition) {
		Vector3 fromAlienToWall = transform.position - approachingPosition;
		// A positive dot means the alien lies on the -right side, so it faces +right; a dot of
		// exactly zero gives -right.
		float side = Vector3.Dot(fromAlienToWall, transform.right);
		if(side > 0) {
			return transform.right;
		}else {
			return -transform.right;
		}
	}

	public void AddWallToList (Wall otherWall) {

		// The offset is in this wall's local axes, so x picks right or left and z picks front or
		// back. An x or z of exactly zero counts as left or back.
		Vector3 relativePos = transform.InverseTransformDirection(otherWall.transform.position - transform.position);
		WallCoord wallStats = new WallCoord {
			_relativePos = relativePos,
			_thisWall = otherWall
		};
		

		if(relativePos.x > 0) {
			if(relativePos.z > 0) {				//RIGHT FRONT /ooooo/
				// Right lists are kept ascending by x and left lists descending, so both run from
				// nearest the wall outward, and an equal x goes after existing entries. Example:
				// right-front x values 1 and 4 with a new x of 2.5 stop the count at 1, giving 1,
				// 2.5, 4.
				int counter = 0;
				foreach(WallCoord aWall in _rightMostWallsFront){
					if(wallStats._relativePos.x < aWall._relativePos.x) {
						break;
					}
					counter ++;
				}
				bool nyttaWall = true;
				// A wall already in this list, matched by transform instance ID, is not added
				// again.
				foreach(WallCoord testWall in _rightMostWallsFront) {
					if(testWall._thisWall.transform.GetInstanceID() == otherWall.transform.GetInstanceID()) {
						nyttaWall = false;
						break;
					}
				}
				if(nyttaWall) {
					_rightMostWallsFront.Insert(counter, wallStats);
				}
			} else {							//RIGHT BACK /ooooo/
				int counter = 0;
				foreach(WallCoord aWall in _rightMostWallsBack){
					if(wallStats._relativePos.x < aWall._relativePos.x) {
						break;
					}
					counter ++;
				}
				bool nyttaWall = true;
				foreach(WallCoord testWall in _rightMostWallsBack) {
					if(testWall._thisWall.transform.GetInstanceID() == otherWall.transform.GetInstanceID()) {
						nyttaWall = false;
						break;
					}
				}
				if(nyttaWall) {
					_rightMostWallsBack.Insert(counter, wallStats);
				}
			}
		} else {
			if(relativePos.z > 0) {				//LEFT FRONT \ooooo\
				int counter = 0;
				foreach(WallCoord aWall in _leftMostWallsFront){
					if(wallStats._relativePos.x > aWall._relativePos.x) {
						break;
					}
					counter ++;
				}
				bool nyttaWall = true;
				foreach(WallCoord testWall in _leftMostWallsFront) {
					if(testWall._thisWall.transform.GetInstanceID() == otherWall.transform.GetInstanceID()) {
						nyttaWall = false;
						break;
					}
				}
				if(nyttaWall) {
					_leftMostWallsFront.Insert(counter, wallStats);
				}
			} else {							//LEFT BACK \ooooo\
				int counter = 0;
				foreach(WallCoord aWall in _leftMostWallsBack){
					if(wallStats._relativePos.x > aWall._relativePos.x) {
						break;
					}
					counter ++;
				}
				bool nyttaWall = true;
				foreach(WallCoord testWall in _leftMostWallsBack) {
					if(testWall._thisWall.transform.GetInstanceID() == otherWall.transform.GetInstanceID()) {
						nyttaWall = false;
						break;
					}
				}
				if(nyttaWall) {
					_leftMostWallsBack.Insert(counter, wallStats);
				}
			}
		}
	}

	public Wall RequestWallTarget(Vector3 requestPoint) {
		// Returns this wall whatever the request point.
		return this;
	}

	void OnDeath () {
		// Each neighbour removes this wall from its own lists.
		foreach (WallCoord aWallCoord in _rightMostWallsBack) {
			aWallCoord._thisWall.RemoveWallFromList(this);	
		}
		foreach (WallCoord aWallCoord in _rightMostWallsFront) {
			aWallCoord._thisWall.RemoveWallFromList(this);	
		}
		foreach (WallCoord aWallCoord in _leftMostWallsBack) {
			aWallCoord._thisWall.RemoveWallFromList(this);	
		}
		foreach (WallCoord aWallCoord in _leftMostWallsFront) {
			aWallCoord._thisWall.RemoveWallFromList(this);	
		}
	}

	public void RemoveWallFromList (Wall removeWall) {
		// The lists are searched in the order left back, right back, left front, right front. The
		// first match is removed and the method returns, so one call removes at most one entry;
		// the break comes before the increment, so counter holds the matching index.
		int counter = 0;
		bool death = false;
		foreach(WallCoord aWallCoord in _leftMostWallsBack) {
			if(aWallCoord._thisWall.transform.GetInstanceID() == removeWall.transform.GetInstanceID()) {
				death = true;
				break;
			}
			counter ++;
		}
		if(death) {
			_leftMostWallsBack.RemoveAt(counter);
			return;
		}
		counter = 0;
		death = false;
		foreach(WallCoord aWallCoord in _rightMostWallsBack) {
			if(aWallCoord._thisWall.transform.GetInstanceID() == removeWall.transform.GetInstanceID()) {
				death = true;
				break;
			}
			counter ++;
		}
		if(death) {
			_rightMostWallsBack.RemoveAt(counter);
			return;
		}
		counter = 0;
		death = false;
		foreach(WallCoord aWallCoord in _leftMostWallsFront) {
			if(aWallCoord._thisWall.transform.GetInstanceID() == removeWall.transform.GetInstanceID()) {
				death = true;
				break;
			}
			counter ++;
		}
		if(death) {
			_leftMostWallsFront.RemoveAt(counter);
			return;
		}
		counter = 0;
		death = false;
		foreach(WallCoord aWallCoord in _rightMostWallsFront) {
			if(aWallCoord._thisWall.transform.GetInstanceID() == removeWall.transform.GetInstanceID()) {
				death = true;
				break;
			}
			counter ++;
		}
		if(death) {
			_rightMostWallsFront.RemoveAt(counter);
			return;
		}
	}
}
