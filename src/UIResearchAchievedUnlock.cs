/*
 * Declares a UIBarGrowGeneral subtype that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIResearchAchievedUnlock : UIBarGrowGeneral {
	
}
