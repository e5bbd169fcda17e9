// Stand-in for NGUI's UILabel: a text component; it shows its text with GUI.Label at the object's
// position (GUI coordinates).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;

	void OnGUI()
	{
		GUI.Label(new Rect(transform.position.x, transform.position.y, Screen.width, Screen.height), text);
	}
}
