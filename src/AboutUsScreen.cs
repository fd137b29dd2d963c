/*
 * Shows a full-screen scrolling page with a title and a long text loaded from a resources asset,
 * scrolled by dragging a finger. draw stores the scroll view's rectangle in boxArea. update uses
 * it to hit-test touches and moves scrollPosition, which the next draw passes back into the scroll
 * view.
 */
using UnityEngine;

public class AboutUsScreen : Menu
{

    public Texture2D buttonTex;
    private GUIStyle fontGuiStyle1;
    private GUIStyle fontGuiStyle2;
    private Texture2D whiteTex;
    private Vector2 scrollPosition;
    private Rect boxArea;
    public Vector2 oldFingurPosition;

    private string currentAction = string.Empty;

    private string agreements = string.Empty;

    public AboutUsScreen(Texture2D buttonTex, GUIStyle fontGuiStyle1, GUIStyle fontGuiStyle2)
    {

        this.buttonTex = buttonTex;
        this.fontGuiStyle1 = new GUIStyle(fontGuiStyle1);

        this.fontGuiStyle1.fontSize = 20;
        this.fontGuiStyle1.wordWrap = true;
        this.fontGuiStyle1.alignment = TextAnchor.UpperLeft;

        this.fontGuiStyle2 = new GUIStyle(fontGuiStyle2);

        this.fontGuiStyle2.fontSize = 28;
        this.fontGuiStyle2.wordWrap = true;
        this.fontGuiStyle2.normal.textColor = new Color(1, 0.5f, 0f, 1);

        this.fontGuiStyle2.alignment = TextAnchor.MiddleCenter;


        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");

        // The text is loaded once here. If the asset is missing, the cast yields null and reading
        // text throws.
        TextAsset aluStrText = (TextAsset)Resources.Load("ALU");
        agreements = aluStrText.text;


    }

    public override void draw()
    {


        int leftPadding = 40;



        GUI.color = new Color(0, 0, 0, 0.9f);

        int guiWidth = Screen.width;
        int guiHeight = Screen.height;

        boxArea = new Rect(0, 0, guiWidth, guiHeight);

        // The content is 4000 pixels tall and narrower than the view, so only vertical scrolling
        // is possible.
        scrollPosition = GUI.BeginScrollView(boxArea, scrollPosition, new Rect(0, 0, guiWidth - 25, 4000));

        GUI.DrawTexture(new Rect(0, 0, guiWidth + 40, 4000), whiteTex);

        GUI.color = Color.white;



        GUI.Box(new Rect(20, 20, guiWidth - 40, 70), "Terms of Use for Zombie Toy Attack \nService for Android OS", fontGuiStyle2);

        GUI.Box(new Rect(20, 90, guiWidth - 40, 4000), agreements, fontGuiStyle1);
        GUI.EndScrollView();


    }

    public override void destroy()
    {
        Debug.Log("Saving player data");
        // Writes PlayerPrefs to disk before the settings are reloaded.
        PlayerPrefs.Save();
        Settings.relaodAllData();
    }

    public override string update()
    {
        bool isTouch = false;


        for (int i = 0; i < Input.touchCount; ++i)
        {
            int xpos = (int)Input.touches[i].position.x;
            int ypos = Screen.height - (int)Input.touches[i].position.y;


            // boxArea is the zero rectangle until the first draw, so touches before then are
            // ignored.
            if (xpos > boxArea.x && xpos < boxArea.x + boxArea.width
                && ypos > boxArea.y && ypos < boxArea.y + boxArea.height)
            {

                isTouch = true;

                // A zero oldFingurPosition means there is no earlier sample, so the first frame of
                // a drag only records the position. After that, the content follows the finger:
                // moving from y 300 to 250 adds 50 to scrollPosition.y.
                if (oldFingurPosition.sqrMagnitude != 0)
                {
                    scrollPosition -= new Vector2(xpos, ypos) - oldFingurPosition;
                }
                oldFingurPosition = new Vector2(xpos, ypos);
            }


        }


        // With no finger inside, the stored position is cleared so the next drag starts fresh.
        if (!isTouch)
        {
            oldFingurPosition = Vector2.zero;
        }





        return currentAction;
    }
}
