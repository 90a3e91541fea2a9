/*
 * Helper methods of DragSelecter for placement ghosts and mesh grouping. They recolour ghost
 * objects, snap points to a bounded grid at _levelHeight, and find which StaticMeshCombineMaster a
 * placed piece belongs to by casting upward against ceiling layers. They also collect each piece's
 * meshes and scaffolding combiners into caller-owned dictionaries keyed by instance ID, and hide
 * ghost objects. The snapping reads the _min/_max grid-unit bounds, and the master lookups read
 * the two cast masks; when no master is found, the master component on Camera.main is the default.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class DragSelecter : MonoBehaviour 
{
	/// <summary>
	/// Expects every ghost in every sublist to carry a GhostTrackInfo, and sets the colour through
	/// its TurnColor rather than on renderers directly.
	/// </summary>
	private void ChangeGhostColorList(List<List<GameObject>> ghostLists, Color setColor)
	{
		foreach (List<GameObject> subList in ghostLists)
		{
			foreach (GameObject ghost in subList)
			{
				ghost.GetComponent<GhostTrackInfo>().TurnColor(setColor);
			}
		}
	}

	/// <summary>
	/// Snaps a footprint Nx by Nz cells so that its centre lands on the grid: on cell lines for
	/// even sizes, and on half-cell offsets for odd sizes.
	/// </summary>
	private Vector3 ConvertToNbyNGrid(Vector3 point, float Nx, float Nz)
	{
		float newX = 0;
		float newZ = 0;
		
		// Nx is rounded before the parity test, so 2.0 counts as even and 3.0 as odd. Even sizes
		// snap to multiples of Nx clamped to the raw bounds.
		if (Mathf.RoundToInt(Nx) % 2 == 0)
		{
			newX = Mathf.Clamp(Mathf.Round(point.x / Nx) * Nx, _minXDimensionGridUnit, _maxXDimensionGridUnit);
		}
		else 
		{
			// Odd sizes clamp to the grid multiples at least half a cell inside each bound before
			// the half-cell shift, so the shifted value stays on the grid and within the bounds.
			newX = Mathf.Clamp(Mathf.Round(point.x / Nx) * Nx, Mathf.CeilToInt((_minXDimensionGridUnit + Nx/2) / Nx) * Nx, Mathf.Floor((_maxXDimensionGridUnit - Nx/2) / Nx) * Nx);
			
			// The half-cell shift moves toward the input point. Example with Nx=3 and x=4:
			// Round(4/3)*3 = 3, and 3 < 4 gives 4.5. A point exactly on a multiple is not shifted.
			if (newX > point.x)
			{
				newX -= (Nx/2);
			}
			else if (newX < point.x)
			{
				newX += (Nx/2);
			}
		}
		
		// Z follows the same even/odd rules as X, using Nz and the Z bounds.
		if (Mathf.RoundToInt(Nz) % 2 == 0)
		{
			newZ = Mathf.Clamp(Mathf.Round(point.z / Nz) * Nz, _minZDimensionGridUnit, _maxZDimensionGridUnit);
		}
		else 
		{
			newZ = Mathf.Clamp(Mathf.Round(point.z / Nz) * Nz, Mathf.CeilToInt((_minZDimensionGridUnit + Nz/2) / Nz) * Nz, Mathf.Floor((_maxZDimensionGridUnit - Nz/2) / Nz) * Nz);
			
			if (newZ > point.z)
			{
				newZ -= (Nz/2);
			}
			else if (newZ < point.z)
			{
				newZ += (Nz/2);
			}
		}
		
		// The input y is discarded; every snapped point sits at _levelHeight.
		return new Vector3(newX, _levelHeight, newZ);
	}

	/// <summary>
	/// Returns the point closest to point on the grid that starts at gridOrigin with cells
	/// gridSpacing wide. The grid lies in the plane of gridOrigin, so y is gridOrigin's.
	/// </summary>
	private Vector3 GridPointClosestToPoint(Vector3 gridOrigin, Vector3 point, int gridSpacing)
	{
		// Example: origin x=1, point x=6, spacing 4: Round(5/4)=1, so x=1+4=5.
		return gridOrigin + new Vector3(Mathf.Round((point.x - gridOrigin.x) / gridSpacing) * gridSpacing, 0, Mathf.Round((point.z - gridOrigin.z) / gridSpacing) * gridSpacing);
	}

	/// <summary>
	/// Resolves the combine master for a piece. Upward casts are limited to 80 units, and any miss
	/// or missing master falls back to the master on Camera.main.
	/// </summary>
	private StaticMeshCombineMaster GetMeshCombineMasterAtTransform(Transform aTransform, bool checksForTrackCeiling, bool checksForFactoryCeiling)
	{
		TrainMeshReference select = aTransform.GetComponent<TrainMeshReference>();
		RaycastHit hitInfo;
		if (select != null && select._myTrainMesh != null && select._myTrainMesh._checkTrackIndoorTransforms.Count > 0)
		{
			bool endCondition = true;
			foreach (Transform currTestTransform in select._myTrainMesh._checkTrackIndoorTransforms)
			{
				// endCondition stays true only while every probe hits the track ceiling. If
				// checksForTrackCeiling is false, it turns false after the first cast, and the
				// loop stops early.
				endCondition = (endCondition && (Physics.Raycast(currTestTransform.position, Vector3.up, out hitInfo, 80, _trackCeilingCastMask) && checksForTrackCeiling));
				if (!endCondition)
				{
					break;
				}
			}
			
			if (endCondition)
			{
				// The master is read from the root of whatever the first probe hits, not from the
				// hit object itself.
				Physics.Raycast(select._myTrainMesh._checkTrackIndoorTransforms[0].position, Vector3.up, out hitInfo, 80, _trackCeilingCastMask);
				StaticMeshCombineMaster returnMaster = hitInfo.transform.root.GetComponent<StaticMeshCombineMaster>();
				if (returnMaster != null)
				{
					return returnMaster;
				}
				
				return Camera.main.GetComponent<StaticMeshCombineMaster>();
			}
			else
			{
				return Camera.main.GetComponent<StaticMeshCombineMaster>();
			}
		}
		else 
		{
			// Without a mesh that has indoor probes, one cast from the transform is used, and the
			// component is read from the hit object, not its root. The track check takes
			// precedence over the factory check when both flags are set.
			if (checksForTrackCeiling)
			{
				if (Physics.Raycast(aTransform.position, Vector3.up, out hitInfo, 80, _trackCeilingCastMask))
				{
					StaticMeshCombineMaster returnMaster = hitInfo.transform.GetComponent<StaticMeshCombineMaster>();
					if (returnMaster != null)
					{
						return returnMaster;
					}
				} 
				else 
				{
					return Camera.main.GetComponent<StaticMeshCombineMaster>();
				}
			} 
			else if (checksForFactoryCeiling)
			{
				if (Physics.Raycast(aTransform.position, Vector3.up, out hitInfo, 80, _factoryCeilingCastMask))
				{
					StaticMeshCombineMaster returnMaster = hitInfo.transform.GetComponent<StaticMeshCombineMaster>();
					if (returnMaster != null)
					{
						return returnMaster;
					}
				}
				else 
				{
					return Camera.main.GetComponent<StaticMeshCombineMaster>();
				}
				
			}
			
			// Reached when neither flag is set, or when a hit object has no master.
			return Camera.main.GetComponent<StaticMeshCombineMaster>();
		}
	}

	/// <summary>
	/// Accumulates into caller-owned dictionaries: it merges the piece's scaffolding combiners and
	/// appends its meshes to the list of its master. It can run once per piece across a selection.
	/// </summary>
	private void ManipulateDictPlayerSpawnTrainMeshes(Dictionary<int, StaticMeshCombineMaster> foundMeshCombineMastersDict, Dictionary<int, List<TrainMesh>> meshMasterIDToTrainMeshDict, Dictionary<int, StaticMeshCombine> scaffoldingRecombiners, GameObject originPiece, bool checksForTrackCeiling, bool checksForFactoryCeiling)
	{
		Dictionary<int, StaticMeshCombine> returnedCombiners = originPiece.GetComponent<ScaffoldingCheck>().TurnOffMeshInWayGetCombiners();
		foreach (int combinerID in returnedCombiners.Keys)
		{
			// For a duplicate combiner ID, the entry seen first is kept.
			if (!scaffoldingRecombiners.ContainsKey(combinerID))
			{
				scaffoldingRecombiners.Add(combinerID, returnedCombiners[combinerID]);
			}
		}
		
		StaticMeshCombineMaster originPieceMaster = GetMeshCombineMasterAtTransform(originPiece.transform, checksForTrackCeiling, checksForFactoryCeiling);
		// Both dictionaries are keyed by the instance ID of the master's transform, so pieces
		// under the same master share one entry.
		if (!foundMeshCombineMastersDict.ContainsKey(originPieceMaster.transform.GetInstanceID()))
		{
			foundMeshCombineMastersDict.Add(originPieceMaster.transform.GetInstanceID(), originPieceMaster);
		}
		if (!meshMasterIDToTrainMeshDict.ContainsKey(originPieceMaster.transform.GetInstanceID()))
		{
			List<TrainMesh> unCombinedTrainMeshes = new List<TrainMesh>();
			
			unCombinedTrainMeshes.Add(originPiece.transform.GetComponent<TrainMeshReference>().GetMyTrainMesh());
			
			TrainMesh aoPlane = originPiece.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
			
			// At most one plane joins the train mesh. The AO plane is preferred when its DirtPlane
			// reports ShouldBeActive, and the dirt plane is used only otherwise; the chosen plane
			// is also activated.
			bool hasAo = false;
			
			if (aoPlane != null && aoPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
			{
				hasAo = true;
				aoPlane.gameObject.SetActive(true);
				unCombinedTrainMeshes.Add(aoPlane);
			}
			
			if (!hasAo)
			{
				TrainMesh dirtPlane = originPiece.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
				
				if (dirtPlane != null && dirtPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					dirtPlane.gameObject.SetActive(true);
					unCombinedTrainMeshes.Add(dirtPlane);
				}
			}
			
			meshMasterIDToTrainMeshDict.Add(originPieceMaster.transform.GetInstanceID(), unCombinedTrainMeshes);
		}
		else 
		{
			// Same selection as above, appended to the list already held for this master.
			meshMasterIDToTrainMeshDict[originPieceMaster.transform.GetInstanceID()].Add(originPiece.transform.GetComponent<TrainMeshReference>().GetMyTrainMesh());
			TrainMesh aoPlane = originPiece.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
			
			bool hasAo = false;
			
			if (aoPlane != null && aoPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
			{
				hasAo = true;
				aoPlane.gameObject.SetActive(true);
				meshMasterIDToTrainMeshDict[originPieceMaster.transform.GetInstanceID()].Add(aoPlane);
			}
			
			if (!hasAo)
			{
				TrainMesh dirtPlane = originPiece.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
				
				if (dirtPlane != null && dirtPlane.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					dirtPlane.gameObject.SetActive(true);
					meshMasterIDToTrainMeshDict[originPieceMaster.transform.GetInstanceID()].Add(dirtPlane);
				}
			}
		}
	}

	/// <summary>
	/// Deactivates every active ghost in each non-null list and both single ghosts. Null arguments
	/// are skipped, and halfPipeList defaults to null.
	/// </summary>
	private void TurnOffGhosts(List<GameObject> upDownList, List<GameObject> leftRightList, GameObject originGhost, GameObject turnGhost, List<GameObject> singleUpDownList, List<GameObject> singleLeftRightList, List<GameObject> halfPipeList = null)
	{
		
		if (upDownList != null)
		{
			foreach (GameObject currGhost in upDownList)
			{
				if (currGhost.gameObject.activeSelf)
				{
					currGhost.gameObject.SetActive(false);
				}
			}
		}
	
		if (leftRightList != null)
		{
			foreach (GameObject currGhost in leftRightList)
			{
				if (currGhost.gameObject.activeSelf)
				{
					currGhost.gameObject.SetActive(false);
				}
			}
		}
		
		if (singleUpDownList != null)
		{
			foreach (GameObject currGhost in singleUpDownList)
			{
				if (currGhost.gameObject.activeSelf)
				{
					currGhost.gameObject.SetActive(false);
				}
			}
		}
		
		if (singleLeftRightList != null)
		{
			foreach (GameObject currGhost in singleLeftRightList)
			{
				if (currGhost.gameObject.activeSelf)
				{
					currGhost.gameObject.SetActive(false);
				}
			}
		}
		
		if (halfPipeList != null)
		{
			foreach (GameObject currGhost in halfPipeList)
			{
				if (currGhost.gameObject.activeSelf)
				{
					currGhost.gameObject.SetActive(false);
				}
			}
		}
		
		if (originGhost != null)
		{
			if (originGhost.gameObject.activeSelf)
			{
				originGhost.gameObject.SetActive(false);
			}
		}
		
		if (turnGhost != null)
		{
			if (turnGhost.gameObject.activeSelf)
			{
				turnGhost.gameObject.SetActive(false);
			}
		}
	}
}
