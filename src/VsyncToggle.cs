/*
 * Keyboard controls for rendering settings, checked every frame.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class VsyncToggle : MonoBehaviour
{
    bool _robotMeshesEnabled = true;
    /// <summary>
    /// Starts at 60 whatever the real target frame rate is. The first arrow press therefore jumps
    /// to 61 or 59.
    /// </summary>
    int _currentTargetFrameRate = 60;
    void Update()
    {
        // The number keys 0 to 4 set vSyncCount to that number. Key 5 toggles the camera's
        // post-processing. Key 6 toggles robot mesh visibility.
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            QualitySettings.vSyncCount = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            QualitySettings.vSyncCount = 2;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            QualitySettings.vSyncCount = 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            QualitySettings.vSyncCount = 4;
        }
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            QualitySettings.vSyncCount = 0;
        }
        if(Input.GetKeyDown(KeyCode.Alpha5))
        {
            GetComponent<PostProcessingBehaviour>().enabled = !GetComponent<PostProcessingBehaviour>().enabled;
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            RobotManager myManager = GetComponent<RobotManager>();
            foreach (Robot passedRobot in myManager._robotDict.Values)
            {
                if (passedRobot != null)
                {
                    foreach (MeshRenderer robotMesh in passedRobot._myRenderers)
                    {
                        // Each renderer is set to the opposite of the stored flag, and the flag is
                        // flipped after the loop. This keeps every robot's visibility in step, and
                        // null entries in the dictionary are skipped.
                        robotMesh.enabled = !_robotMeshesEnabled;
                    }
                }
            }
            _robotMeshesEnabled = !_robotMeshesEnabled;
        }
        // GetKey fires on every frame the key is held. Holding the key for 30 frames raises the
        // target by 30.
        if(Input.GetKey(KeyCode.UpArrow))
        {
            _currentTargetFrameRate += 1;
            Application.targetFrameRate = _currentTargetFrameRate;
        }
        if(Input.GetKey(KeyCode.DownArrow))
        {
            _currentTargetFrameRate -= 1;
            // Clamped at 1 so the target rate can never reach zero or go negative.
            if (_currentTargetFrameRate < 1)
                _currentTargetFrameRate = 1;
            Application.targetFrameRate = _currentTargetFrameRate;
        }
        
    }
}
