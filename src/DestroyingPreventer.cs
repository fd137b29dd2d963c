using UnityEngine;

public class DestroyingPreventer : MonoBehaviour {
	
	
	// Use this for initialization
	void Awake () {
		// Keeps this object and its children alive across scene loads.
		GameObject.DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
	}
	
	void Update () {
		
	}
}
