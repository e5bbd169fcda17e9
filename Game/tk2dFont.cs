using UnityEngine;


/// <summary>
/// Font
/// </summary>
[AddComponentMenu("2D Toolkit/Backend/tk2dFont")]
/// 
/// Renamed from SpriteFont to tk2dFont
///
public class tk2dFont : MonoBehaviour {
	/// <summary>
	/// Typed as a plain Object, so any asset can be assigned here without a type check.
	/// </summary>
	public Object bmFont;				// text mesh font

	/// <summary>The font's material</summary>
    public Material material;

	public Texture texture;

	// Gradient extensions
	public Texture2D gradientTexture; // will be obsolete

	public bool dupeCaps;
	public bool flipTextureY;
	
	// Material management can be tricky, this flag gives you the option of not managing this font's material
	public bool manageMaterial;	// whether the material is managed or not.

	/// <summary>Font data</summary>
	public tk2dFontData data;
	
	// Scale up to this height
	public int targetHeight = 640;
	
	// Expected target ortho size
	public float targetOrthoSize = 1.0f;

	/// <summary>
	/// Defaults to 1. It is a separate field from tk2dFontData.gradientCount and is not synced
	/// here.
	/// </summary>
	public int gradientCount = 1; // Defines the number of gradient divisions in the texture

	/// <summary>Number of characters</summary>
	[System.NonSerialized, HideInInspector]
	public int numCharacters = 256;
}
