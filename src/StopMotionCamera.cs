/*
 * Drives a separate screenshot camera one frame at a time for stop-motion captures, controlled
 * from an immediate-mode GUI panel drawn at fixed pixel positions. SetFirstFramePos places this
 * object as a pivot at the RTS camera's look-at point and copies the main camera's pose under it.
 * Each frame step then orbits, moves and booms the pivot and dollies the screenshot camera by the
 * per-frame speeds typed into the panel. The ScreenShot button only raises a flag, and LateUpdate
 * takes the shot with the current name and frame number. Frame numbers already captured are
 * remembered, so the panel turns green when you return to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//For taking cinematic screenshots
public class StopMotionCamera : MonoBehaviour
{
    public Transform _screenShotCameraTransform;
    private bool _guiEnabled = true;
    private int _orbitLeftSpeed;
    private int _orbitUpSpeed;
    private int _moveLeftSpeed;
    private int _moveForwardSpeed;
    private int _boomUpSpeed;
    private int _zoomOutSpeed;
    public int _currentFrame;
    private bool _increaseFrame;
    private bool _decreateFrame;
    /// <summary>
    /// Frame numbers already captured. As a HashSet it stores a repeated shot of one frame once,
    /// and OnGUI colours the panel green while the current frame is in it.
    /// </summary>
    private HashSet<int> _takenFrames = new HashSet<int>();
    public bool _lockInFirstFramePosition;

    /// <summary>
    /// Pivot pose and screenshot camera local position saved by SetFirstFramePos and restored by
    /// ResetToInitial.
    /// </summary>
    private Vector3 _firstFramePos;
    private Quaternion _firstFrameRot;
    private Vector3 _firstFrameCameraLocalPos;
    public bool _takeScreenshot;
    private string _screenShotName = "scName";
    public bool _toggleCamera;

    void OnGUI()
    {
        // Cleared while a screenshot is pending, so the panel is not drawn until LateUpdate has
        // taken it.
        if (_guiEnabled == true)
        {
            // The background colour set here applies to every control drawn after it in this pass,
            // so the whole panel shows whether this frame was already shot.
            if (_takenFrames.Contains(_currentFrame) == true)
            {
                GUI.backgroundColor = Color.green;
            }
            else
            {
                GUI.backgroundColor = Color.gray;
            }

            if (GUI.Button(new Rect(1550, 75, 95, 30), "ToggleCamera") == true)
            {
                // Switching to the screenshot camera disables the main camera's three control
                // components and hides the canvas it references. Switching back restores them.
                if (_screenShotCameraTransform.gameObject.activeSelf == true)
                {
                    _screenShotCameraTransform.gameObject.SetActive(false);
                    Camera.main.transform.GetComponent<RtsCamera>().enabled = true;
                    Camera.main.transform.GetComponent<RtsCameraKeys>().enabled = true;
                    Camera.main.transform.GetComponent<RtsCameraMouse>().enabled = true;
                    Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.gameObject.SetActive(true);
                }
                else
                {
                    _screenShotCameraTransform.gameObject.SetActive(true);
                    Camera.main.transform.GetComponent<RtsCamera>().enabled = false;
                    Camera.main.transform.GetComponent<RtsCameraKeys>().enabled = false;
                    Camera.main.transform.GetComponent<RtsCameraMouse>().enabled = false;
                    Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.gameObject.SetActive(false);
                }
            }

            if (GUI.Button(new Rect(1550, 50, 115, 30), "SetFirstFramePos") == true)
            {
                SetFirstFramePos();
            }
            _screenShotName = GUI.TextField(new Rect(1550, 100, 95, 30), _screenShotName);
            // Records the frame, hides this panel and the TrailerCameraControls panel, and leaves
            // the capture itself to the next LateUpdate.
            if (GUI.Button(new Rect(1550, 125, 95, 30), "ScreenShot") == true)
            {
                if (_takenFrames.Contains(_currentFrame) == false)
                {
                    _takenFrames.Add(_currentFrame);
                }
                _guiEnabled = false;
                _takeScreenshot = true;
                Camera.main.transform.GetComponent<TrailerCameraControls>()._guiEnabled = false;
            }
            if (GUI.Button(new Rect(1500, 150, 25, 30), "+") == true)
            {
                IncrementFrame();
            }
            if (GUI.Button(new Rect(1525, 150, 25, 30), "-") == true)
            {
                // Frame 0 is the saved first frame, so stepping back stops there and this button
                // never takes the counter below zero.
                if ((_currentFrame > 0))
                {
                    DecrementFrame();
                }
            }
            // Drawn as a button only to show the frame number; its click result is ignored.
            GUI.Button(new Rect(1550, 150, 95, 30), "frame: " + _currentFrame);
            //field for _orbitLeftSpeed
            GUI.Button(new Rect(1470, 175, 115, 30), "orbitLeftSpeed");
            // Each speed field is reparsed on every pass. Text that is not an integer, such as an
            // empty field or a lone minus sign, keeps the old value, and the next pass redraws the
            // field from that value, so the edit is discarded.
            int n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 175, 95, 30), _orbitLeftSpeed.ToString()), out n) == true) { _orbitLeftSpeed = n; }

            //field for _orbitUpSpeed
            GUI.Button(new Rect(1470, 200, 115, 30), "orbitUpSpeed");
            n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 200, 95, 30), _orbitUpSpeed.ToString()), out n) == true) { _orbitUpSpeed = n; }

            //field for _moveLeftSpeed
            GUI.Button(new Rect(1470, 225, 115, 30), "moveLeftSpeed");
            n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 225, 95, 30), _moveLeftSpeed.ToString()), out n) == true) { _moveLeftSpeed = n; }

            //field for _moveForwardSpeed
            GUI.Button(new Rect(1470, 250, 115, 30), "moveForwardSpeed");
            n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 250, 95, 30), _moveForwardSpeed.ToString()), out n) == true) { _moveForwardSpeed = n; }

            //field for _boomUpSpeed
            GUI.Button(new Rect(1470, 275, 115, 30), "boomUpSpeed");
            n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 275, 95, 30), _boomUpSpeed.ToString()), out n) == true) { _boomUpSpeed = n; }

            //field for _zoomOutSpeed
            GUI.Button(new Rect(1470, 300, 115, 30), "zoomOutSpeed");
            n = 0;
            if (Int32.TryParse(GUI.TextField(new Rect(1575, 300, 95, 30), _zoomOutSpeed.ToString()), out n) == true) { _zoomOutSpeed = n; }
        }
    }

    /// <summary>
    /// Runs before OnGUI within a frame, so a shot requested by a click is taken in the following
    /// frame's LateUpdate.
    /// </summary>
    void LateUpdate()
    {
        if (_takeScreenshot == true)
        {
            // The screenshot camera object is activated only for the call and then returned to
            // whichever active state it had before.
            var canvasActiveState = _screenShotCameraTransform.gameObject.activeSelf;
            _screenShotCameraTransform.gameObject.SetActive(true);
            _screenShotCameraTransform.GetComponent<HiResScreenshots>().TakeShot(_screenShotName, _currentFrame);
            _screenShotCameraTransform.gameObject.SetActive(canvasActiveState);

            _guiEnabled = true;

            _takeScreenshot = false;
        }
    }


    /// <summary>
    /// Restores the pivot and camera pose saved by SetFirstFramePos; _currentFrame is left
    /// unchanged.
    /// </summary>
    public void ResetToInitial()
    {
        transform.position = _firstFramePos;
        transform.rotation = _firstFrameRot;
        _screenShotCameraTransform.localPosition = _firstFrameCameraLocalPos;
    }

    /// <summary>
    /// Each speed is scaled by 0.001, so a typed speed of 500 gives 0.5 degrees per orbit step or
    /// 0.5 units per move step.
    /// </summary>
    public void IncrementFrame()
    {
        _currentFrame++;
        var speedMultiplier = 0.001f;
        OrbitLeft(_orbitLeftSpeed * speedMultiplier);
        OrbitUp(_orbitUpSpeed * speedMultiplier);
        MoveLeft(_moveLeftSpeed * speedMultiplier);
        MoveForward(_moveForwardSpeed * speedMultiplier);
        BoomUp(_boomUpSpeed * speedMultiplier);
        ZoomOut(_zoomOutSpeed * speedMultiplier);
    }

    /// <summary>
    /// Applies the same six steps with negated amounts in reverse order, so each step is undone
    /// after the steps that followed it. The order matters because MoveForward and OrbitUp depend
    /// on the pivot's rotation at the time they run.
    /// </summary>
    public void DecrementFrame()
    {
        _currentFrame--;
        var speedMultiplier = -0.001f;
        ZoomOut(_zoomOutSpeed * speedMultiplier);
        BoomUp(_boomUpSpeed * speedMultiplier);
        MoveForward(_moveForwardSpeed * speedMultiplier);
        MoveLeft(_moveLeftSpeed * speedMultiplier);
        OrbitUp(_orbitUpSpeed * speedMultiplier);
        OrbitLeft(_orbitLeftSpeed * speedMultiplier);
    }

    private void SetFirstFramePos()
    {
        // The pivot sits at the RTS camera's look-at point and takes the main camera's rotation.
        // The orbit steps rotate the pivot about its own position, so they turn about that point.
        transform.position = Camera.main.transform.GetComponent<RtsCamera>().LookAt;
        _firstFramePos = this.transform.position;
        transform.rotation = Camera.main.transform.rotation;
        _firstFrameRot = this.transform.rotation;

        // Temporarily parenting the main camera to the pivot expresses its pose in pivot-local
        // terms, which are then copied to the screenshot camera. SetParent keeps the world pose
        // both times, so unparenting leaves the main camera where it was.
        Camera.main.transform.SetParent(this.transform);
        _screenShotCameraTransform.localPosition = Camera.main.transform.localPosition;
        _screenShotCameraTransform.localRotation = Camera.main.transform.localRotation;
        _firstFrameCameraLocalPos = _screenShotCameraTransform.localPosition;
        Camera.main.transform.SetParent(null);

        // Resets the count so the saved pose is frame 0.
        _currentFrame = 0;
    }

    void MoveLeft(float amount)
    {
        // Moves along world X whatever the pivot's facing; a positive amount moves toward negative
        // X.
        transform.position = transform.position - (Vector3.right * amount);
    }

    void MoveForward(float amount)
    {
        // Uses the forward vector with its Y dropped, so pitch from OrbitUp never makes the move
        // climb. The step does shrink with pitch: at 60 degrees the horizontal part has length
        // 0.5, so the pivot moves half the amount.
        transform.position = transform.position + new Vector3(transform.forward.x, 0f, transform.forward.z) * amount;
    }

    void OrbitLeft(float amount)
    {
        // Rotating about the pivot's own position changes only its rotation; amount is in degrees
        // about world up.
        transform.RotateAround(transform.position, Vector3.up, amount);
    }

    void OrbitUp(float amount)
    {
        // Tilts about the pivot's current right axis, so the tilt follows any yaw already applied.
        transform.RotateAround(transform.position, transform.right, amount);
    }

    void BoomUp(float amount)
    {
        transform.position = transform.position + (Vector3.up * amount);
    }

    void ZoomOut(float amount)
    {
        // Dollies the screenshot camera along its own forward axis; positive amounts pull it back.
        _screenShotCameraTransform.position = _screenShotCameraTransform.position - (_screenShotCameraTransform.forward * amount);
    }
}
