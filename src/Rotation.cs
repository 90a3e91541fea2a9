/*
 * Spins the object each frame around whichever local axes are enabled, at m_Speed degrees per
 * second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public bool isRotateX;
    public bool isRotateY;
    public bool isRotateZ;
    public float m_Speed = 100;

    void Update()
    {
        if (isRotateX){
            // Scaling by deltaTime keeps the speed independent of frame rate: 100 at 50 fps turns
            // 2 degrees per frame.
            transform.Rotate(m_Speed * Time.deltaTime, 0, 0);
        }

        if (isRotateY){
            transform.Rotate(0, m_Speed * Time.deltaTime, 0);
        }

        if (isRotateZ){
            transform.Rotate(0, 0, m_Speed * Time.deltaTime);
        }
    }
}
