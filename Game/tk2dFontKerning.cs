using UnityEngine;

/// <summary>
/// Sprite Kerning
/// </summary>
[System.Serializable]
public class tk2dFontKerning {
	public int c0;
	public int c1;
	/// <summary>
	/// A float with no sign restriction, so negative amounts can be stored.
	/// </summary>
	public float amount;
}
