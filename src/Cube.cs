using UnityEngine;

public class Cube : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Parents this object under ARIT when it exists. Otherwise it stays where it was placed.
		if(GameObject.Find("ARIT") != null)
		transform.parent = GameObject.Find("ARIT").transform;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
