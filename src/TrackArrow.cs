/*
 * Unity component holding a track count plus movement and turning speeds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackArrow : MonoBehaviour {
    public int _trackCount;
    public float _speed = 1f;
    public float _turnSpeed = 1f;

}
