using UnityEngine;

/// <summary>
/// Pans and zooms a tall story image through phases, then loads nextScene; any touch skips.
/// </summary>
public class BasicStroyControl : MonoBehaviour {

	public Texture storyTexture;
	public Texture msgTexture;
	public float skipMsgFreq;

	private Rect placement;
	public Vector2[] posTargets;
	public float[] scaleTargets;
	public float[] speeds;
	private float blender;
	private int phaseindex;
	private float scalefactor;

	private float waiting;

	string nextScene;

	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		//adaptation to screen size, assuming that the original story image is twice the screen height
		scalefactor = (float)Screen.width / storyTexture.width;

		blender = 0.1f;
		// Starts at 1 because each phase blends from the previous target, so the target arrays
		// need at least three entries.
		phaseindex = 1;

		waiting = 5;

		placement = new Rect (0,0,Screen.width,Screen.height*2);
	}

	void OnGUI() {
		GUI.DrawTexture (placement, storyTexture);
		Color c = GUI.color;
		// Alpha pulses between 0.4 and 0.8.
		c.a = (1.2f + 0.4f * Mathf.Sin (Time.realtimeSinceStartup * skipMsgFreq)) *0.5f;
		GUI.color = c;
		float msgScale = Screen.height*0.18f;
		GUI.DrawTexture (new Rect (0,Screen.height-msgScale,Screen.width*0.25f, msgScale), msgTexture);

		//select scene
		if (PlayerPrefs.GetInt ("WatchTutorial") == 0) {
			nextScene = "TutorialScene";
		} else {
			nextScene = "Menu3DScene";
		}
	}

	//temp function to view the posTargets values of a certain phase
	void tempfun (int i){
		Vector2 v = posTargets [i];
		float scl = scaleTargets [i];
		
		placement.x = v.x * Screen.width;
		placement.y = v.y * Screen.height;
		placement.width = scl * Screen.width;
		placement.height = scl * Screen.height * 2;
		
	}

	// Update is called once per frame
	void Update () {

		if (Input.touchCount > 0) {
			Application.LoadLevel (nextScene);
		
		}
		//moving to next frame
		if (blender >= 1) {
			blender = 0;
			phaseindex ++;
		
		}
		//waiting after finishing the story
		if (phaseindex >= 3) {
			waiting -= Time.deltaTime;
			if (waiting < 0)
				Application.LoadLevel (nextScene);
			return;
		}
		//interpolate between different phases
		Vector2 v = blender * (posTargets [phaseindex] - posTargets [phaseindex - 1]) + posTargets [phaseindex - 1];
		float scl = blender * (scaleTargets [phaseindex] - scaleTargets [phaseindex - 1]) + scaleTargets [phaseindex - 1];

		placement.x = v.x * Screen.width;
		placement.y = v.y * Screen.height;
		placement.width = scl * Screen.width;
		placement.height = scl * Screen.height*2;

		// speeds are per second: 0.5 makes a phase last two seconds.
		blender += speeds[phaseindex] * Time.deltaTime;
	
	}
}
