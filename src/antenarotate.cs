using UnityEngine;

public class antenarotate : MonoBehaviour {

	public float rotationSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The turn is not scaled by frame time, so its speed depends on frame rate.
		transform.RotateAroundLocal(Vector3.up, rotationSpeed);
	}
}
