using UnityEngine;
using System.Collections;

/// <summary>
/// A soldier's life bar: its width shrinks with the share of life left.
/// </summary>
public class BloodBar : MonoBehaviour {
	private float fullWidth;
	
	void Awake()
	{
		fullWidth = transform.localScale.x;
	}
	
	public void Show(float ratio)
	{
		Vector3 scale = transform.localScale;
		scale.x = fullWidth * Mathf.Clamp01(ratio);
		transform.localScale = scale;
	}
}
