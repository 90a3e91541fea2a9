/*
 * Stores one power multiplier, 1 by default, for this generator object.
 */
using UnityEngine;

public class PowerGenerator : MonoBehaviour
{

    public float _powerMultiplier = 1f;

}
