using UnityEngine;
using System.Collections;

/// <summary>
/// An enemy unit (tag Enemy) or a dragon (tag Dragon). It is dead once its life is 0 or less.
/// </summary>
public class EnemyAI2d : MonoBehaviour {
	public int aiType;
	public float life;
	
	public void BeInjured(float damage)
	{
		life -= damage;
	}
	
	public bool IsDied()
	{
		return life <= 0;
	}
}
