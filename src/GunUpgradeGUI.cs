/*
 * Shows a small panel with the current weapon icon and rank that slides in from the left for three
 * seconds whenever updateValues is called, then slides back until half of it stays visible. Start
 * registers the instance in a static field reached through getGunUpgradeGUI and maps the three
 * weapon names to indices into weaponTex.
 */
using UnityEngine;
using System.Collections;


public class GunUpgradeGUI : MonoBehaviour {
	public Texture2D[] weaponTex;
	public Texture2D whiteTex;

	public GUIStyle guiStyle;

	static GunUpgradeGUI _guiUpgardeGUI;

	private float rank;
	private int currentIndex;

	private float time;
	private Rect rect;
	float speed;

	private Hashtable gunsNames;

	public static GunUpgradeGUI getGunUpgradeGUI()
	{
		return _guiUpgardeGUI;
	}

	public void updateValues(string gunName, int rank) {
				// An unknown gun name keeps the previous icon but still updates the rank and
				// restarts the timer.
				if (gunsNames.Contains (gunName)) {
						currentIndex = (int)gunsNames [gunName];
				}
		this.rank = rank;
		time = 3f;
	}

	// Use this for initialization
	void Start () {

		gunsNames = new Hashtable ();

		gunsNames.Add ("BulletsEmitter", 0);
		gunsNames.Add ("Flam Emiter", 1);
		gunsNames.Add ("Water Emiter", 2);

		_guiUpgardeGUI = this;
		rank = 1;
		int height = 80;
		int width = 150;
		rect = new Rect (0, Screen.height*0.2f, width, height);
		speed = 200;
	}

	void OnGUI()
	{
		GUI.color = new Color (0f, 0f, 0f, 0.7f);
		GUI.DrawTexture (rect, whiteTex);
		GUI.color = new Color(1f,1f,1f,1f);
		GUI.DrawTexture( new Rect(rect.x+20, rect.y+10, rect.width/2-40, rect.height-20),weaponTex[currentIndex]);
		GUI.Box(new Rect(rect.x + rect.width/2 + 5, rect.y+5, rect.width/2 - 10, rect.height-10), "x "+rank, guiStyle);
	}

	// Update is called once per frame
	void Update () {

		if (time>0){
			time -= Time.deltaTime;
			if (rect.x<0){

				rect.x+=speed*Time.deltaTime;
			}
			else{

				rect.x = 0;
			}
		}
		else {

			if (rect.x > -rect.width/2){

				rect.x-=speed*Time.deltaTime;
			}
			else
				rect.x = -rect.width/2;
		}
				

			
	}
}
