using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
    // Attach this to a GUIText to make a frames/second indicator.
    //
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    //
    // It is also fairly accurate at very low FPS counts (<10).
    // We do this not by simply counting frames per interval, but
    // by accumulating FPS for each frame. This way we end up with
    // correct overall FPS even if the interval renders something like
    // 5.5 frames.

    public float updateInterval = 0.5f;

    private float accum = 0f; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    void Start()
    {
        // Turns itself off when there is no Text to write to.
        if (!(bool) GetComponent<Text>())
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the per-frame rate scaled by timeScale. At 0.02 s per frame and timeScale 1, each
        // frame adds 50.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum/frames;
            // Averages the accumulated rates over the interval. Frames of 0.1 s over 0.5 s give 5
            // frames, accum 50, so "10.00 fps".
            string format = System.String.Format("{0:F2}",fps);
            GetComponent<Text>().text = format + " fps";

            // Below 10 is red, 10 up to but not including 30 is yellow, and 30 and above is green.
            // So 10.00 shows yellow.
            if(fps < 10){
                GetComponent<Text>().material.color = Color.red;}
            else if(fps < 30){
                GetComponent<Text>().material.color = Color.yellow;}
            else{
                GetComponent<Text>().material.color = Color.green;
            }
            // A new interval starts. Any overshoot past zero is dropped.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
