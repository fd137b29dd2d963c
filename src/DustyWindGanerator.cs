/*
 * Builds a DustyWind from the assigned texture and fixed settings, advances it each frame and
 * draws it in the GUI pass.
 */
using UnityEngine;

public class DustyWindGanerator : MonoBehaviour {

    private DustyWind dustWind;
    public Texture2D dustTex;

	void Start ()
    {
       dustWind = new DustyWind(dustTex, 200, 180, 100, new Vector2(1.0f, 0.0f), 0.4f, 0.01f);
	}
	
    void OnGUI()
    {
        dustWind.draw();
    }
	// Update is called once per frame
	void Update () 
    {
        dustWind.update();
	}
}
