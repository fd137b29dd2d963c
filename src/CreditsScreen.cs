/*
 * Darkens the whole screen and shows a scrollable credits panel with headings, contact lines and a
 * legal text loaded from a resources asset. draw stores the panel's rectangle in boxArea. update
 * shifts scrollPosition by the drag of any finger inside it, and the next draw feeds that back
 * into the scroll view.
 */
using UnityEngine;

public class CreditsScreen : Menu
{

    public Texture2D buttonTex;
    private GUIStyle fontGuiStyle1;
    private GUIStyle fontGuiStyle2;
    private Texture2D whiteTex;


    private Vector2 scrollPosition;
    private Rect boxArea;
    private string legaString;
    public Vector2 oldFingurPosition;

    private string currentAction = string.Empty;

    public CreditsScreen(Texture2D buttonTex, GUIStyle fontGuiStyle1, GUIStyle fontGuiStyle2)
    {

        this.buttonTex = buttonTex;
        this.fontGuiStyle1 = new GUIStyle(fontGuiStyle1);
        this.fontGuiStyle1.fontSize = 20;
        this.fontGuiStyle1.alignment = TextAnchor.MiddleCenter;
        this.fontGuiStyle1.wordWrap = true;
        this.fontGuiStyle2 = new GUIStyle(fontGuiStyle2);
        this.fontGuiStyle2.fontSize = 30;
        this.fontGuiStyle2.alignment = TextAnchor.MiddleCenter;


        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");

        // Loaded once. If the asset is missing, the cast yields null and reading text throws.
        TextAsset legaStrText = (TextAsset)Resources.Load("Lega");
        legaString = legaStrText.text;


    }

    public override void draw()
    {

        int padding = 40;



        GUI.color = new Color(0, 0, 0, 0.85f);

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTex);

        int guiWidth = (int)(Screen.width * 0.9f);
        int guiHeight = 350;
        // Centres a 280-pixel block in the 350-pixel view, with (350 - 280) / 2 = 35 pixels above
        // it. Every heading below is offset by this value.
        int padding2 = (guiHeight - 280) / 2;


        // On a 1000x600 screen the panel is 900 wide and 350 tall, placed at (50, 125).
        boxArea = new Rect((int)(Screen.width * 0.05f), (Screen.height - guiHeight) / 2, guiWidth, guiHeight);

        // The content is 1400 tall and narrower than the view, so only vertical scrolling happens.
        scrollPosition = GUI.BeginScrollView(boxArea, scrollPosition, new Rect(0, 0, guiWidth - 25, 1400));

        GUI.color = new Color(0.15f, 0, 0, 0.95f);
        GUI.DrawTexture(new Rect(0, 0, guiWidth, 1400), whiteTex);

        GUI.color = new Color(1f, 0.5f, 0f);
        GUI.Box(new Rect(0, padding2 + 0, guiWidth, 50), "Northwind Game Studio", fontGuiStyle2);
        GUI.color =Color.white;
        GUI.Box(new Rect(0, padding2 + 60, guiWidth, 50), "Developed by", fontGuiStyle2);
        GUI.color = new Color(0.75f, 0.75f, 0.75f);
        GUI.Box(new Rect(0, padding2 + 110, guiWidth, 40), "Alex Doe & Sam Roe", fontGuiStyle1);

        GUI.color = Color.white;
        GUI.Box(new Rect(0, padding2 + 190, guiWidth, 50), "Sound effects from", fontGuiStyle2);
        GUI.color = new Color(0.75f, 0.75f, 0.75f);
        GUI.Box(new Rect(0, padding2 + 240, guiWidth, 40), "opengameart.org \n  ", fontGuiStyle1);


        GUI.color = Color.white;
        GUI.Box(new Rect(0, padding2 + 320, guiWidth, 50), "Contact us", fontGuiStyle2);
        GUI.color = new Color(0.75f, 0.75f, 0.75f);
        GUI.Box(new Rect(0, padding2 + 370, guiWidth, 40), "support@game-studio.example", fontGuiStyle1);




        GUI.color = new Color(1f, 0.5f, 0f);
        GUI.Box(new Rect(0, padding2 + 490, guiWidth, 50), "LEGAL INFORMATIONS", fontGuiStyle2);

        // A copy, so dropping the size to 18 for the legal text leaves fontGuiStyle1 at 20 for the
        // lines above.
        GUIStyle theFontGuiStyle1 = new GUIStyle(fontGuiStyle1);

        theFontGuiStyle1.fontSize = 18;

        int stringHeight = 840;
        GUI.color = new Color(0.75f, 0.75f, 0.75f);
        // The legal text runs from 35 + 500 to 35 + 500 + 840 = 1375, inside the 1400-pixel
        // content.
        GUI.Box(new Rect(0, padding2 + 500, guiWidth, stringHeight), legaString, theFontGuiStyle1);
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
        bool isTouch = false;


        
        for (int i = 0; i < Input.touchCount; ++i) {
            int xpos = (int)Input.touches[i].position.x;
            int ypos = Screen.height - (int)Input.touches[i].position.y;
            

            if (xpos > boxArea.x && xpos < boxArea.x + boxArea.width
                && ypos > boxArea.y && ypos < boxArea.y+ boxArea.height) {

                isTouch = true;

                // The first touch of a drag only records its position. On later frames the
                // finger's movement is subtracted from scrollPosition, so the content follows it.
                if (oldFingurPosition.sqrMagnitude != 0) {
                    scrollPosition -= new Vector2(xpos, ypos) - oldFingurPosition;
                }
                oldFingurPosition = new Vector2(xpos, ypos);
            }
            
        
        }

        // Clearing the position on release stops the next drag from jumping by the gap between two
        // drags.
        if (!isTouch) {
            oldFingurPosition = Vector2.zero;
        }


        return currentAction;
    }
}
