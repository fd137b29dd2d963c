/*
 * Shows a portrait rating prompt whose three buttons write the PlayerPrefs flags that Menu3D reads
 * when deciding between quitting and loading this scene. Rate opens the store page and sets
 * isRated to 1, Remind me later resets the launch counter and quits, and No, Thanks sets isRated
 * to -1 and quits. Start saves the orientation that OnDestroy restores.
 */
using UnityEngine;

public class RateMeScreen : MonoBehaviour
{
 

    private ScreenOrientation tempScreenOrintation;
    private string APP_TITLE = "Zombie Toy Attack";
    private string APP_PNAME = "com.example.zombietoyattack";
    public GUIStyle font1;
    public GUIStyle font2;

    /// <summary>
    /// Launch count that lunchCounter must reach before Menu3D shows this scene.
    /// </summary>
    public static int lunchAfter = 2;
    void Start()
    {
        tempScreenOrintation = Screen.orientation;
        Screen.orientation = ScreenOrientation.Portrait;
        // The counter is reset on entry, so each showing starts a fresh count.
        PlayerPrefs.SetInt("lunchCounter", 0);
    }

    void OnDestroy()
    {
        Screen.orientation = tempScreenOrintation;
    }

    void OnGUI()
    {
			int dw = (int) (Screen.width * 0.9f);
			int dh = 540;
			
			
			Rect dRect = new Rect((Screen.width - dw)/2, (Screen.height - dh)/2, dw, dh);
			
			GUI.BeginGroup(dRect);
			
			GUI.color = Color.blue;
			GUI.Box(new Rect(0, 0, dRect.width, dRect.height), string.Empty);
			
			Rect labelRect = new Rect(20, 30, dRect.width - 40, 240);
			
			GUI.color = Color.white;
			GUI.Box(labelRect, "If you enjoy using " + APP_TITLE + ", please take a moment to rate it. Thanks for your support!", font1);
			
			
    		int labelY = 260;
    		
    		int btnX = 20;
    		int btnW = dw - 40;
    		
    		int margin = 10;
    		
			// The three buttons share the space below the label in the 540-pixel box: (540 - 260 -
			// 50) / 3 = 76 pixels each, placed at y 260, 346 and 432.
			int btnH = (dh - labelY - margin*5)/3;
    		
			
			GUI.skin.button.font = font2.font;
			
			if (GUI.Button(new Rect(btnX, labelY, btnW, btnH), "Rate " + APP_TITLE))
			{
				Application.OpenURL("market://details?id=" + APP_PNAME);
				PlayerPrefs.SetInt("isRated", 1);
			}
			
			labelY += margin + btnH;

			if (GUI.Button(new Rect(btnX, labelY, btnW, btnH), "Remind me later "))
			{
				PlayerPrefs.SetInt("lunchCounter", 0);
				Application.Quit();
			}

			labelY += margin + btnH;
			
			if (GUI.Button(new Rect(btnX, labelY, btnW, btnH), "No, Thanks"))
			{
				PlayerPrefs.SetInt("isRated", -1);
				Application.Quit();
			}      
			
			GUI.EndGroup();
    }

    void Update()
    {
        if ( Input.GetKeyDown(KeyCode.Escape))
        {
        	Application.Quit();
        }
    }
}
