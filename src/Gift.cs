/*
 * Component with empty Start and Update, adding no behaviour to its object.
 */
using UnityEngine;

public class Gift : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}


}
