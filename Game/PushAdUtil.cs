/*
 * Component with empty Start and Update methods, so attaching it has no effect.
 */
using UnityEngine;

public class PushAdUtil : MonoBehaviour {

    void Start()
    {

    }

	void Update () {
	
	}
}
