/*
 * Links one placed object to its related track, pipe, conveyor and scaffolding components and
 * picks which TrainMesh currently represents it. Destroying it also destroys its AO and dirt plane
 * meshes.
 */
using UnityEngine;



public class TrainMeshReference : MonoBehaviour
{

    public TrainMesh _myTrainMesh;
    public Track _mineCartTrack;
    public Track _truckPitStopAdditionalTrack;
    public ClawTrack _clawTrack;
    public ScaffoldingCheck _myScaffoldingCheck;
    public WaterPipe _waterPipe;
    public ConveyorTrigger _conveyor;
    public ConveyorUnloadingStation _loadStation;
    
	public TrainMesh _AOPlane;
    public TrainMesh _dirtPlane;
	
    public TrainMesh GetMyTrainMesh()
    {
        // The scaffolding component is optional, so it is null-checked before its flag is read.
        if(_myScaffoldingCheck != null && _myScaffoldingCheck._iHaveScaffolding)
        {   
            return _myScaffoldingCheck.SetScaffoldingLevelNoRegister();
        }

        return _myTrainMesh;
    }

	public TrainMesh GetMyAOPlane()
	{
		return _AOPlane;
	}

    public TrainMesh GetMyDirtPlane()
    {
        return _dirtPlane;
    }
	
	private void OnDestroy()
	{
		if(_AOPlane != null)
		{
		    _AOPlane.DestroyMe();
		}
        if(_dirtPlane != null)
        {
            _dirtPlane.DestroyMe();
        }
	}
}
