using UnityEngine;



public class MeshRotater : MonoBehaviour
{

	// Update is called once per frame
	private void Update()
	{
		// One full turn per second around world Z, independent of frame rate.
		transform.Rotate(new Vector3(0f, 0f, 360f * Time.deltaTime), Space.World);
	}
}
