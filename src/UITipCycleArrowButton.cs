using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arrow button that steps the tip index by _cycleValue. Going past the last tip wraps to 0, and
/// going below 0 wraps to the last tip.
/// </summary>
public class UITipCycleArrowButton : UIButtonGeneral {
	public UITips _myTips;
	public int _cycleValue = 1;

	public override void OnMouseClickBehavior(){
		SelectNoise();
		// Overshoot always lands on index 0. With 5 tips, current index 4 and _cycleValue 2, the
		// result is 0, not 1.
		if(_myTips._currentTipCache + _cycleValue >= _myTips._tipImages.Count){
			_myTips.SetActiveTipIndex(0);
		}
		else if(_myTips._currentTipCache + _cycleValue < 0){
			_myTips.SetActiveTipIndex(_myTips._tipImages.Count -1);
		}
		else{
			_myTips.SetActiveTipIndex(_myTips._currentTipCache + _cycleValue);
		}
	}
}
