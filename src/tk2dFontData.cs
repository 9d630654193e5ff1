/*
 * Serializable font records: per-character quad corners, UVs and advance, and kerning amounts
 * between character-code pairs.
 */
using UnityEngine;

[System.Serializable]
public class tk2dFontChar
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 uv0;
	public Vector3 uv1;
	public bool flipped;
	public Vector2[] gradientUv;
	public float advance = 0;	
	public int channel = 0;	
}
[System.Serializable]
public class tk2dFontKerning
{
	public int c0;
	public int c1;
	public float amount;
}
