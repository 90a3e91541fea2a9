/*
 * Moves the finance panel's visible page by _cycleValue and wraps past either end.
 */
using System;

public class UIFinanceCycleButton : UIButtonGeneral
{
	public UIFinances _myTips;

	public int _cycleValue = 1;

	public override void OnMouseClickBehavior()
	{
		base.SelectNoise();
		// With 3 pages, a step of +1 from page 2 goes to 0, and a step of -1 from page 0 goes to
		// 2. A step that overshoots always lands on the first or last page, not on a modular
		// position.
		if (this._myTips._currentTipCache + this._cycleValue >= this._myTips._enableGOs.Count)
		{
			this._myTips.SetActiveTipIndex(0);
		}
		else if (this._myTips._currentTipCache + this._cycleValue < 0)
		{
			this._myTips.SetActiveTipIndex(this._myTips._enableGOs.Count - 1);
		}
		else
		{
			this._myTips.SetActiveTipIndex(this._myTips._currentTipCache + this._cycleValue);
		}
	}
}
