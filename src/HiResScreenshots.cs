/*
 * Renders the attached camera into an off-screen texture of resWidth by resHeight and saves it as
 * a PNG under Application.dataPath. The file name is built from a shot name and a zero-padded
 * frame number, and ScreenShotName builds an alternative name from the size and a timestamp.
 */
using UnityEngine;
using System.IO;

public class HiResScreenshots : MonoBehaviour
{
    private bool takeHiResShot = false;

    /// <summary>
    /// Size of the render target and of the saved image, set apart from the screen size.
    /// </summary>
    public int resWidth = 1600;
    public int resHeight = 900;
    
    // Below function below is used if you need to control naming by a script
    public static string ScreenShotName(int width, int height) 
    {
        return string.Format("{0}/screen_{1}x{2}_{3}.png", 
            Application.dataPath, 
            width, height, 
            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    // Below function below is used if you need to control naming by a script
    public static string ScreenShotNameBrinolor(string shotName, int frame) 
    {    
        string tween = frame.ToString();        
        // Digit count of the frame number: 7 gives 1, 42 gives 2, 1234 gives 4.
        int count   = ((int)Mathf.Log10((float) frame) + 1);

        // Prepends four minus the digit count of zeros, so 7 becomes 0007 and 42 becomes 0042.
        // Numbers of four or more digits are left as they are.
        for (int i = 4; i - count > 0; i--)
        {
            tween = "0" + tween;
        }           

        return string.Format("{0}/{1}_{2}.png", 
                           Application.dataPath, 
                           shotName,  
                           tween);
    }
    
    public void TakeHiResShot() 
    {
        takeHiResShot = true;
    }
    
    void Start() 
    {
    }
    
    public void TakeShot(string name, int frame)
    {    
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        // The camera is looked up on this same object each time, so a Camera component must sit
        // beside this one.
        transform.GetComponent<Camera>().targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        transform.GetComponent<Camera>().Render();
        // ReadPixels copies from whichever render texture is active, so rt must be made active
        // after the render and before the read. Clearing the camera target and the active texture
        // afterwards sends rendering back to the screen.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        transform.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null; // added to avoid errors

        Destroy(rt);
        
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        string filename = ScreenShotNameBrinolor(name, frame);

        // WriteAllBytes replaces any file of the same name, so repeating a shot name and frame
        // overwrites the earlier image.
        File.WriteAllBytes(filename, bytes);
    }
}
