using UnityEngine;


/// <summary>
/// Sprite character descriptor
/// </summary>
[System.Serializable]
/// <summary>
/// Represents a character in the font.
/// </summary>
public class tk2dFontChar {
	/// <summary>
	/// Minimum coordinate of the sprite on its local Z plane.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The sprite is centered so the quad is usually positioned such that its Y and X coordinates are centered.
 	/// </para>
	/// <para>
	/// 	<c>p0.x</c> and <c>p0.y</c> are the minimum along the X and Y axis respectively.
	/// </para>
	/// <para>
	/// 	<c>p0.z</c> is not usually used, but is required when using angled orthographic views.
	/// </para>
	/// </remarks>
	public Vector3 p0;

	/// <summary>Maximum Y and X extents of the sprite on the local Z plane.</summary>
	/// <see cref="p0"/>
	public Vector3 p1;
	
	/// <summary>
	/// UV of the minimum coordinates of the sprite
	/// </summary>
	/// <remarks>
	/// <para><c>uv.x</c> and <c>uv.y</c> are the U and V coordinates of the bottom left of the texture region the quad displays.</para>
	/// <para>uv.z is not used.</para>
	/// </remarks>
	public Vector3 uv0;
	
	/// <summary>Maximum U and V coordinates of the sprite</summary>
	/// <see cref="uv0"/>
	public Vector3 uv1;
	
	/// <summary>
	/// Texture coordinates for gradient rendering
	/// </summary>
	public Vector2[] gradientUv;

	/// <summary>
	/// Stored apart from p0 and p1, so a character's spacing can differ from its quad width. For
	/// example, a quad 10 wide with advance 12 leaves 2 units before the next character.
	/// </summary>
	public float advance;
}
