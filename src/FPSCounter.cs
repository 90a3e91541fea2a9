/*
 * Smooths the frame time and draws it, with the matching frame rate, as white text across the top
 * of the screen.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Update()
	{
		// An exponential moving average that moves 10% toward each new delta. For example, an
		// average of 0.02 and a 0.03 frame give 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		// The label box is 2% of the screen height tall and the font 3%. At 1080 px that gives a
		// 21 px box and a 32 px font.
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperCenter;
		style.fontSize = h * 3 / 100;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
