using UnityEngine;
using System.Collections;

/// <summary>
/// An archer's arrow. It flies the way it faces (eulerAngles.z, counterclockwise from +X) and hurts
/// the first dragon (sky shot) or land enemy (land shot) its trigger meets, then is gone.
/// </summary>
public class ArrowMan_Arrow : MonoBehaviour {
	public float damage;
	public bool isAttackSky;
	public float speed = 3f;
	
	private bool isHit = false;
	
	private static string TAG_ENEMY = "Enemy";
	private static string TAG_DRAGON = "Dragon";
	
	void Update()
	{
		float rad = transform.eulerAngles.z * Mathf.Deg2Rad;
		transform.position += new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * speed * Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (isHit)
			return;
		
		if ((isAttackSky && other.CompareTag(TAG_DRAGON)) || (!isAttackSky && other.CompareTag(TAG_ENEMY)))
		{
			isHit = true;
			other.GetComponent<EnemyAI2d>().BeInjured(damage);
			Destroy(gameObject);
		}
	}
}
