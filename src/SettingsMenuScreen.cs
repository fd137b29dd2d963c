/*
 * Shows an options panel inside a scrolling view, with toggles for sound effects and background
 * music, a three-way graphics level toolbar and a display name field. Each draw pass reads the
 * current values from static Settings fields, lets the GUI controls change them, and writes them
 * straight back into PlayerPrefs. destroy then saves PlayerPrefs to disk. update turns finger
 * drags over the panel into scrollPosition changes, which the next draw passes to BeginScrollView.
 */
using UnityEngine;

public class SettingsMenuScreen : Menu
{
    public Texture2D buttonTex, redButtonTex;
    private GUIStyle fontGuiStyle;
    private GUIStyle fontGuiStyle2;
    private string currentAction = string.Empty;
    private Texture2D whiteTex;
    private Texture2D arrowTex;
    /// <summary>
    /// Shared between update, which moves it with drags, and draw, which applies it and takes back
    /// the value GUI.BeginScrollView returns.
    /// </summary>
    public Vector2 scrollPosition = Vector2.zero;
    public Vector2 oldFingurPosition = new Vector2();

    public SettingsMenuScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
    {
        this.buttonTex = buttonTex;
        this.redButtonTex = redButtonTex;
        this.fontGuiStyle = new GUIStyle(fontGuiStyle);
        this.fontGuiStyle.fontSize = 30;
        this.fontGuiStyle.alignment = TextAnchor.MiddleLeft;

        this.fontGuiStyle2 = fontGuiStyle2;
        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");
        arrowTex = (Texture2D)Resources.Load("GUIResources/arrow");
        Settings.relaodAllData();
    }

    public override void draw()
    {

        // Rows sit at multiples of this: sound toggles at 60 and 120, headings and the level row
        // at 180 to 300, and display name at 360. All of them sit inside a 550-high content area
        // that scrolls when the view, 60% of the screen height, is shorter.
        int height = 60;

        GUI.color = new Color(0, 0, 0, 0.6f);
        scrollPosition = GUI.BeginScrollView(new Rect((int)(Screen.width * 0.05f), (int)(Screen.height * 0.35f) - 20, (int)(Screen.width * 0.6f), (int)(Screen.height * 0.6f)), scrollPosition, new Rect(0, 0, (int)(Screen.width * 0.6f) - 25, 550));
        GUI.DrawTexture(new Rect(0, 0, (int)(Screen.width * 0.6f) - 2, 550), whiteTex);
        // Sound settings 
        GUI.color = Color.yellow;
        // GUI.skin is shared, so this font size also applies to toggles drawn later by other code
        // using the same skin.
        GUI.skin.toggle.fontSize = 26;
        GUI.color = Color.yellow;
        GUI.Box(new Rect(4, 0, (int)(Screen.width * 0.9f), 65), "Sound Settings", fontGuiStyle);

        GUI.color = Color.white;
        Settings.enableSoundsEffects = GUI.Toggle(new Rect(33, height, (int)(Screen.width * 0.4f), 35), Settings.enableSoundsEffects, " Sound Effects");

        // The stored flag is inverted for both sound keys: 0 means enabled and 1 disabled.
        if (Settings.enableSoundsEffects)
            PlayerPrefs.SetInt("SoundsEffect", 0);
        else
            PlayerPrefs.SetInt("SoundsEffect", 1);

        Settings.enableBackgroundMusic = GUI.Toggle(new Rect(33, height * 2, (int)(Screen.width * 0.4f), 35), Settings.enableBackgroundMusic, " Background Music");
        if (Settings.enableBackgroundMusic)
            PlayerPrefs.SetInt("BackgroundMusic", 0);
        else
            PlayerPrefs.SetInt("BackgroundMusic", 1);

        GUI.color = Color.yellow;
        GUI.Box(new Rect(4, height * 3, (int)(Screen.width * 0.4f), 65), "Graphic Settings", fontGuiStyle);

        GUI.color = Color.white;
        GUI.Box(new Rect(33, height * 4, (int)(Screen.width * 0.4f), 65), "Level", fontGuiStyle2);
        Settings.graphicsLevelOption = GUI.Toolbar(new Rect(133, height * 4, (int)(Screen.width * 0.3f), 35), Settings.graphicsLevelOption, new string[] { "Low", "Medium", "High" });
        // The toolbar index 0, 1 or 2 stands for Low, Medium or High and is stored as is.
        PlayerPrefs.SetInt("GraphicsLevelOption", Settings.graphicsLevelOption);

        GUI.color = Color.yellow;
        GUI.Box(new Rect(4, height * 5, (int)(Screen.width * 0.4f), 65), "Multiplayer Settings", fontGuiStyle);
        GUI.color = Color.white;
        GUI.Box(new Rect(33, height * 6, (int)(Screen.width * 0.4f), 65), "Display Name", fontGuiStyle2);
        GUI.skin.textField.font = fontGuiStyle2.font;
        Settings.playerDisplayName = GUI.TextField(new Rect(180, height * 6, (int)(Screen.width * 0.3f), 40), Settings.playerDisplayName);
        // These writes happen on every GUI pass, not only on change; destroy's PlayerPrefs.Save
        // writes them to disk.
        PlayerPrefs.SetString("MultiplayerName", Settings.playerDisplayName);
        GUI.EndScrollView();
       

    }

    public override void destroy()
    {
        Debug.Log("Saving player data");
        PlayerPrefs.Save();
        Settings.relaodAllData();
    }

    public override string update()
    {
        // The drag area shares the scroll view's top-left corner and height but spans 90% of the
        // screen width.
        Rect boxArea = new Rect((int)(Screen.width * 0.05f), (int)(Screen.height * 0.35f) - 20, (int)(Screen.width * 0.9f), (int)(Screen.height * 0.6f));
        bool isHit = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Vector2 touchPostion = Input.touches[i].position;
            int x = (int)touchPostion.x;
            int y = Screen.height - (int)Input.touches[i].position.y;

            if (x > boxArea.x && x < boxArea.x + boxArea.width && y > boxArea.y && y < boxArea.height + boxArea.y)
            {
                isHit = true;
                // A zero oldFingurPosition marks the first frame of a touch, which only records
                // the position. Later frames subtract the finger's movement, so dragging up by 20
                // pixels scrolls the content 20 pixels further down.
                if (oldFingurPosition.sqrMagnitude != 0)
                    scrollPosition -= new Vector2(x, y) - oldFingurPosition;
                oldFingurPosition = new Vector2(x, y);
            }
        }
        if (!isHit)
            oldFingurPosition = Vector2.zero;
        return currentAction;
    }
}
