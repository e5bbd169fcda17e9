using UnityEngine;


/// <summary>
/// Sprite font
/// </summary>
[AddComponentMenu("2D Toolkit/Backend/tk2dFontData")]
/// 
/// Renamed from SpriteFontData to tk2dFontData
///
public class tk2dFontData : MonoBehaviour {
	/// <summary>The height of a line</summary>
	public float lineHeight;
	
	/// <summary>array of tk2dFontChar</summary>
	public tk2dFontChar[] chars;
	
	/// <summary>array of tk2dFontKerning</summary>
	public tk2dFontKerning[] kerning;
	
	// Stats
	public float largestWidth;
	
	/// <summary>The font's material</summary>
	public Material material;

	// Gradient extensions
	public Texture2D gradientTexture; // will be obsolete
	public bool textureGradients;
	/// <summary>
	/// Defaults to 1 as on tk2dFont. The two fields are independent, and nothing here keeps them
	/// equal.
	/// </summary>
	public int gradientCount = 1; // Defines the number of gradient divisions in the texture
}
