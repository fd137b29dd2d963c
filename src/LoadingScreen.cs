/*
 * Fades a black overlay and a "Loading" label in over two seconds, then loads the scene named by
 * the static sceneName, which must be set before this screen's update runs.
 */
using UnityEngine;

public class LoadingScreen : Menu {

    public Texture2D buttonTex;
    GUIStyle fontGuiStyle1;
    GUIStyle fontGuiStyle2;
    Texture2D whiteTex;

    string currentAction = string.Empty;
  
    public static string sceneName;

    float timer = 2;

    public LoadingScreen(Texture2D buttonTex, GUIStyle fontGuiStyle1, GUIStyle fontGuiStyle2)
    {
        this.buttonTex = buttonTex;
        this.fontGuiStyle1 = fontGuiStyle1;
        this.fontGuiStyle2 = fontGuiStyle2;
        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");
    }

    public override void draw()
    {
        // Alpha is 1 - timer/2: 0 at the start, 0.5 after one second, fully opaque once the timer
        // reaches zero.
        GUI.color = new Color(0, 0, 0, 1 - (timer / 2));
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTex);

        GUI.color = new Color(1, 1, 1,1 - (timer / 2));
        // The style passed in is not copied, so this alignment change also alters the caller's
        // style object.
        fontGuiStyle1.alignment = TextAnchor.MiddleLeft;
        GUI.Box(new Rect(13, Screen.height - 80, (int)(Screen.width *0.6f), 65), "Loading", fontGuiStyle1);

    }


    public override void destroy()
    {

    }

    public override string update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            timer = 0;
            Application.LoadLevel(sceneName);
        }
      
        return string.Empty;
    }
}
