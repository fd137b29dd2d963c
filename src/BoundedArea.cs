using UnityEngine;

public class BoundedArea : MonoBehaviour {
	public Texture2D boundedAreaTexture;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The texture is reapplied every frame, so a newly assigned one shows on the next frame. A
		// null value leaves the current one.
		if(boundedAreaTexture != null) {
			gameObject.renderer.material.SetTexture("_MainTex", boundedAreaTexture);
			
		}
	}
}
