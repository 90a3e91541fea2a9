/*
 * Calls AwakeCode on each of the five assigned option controls from this object's Awake. The calls
 * run in field order and skip any field left null.
 */
using UnityEngine;

public class UIReferenceOptionSliders : MonoBehaviour {
	public UIFieldOfViewSlider _fovSlider;
	public UIOnOffButton _edgePanOnOff;
	public UIOnOffButton _cameraFrictionOnOff;
	public UIOnOffButton _dofTiltShiftOnOff;
	public UIDOFFocusSlider _dofFocusSlider;
	void Awake(){
		if(_fovSlider!=null){
			_fovSlider.AwakeCode ();
		}
		if(_edgePanOnOff!=null){
			_edgePanOnOff.AwakeCode ();
		}
		if(_cameraFrictionOnOff!=null){
			_cameraFrictionOnOff.AwakeCode ();
		}
		if(_dofTiltShiftOnOff!=null){
			_dofTiltShiftOnOff.AwakeCode ();
		}
		if(_dofFocusSlider!=null){
			_dofFocusSlider.AwakeCode ();
		}
	}
}
