/*
 * Shows a smoothed frame rate in red at the screen's top-left, drawn with immediate-mode GUI.
 */
using UnityEngine;
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	void Update()
	{
		// Moves 10% toward each new frame time. Example: 0.016 and a 0.026 frame give 0.017, shown
		// as 58 fps.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle();
		Rect rect = new Rect(20, 20, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 4 / 150;
		style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		float fps = 1.0f / deltaTime;
		string text = ((int)fps).ToString();
		GUI.Label(rect, text, style);
	}
}
