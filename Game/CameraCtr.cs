using UnityEngine;
using System.Collections;

/// <summary>
/// Camera effects, on the main camera.
/// </summary>
public class CameraCtr : MonoBehaviour {
	private float shakeTime = 0.4f;
	private float shakeAmount = 0.05f;
	private bool isShaking = false;
	private Vector3 restPosition;
	
	/// <summary>
	/// Shakes the camera for a moment, then puts it back where it was. A shake started during
	/// another one keeps the first rest position.
	/// </summary>
	public void ShakeCamera3()
	{
		StopAllCoroutines();
		if (!isShaking)
			restPosition = transform.position;
		isShaking = true;
		StartCoroutine(Shake());
	}
	
	private IEnumerator Shake()
	{
		float timer = 0f;
		while (timer < shakeTime)
		{
			timer += Time.deltaTime;
			transform.position = restPosition + new Vector3(Mathf.Sin(timer * 90f), Mathf.Cos(timer * 70f), 0) * shakeAmount;
			yield return null;
		}
		
		transform.position = restPosition;
		isShaking = false;
	}
}
