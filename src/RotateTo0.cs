/*
 * Turns the object about the world up axis until its local Y angle lands on the nearest multiple
 * of 90 degrees. RotateBehavior takes one step per call using Time.fixedDeltaTime, after
 * StartRotate(Robot) has reset its flags; StartRotate(int, float) does the same in a coroutine,
 * one step per frame, with its own locals. Both stop when within teleportAngle of the target or on
 * overshoot, then turn by the remaining difference to land exactly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateTo0 : MonoBehaviour
{
    /// <summary>
    /// While true, the next RotateBehavior call picks target and direction instead of turning.
    /// </summary>
    bool _firstFrameRotate = true;
    /// <summary>
    /// Set once the angle has been snapped to the target.
    /// </summary>
    public bool _completeRotate;
    float rotateDirectionValue = 1f;
    float rotateTo;
    float currentAngle;
    float minusValueSign;
    float absValue;
    float previousAbsValue;

    /// <summary>
    /// Only resets the flags; the robot argument is not read.
    /// </summary>
    public void StartRotate(Robot rotatingRobot)
    {
        _firstFrameRotate = true;
        _completeRotate = false;
    }

    public void RotateBehavior(int teleportAngle, float rotateSpeed)
    {
        if (_firstFrameRotate == true)
        {
            _firstFrameRotate = false;
            currentAngle = transform.localEulerAngles.y;
            // The nearest quadrant becomes the target, with direction -1 when the angle lies above
            // it; e.g. 100 gives target 90 and direction -1, while 60 gives 90 and +1.
            rotateDirectionValue = 1f;

            // Angles exactly 45, 135, 225 or 315 match no branch.
            if (currentAngle < 45 || currentAngle > 315)
            {
                // Near 0 the range wraps: above 315 the object turns up toward 360, below 45 it
                // turns down.
                rotateTo = 0;
                if (currentAngle < 45)
                {
                    rotateDirectionValue = -1;
                }
            }
            else if (currentAngle > 45 && currentAngle < 135)
            {
                rotateTo = 90;
                if (currentAngle > 90)
                {
                    rotateDirectionValue = -1;
                }
            }
            else if (currentAngle > 135 && currentAngle < 225)
            {
                rotateTo = 180;
                if (currentAngle > 180)
                {
                    rotateDirectionValue = -1;
                }
            }
            else if (currentAngle > 225 && currentAngle < 315)
            {
                rotateTo = 270;
                if (currentAngle > 270)
                {
                    rotateDirectionValue = -1;
                }
            }
            // Sign and size of the starting gap are kept for overshoot detection.
            minusValueSign = Mathf.Sign(transform.localRotation.eulerAngles.y - rotateTo);
            absValue = Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo);
            previousAbsValue = absValue;
            
        }
        else if (Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo) > teleportAngle)
        {
            // Each step turns rotateSpeed degrees per second times the fixed step, e.g. 90 at 0.02
            // s turns 1.8 degrees.
            transform.RotateAround(transform.position, Vector3.up, Time.fixedDeltaTime * rotateSpeed * rotateDirectionValue);
            absValue = Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo);
            // A growing gap or a sign change means the target was passed, so the rest is snapped.
            // From 350, the first step makes the gap to 0 read as 355, which triggers this snap at
            // once.
            if (absValue > previousAbsValue || Mathf.Sign(transform.localRotation.eulerAngles.y - rotateTo) != minusValueSign)
            {
                transform.RotateAround(transform.position, Vector3.up, rotateTo - transform.localRotation.eulerAngles.y);
                _completeRotate = true;
            }
            previousAbsValue = absValue;
        }
        else
        {
            // Within teleportAngle the angle is set to the target directly.
            _completeRotate = true;
            transform.RotateAround(transform.position, Vector3.up, rotateTo - transform.localRotation.eulerAngles.y);
        }
    }

    public void StartRotate(int teleportAngle, float rotateSpeed)
    {
        // Runs apart from RotateBehavior's fields and never sets _completeRotate.
        StartCoroutine(RotateCo(teleportAngle, rotateSpeed));
    }

    IEnumerator RotateCo(int teleportAngle, float rotateSpeed)
    {
        float rotateTo = 0;
        float currentAngle = transform.localEulerAngles.y;
        float rotateDirectionValue = 1;
        if (currentAngle < 45 || currentAngle > 315)
        {
            rotateTo = 0;
            if (currentAngle < 45)
            {
                rotateDirectionValue = -1;
            }
        }
        else if (currentAngle > 45 && currentAngle < 135)
        {
            rotateTo = 90;
            if (currentAngle > 90)
            {
                rotateDirectionValue = -1;
            }
        }
        else if (currentAngle > 135 && currentAngle < 225)
        {
            rotateTo = 180;
            if (currentAngle > 180)
            {
                rotateDirectionValue = -1;
            }
        }
        else if (currentAngle > 225 && currentAngle < 315)
        {
            rotateTo = 270;
            if (currentAngle > 270)
            {
                rotateDirectionValue = -1;
            }
        }
        float minusValueSign = Mathf.Sign(transform.localRotation.eulerAngles.y - rotateTo);
        float absValue = Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo);
        float previousAbsValue = absValue;

        // Steps once per frame; on overshoot it snaps and breaks, and the snap after the loop then
        // runs in every case.
        while (Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo) > teleportAngle)
        {
            transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * rotateSpeed * rotateDirectionValue);
            absValue = Mathf.Abs(transform.localRotation.eulerAngles.y - rotateTo);
            if (absValue > previousAbsValue || Mathf.Sign(transform.localRotation.eulerAngles.y - rotateTo) != minusValueSign)
            {
                transform.RotateAround(transform.position, Vector3.up, rotateTo - transform.localRotation.eulerAngles.y);
                break;
            }
            previousAbsValue = absValue;
            yield return new WaitForEndOfFrame();
        }
        transform.RotateAround(transform.position, Vector3.up, rotateTo - transform.localRotation.eulerAngles.y);
    }

    /// <summary>
    /// Returns 1 or -1 depending on which side of fwd targetDir lies, seen along up, and 0 when
    /// their cross product is perpendicular to up, including parallel vectors.
    /// </summary>
    float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0f)
        {
            return 1f;
        }
        else if (dir < 0f)
        {
            return -1f;
        }
        else
        {
            return 0f;
        }
    }
}
