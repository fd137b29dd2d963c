/*
 * Draws a menu panel with two image buttons that start loading a level and a wide text button that
 * opens the tutorial scene. On each frame, draw first checks the current touches to see whether a
 * finger is over a button. It draws a yellow box under the button if so and a red one if not, then
 * lays the clickable button over the same rectangle. Clicking an image button sets currentAction,
 * which update returns, and also writes the level index and scene name.
 */
using UnityEngine;

public class ARMethodMenuScreen : Menu
{

    public Texture2D buttonTex;
    private GUIStyle fontGuiStyle;
    private GUIStyle fontGuiStyle2;
    public Texture2D redButtonTex;
    private Texture2D redBoxTex;
    private Texture2D yellowBoxTex;
    private Texture2D pickATargetTex;
    private Texture2D userATargetTex;
    private Texture2D ARMEthodMessageTex;
    /// <summary>
    /// Stays empty until an image button is clicked, and nothing in this class clears it afterward.
    /// </summary>
    private string currentAction = string.Empty;

    private string headerMessage;

    public ARMethodMenuScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
    {
        this.buttonTex = buttonTex;
        this.redButtonTex = redButtonTex;
        this.fontGuiStyle = fontGuiStyle;
        this.fontGuiStyle2 = fontGuiStyle2;
        redBoxTex = (Texture2D)Resources.Load("GUIMethodSelection/redBox");
        yellowBoxTex = (Texture2D)Resources.Load("GUIMethodSelection/yellowBox");
        pickATargetTex = (Texture2D)Resources.Load("GUIMethodSelection/piclATarget");
        userATargetTex = (Texture2D)Resources.Load("GUIMethodSelection/useOrTarget");
        ARMEthodMessageTex = (Texture2D)Resources.Load("GUIMethodSelection/ARMethodMessage");

    }

    public override void draw()
    {




        // The black tint is meant for the group's background box; white is restored so the button
        // textures keep their own colours.
        GUI.color = new Color(0, 0, 0, 1);

        // The group spans 80% of the width from 10% in, and 60% of the height from 20 pixels above
        // 35%. On a 1000x600 screen it covers x 100..900 and y 190..550.
        GUI.BeginGroup(new Rect((int)(Screen.width * 0.1f), (int)(Screen.height * 0.35f) - 20, (int)(Screen.width * 0.8f), (int)(Screen.height * 0.6f)));

        GUI.Box(new Rect(0, 0, (int)(Screen.width * 0.8f), (int)(Screen.height * 0.6f)), string.Empty);


        GUI.color = Color.white;



        GUI.color = Color.white;



        int horizontalPadding = 20;

        // On a 1000x600 screen boxWidth is 250, boxHeight is 200 and cumColsPadding is (850 - 520)
        // / 2 = 165. The first button sits at (165, 30) and the second at 165 + 250 + 20 = 435.
        int boxWidth = (int)(Screen.width * 0.25);
        int boxHeight = (int)(boxWidth * 0.8f);
        int cumColsPadding = ((int)(Screen.width * 0.85) - (boxWidth * 2 + horizontalPadding)) / 2;
        int rowPadding = 30;

        GUI.color = Color.white;



        bool Existtouch = false;


        int Ypos = rowPadding;

        int Xpos = cumColsPadding;



        for (int i = 0; i < Input.touchCount; ++i)
        {


            // Touch y counts up from the bottom while GUI y counts down from the top, so it is
            // flipped with Screen.height. The BeginGroup offsets are then subtracted so both axes
            // match the group-local Xpos and Ypos.
            int xpos = (int)Input.touches[i].position.x - (int)(Screen.width * 0.1f);
            int ypos = Screen.height - (int)(Input.touches[i].position.y) - ((int)(Screen.height * 0.35f) - 20);

            // The comparisons are strict, so a touch exactly on an edge misses. The first touch
            // inside ends the scan.
            if (xpos > Xpos && xpos < Xpos + boxWidth
                && ypos > Ypos && ypos < boxHeight + Ypos)
            {
                Existtouch = true;
                break;
            }

        }

        if (Existtouch)
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos, boxWidth, boxHeight), yellowBoxTex);
        }
        else
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos, boxWidth, boxHeight), redBoxTex);


        }
        // The highlight box is drawn first, so the button image sits on top of the yellow or red
        // box.
        if (GUI.Button(new Rect(Xpos, Ypos, boxWidth, boxHeight), pickATargetTex, fontGuiStyle))
        {

            if (this.buttonAudioClip != null)
            {

                SoundManager.PlaySoundSimultaneously(buttonAudioClip);
            }
            currentAction = "LoadingScreen";

            // Index 0 with the "Level" prefix gives the scene name Level0.
            GameVariables.currentSelectedLevel = 0;

            LoadingScreen.sceneName = "Level" + GameVariables.currentSelectedLevel;
        }


        GUI.color = Color.white;

        Existtouch = false;


        Xpos = boxWidth + cumColsPadding + horizontalPadding;


        for (int i = 0; i < Input.touchCount; ++i)
        {


            int xpos = (int)Input.touches[i].position.x - (int)(Screen.width * 0.1f);
            int ypos = Screen.height - (int)(Input.touches[i].position.y) - ((int)(Screen.height * 0.35f) - 20);

            if (xpos > Xpos && xpos < Xpos + boxWidth
                && ypos > Ypos && ypos < boxHeight + Ypos)
            {
                Existtouch = true;
                break;
            }

        }

        if (Existtouch)
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos, boxWidth, boxHeight), yellowBoxTex);
        }
        else
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos, boxWidth, boxHeight), redBoxTex);


        }
        if (GUI.Button(new Rect(Xpos, Ypos, boxWidth, boxHeight), userATargetTex, fontGuiStyle))
        {

            if (this.buttonAudioClip != null)
            {

                SoundManager.PlaySoundSimultaneously(buttonAudioClip);
            }

            currentAction = "LoadingScreen";

            GameVariables.currentSelectedLevel = 0;
            LoadingScreen.sceneName = "Level0" + GameVariables.currentSelectedLevel;
        }


        GUI.color = Color.white;

        Existtouch = false;



        // For the bottom text button, Ypos puts its 70-pixel height flush with the group's bottom
        // edge. On a 1000x600 screen it spans (30, 290) to (780, 360).
        Xpos = 30;

        Ypos = (int)(Screen.height * 0.6f) - 70;

        boxWidth *= 3;


        for (int i = 0; i < Input.touchCount; ++i)
        {


            int xpos = (int)Input.touches[i].position.x - (int)(Screen.width * 0.1f);
            int ypos = Screen.height - (int)(Input.touches[i].position.y) - ((int)(Screen.height * 0.35f) - 20);

            if (xpos > Xpos && xpos < Xpos + boxWidth
                && ypos > Ypos && ypos < 70 + Ypos)
            {
                Existtouch = true;
                break;
            }

        }

        // This button shows its highlight by tinting GUI.color yellow instead of swapping a box
        // texture.
        if (Existtouch)
        {

            GUI.color = Color.yellow;
        }
        else
        {
            GUI.color = Color.white;


        }
        // A new copy is made each frame, so the size, alignment and wrap settings leave the shared
        // fontGuiStyle2 unchanged.
        GUIStyle drawFont = new GUIStyle(fontGuiStyle2);
        drawFont.fontSize = 24;

        drawFont.alignment = TextAnchor.MiddleCenter;
        drawFont.wordWrap = true;
        if (GUI.Button(new Rect(Xpos, Ypos, boxWidth, 70), "Press me if you are not sure what we are talking about", drawFont))
        {

            if (this.buttonAudioClip != null)
            {

                SoundManager.PlaySoundSimultaneously(buttonAudioClip);
            }

            Application.LoadLevel("TutorialScene");
        }



        GUI.EndGroup();




    }

    public override void destroy()
    {


    }

    public override string update()
    {

        return currentAction;
    }
}
