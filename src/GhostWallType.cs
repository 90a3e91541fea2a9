using UnityEngine;

//This class is used to statically store a number on an attach object once its been instantiated. This is used by other classes to check the number when needing to reference
//the object's type.
public class GhostWallType : MonoBehaviour
{
	//Number indicates type
	public int _type;
}
