using UnityEngine;
using System.Collections;

/// <summary>
/// The player's castle, on the main camera. It starts with totalLife.
/// </summary>
public class Castle : MonoBehaviour {
	public int totalLife;
	public int life;
	
	void Awake()
	{
		life = totalLife;
	}
	
	public bool IsDied()
	{
		return life <= 0;
	}
}
