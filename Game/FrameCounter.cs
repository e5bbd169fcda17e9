/*
 * Shows a smoothed, colour-coded frame rate: Update averages per-frame rates over updateInterval
 * seconds into text that OnGUI draws.
 */
using UnityEngine;



public class FrameCounter : MonoBehaviour
{

	public float updateInterval = 0.5f;



	private float accum;



	private int frames;



	private float timeLeft;



	private GUIStyle style;



	private string text = string.Empty;

	// Use this for initialization
	private void Awake()
	{
		style = new GUIStyle();
	}



	private void Start()
	{
		timeLeft = updateInterval;
	}

	// Update is called once per frame
	private void Update()
	{
		timeLeft -= Time.deltaTime;
		// Adds this frame's instantaneous rate, scaled by timeScale; at 0.02 s per frame over 0.5
		// s, 25 frames add 50 each, so fps is 1250 / 25 = 50 and TPF is 20 ms.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeLeft <= 0f)
		{
			float fps = accum / frames;
			float msPerFrame = 1000f / fps;
			text = "TPF: " + msPerFrame.ToString("f2") + "ms\n";
			text = text + "FPS: " + fps.ToString("f2");
			timeLeft = updateInterval;
			accum = 0f;
			frames = 0;
			if (fps >= 30f)
			{
				style.normal.textColor = Color.green;
			}
			else if (fps >= 10f)
			{
				style.normal.textColor = Color.yellow;
			}
			else
			{
				style.normal.textColor = Color.red;
			}
		}
	}



	private void OnGUI()
	{
		GUI.Label(new Rect(50f, 0f, 100f, 100f), text, style);
	}
}
