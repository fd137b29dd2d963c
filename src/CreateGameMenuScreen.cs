/*
 * Builds the form for hosting a multiplayer game: a name field, a 2/4/8 player toolbar, a level
 * preview and a Start Game button. Constructing the screen switches to server mode and disconnects
 * the multiplayer manager, which ends any earlier session. Pressing Start Game initialises server
 * mode with the typed name and joins the room under the player's display name. It also sets
 * currentAction, which update returns.
 */
using UnityEngine;

public class CreateGameMenuScreen : Menu
{

    public Texture2D buttonTex;
    private Texture2D redButtonTex;
    private GUIStyle fontGuiStyle;
    private GUIStyle fontGuiStyle2;
    /// <summary>
    /// This is a toolbar index, not a count: 0, 1 and 2 map to 2, 4 and 8 players.
    /// </summary>
    private int selectedPlayerMax = 0;
    private Texture2D[] levelsTextures;
    private string[] levelNames;
    /// <summary>
    /// Index into levelsTextures. Nothing in this class changes it, so the first preview is always
    /// shown.
    /// </summary>
    private int currentSelectedLevel = 0;
    private Texture2D whiteTex;
    private Texture2D arrowTex;
    private string currentAction = string.Empty;

    private string gameNameInput = string.Empty;

    private int maxPlayerNumber = 4;

    public CreateGameMenuScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
    {
        this.buttonTex = buttonTex;
        this.fontGuiStyle = fontGuiStyle;
        this.fontGuiStyle2 = fontGuiStyle2;
        this.redButtonTex = redButtonTex;
        levelsTextures = new Texture2D[] { (Texture2D)Resources.Load("GUIResources/levelScene1"), (Texture2D)Resources.Load("GUIResources/levelScene2"), (Texture2D)Resources.Load("GUIResources/levelScene3") };

        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");

        arrowTex = (Texture2D)Resources.Load("GUIResources/arrow");

        levelNames = new string[] { "Level 1", "Level 2", "Level 3" };

        GameVariables.gameMode = GameVariables.GameMode.ServerGame;

        GameVariables.isObserveGame = false;

        MultiplayersManager.getMultiplayerManager().disconnect();

    }

    public override void draw()
    {




        GUI.color = new Color(0, 0, 0, 0.6f);

        // On a 600-pixel-high screen yPadding is 160, so the 280-pixel panel spans y 160..440. The
        // touch test below subtracts the same xPadding and yPadding.
        int yPadding = (int)(Screen.height * 0.3f) - 20;

        int xPadding = 20;

        GUI.BeginGroup(new Rect(xPadding, yPadding, Screen.width - 40, 280));


        GUI.DrawTexture(new Rect(0, 0, Screen.width - 40, 280), whiteTex);


        GUI.color = Color.white;

        GUI.Box(new Rect(20, 20, (int)(Screen.width * 0.3f), 35), "Game Name", fontGuiStyle2);

        // Sets the font on the shared GUI skin, so every later text field drawn with that skin
        // gets it too.
        GUI.skin.textField.font = fontGuiStyle2.font;

        gameNameInput = GUI.TextField(new Rect(20, 45, (int)(Screen.width * 0.4f), 30), gameNameInput);

        // The label is drawn before the toolbar updates maxPlayerNumber, so after a click the new
        // count appears on the next frame.
        GUI.Box(new Rect(20, 100, (int)(Screen.width * 0.3f), 35), "Number Of Players :(" + maxPlayerNumber + ")", fontGuiStyle2);
        selectedPlayerMax = GUI.Toolbar(new Rect(20, 130, (int)(Screen.width * 0.4f), 35), selectedPlayerMax, new string[] { "2", "4", "8" });

        if (selectedPlayerMax == 0)
        {
            maxPlayerNumber = 2;
        }
        else if (selectedPlayerMax == 1)
        {
            maxPlayerNumber = 4;
        }
        else if (selectedPlayerMax == 2)
        {
            maxPlayerNumber = 8;
        }

        // Written every frame, so Settings holds the current choice even if Start Game is never
        // pressed.
        Settings.maxMultiPlayerNamber = maxPlayerNumber;


        Rect picturerArea = new Rect(Screen.width - 300, 20, 230, 200);



        GUIUtility.RotateAroundPivot(0, new Vector2(0, 0));

        GUI.color = new Color(1f, 0.5f, 0f, 1);
        // The tinted texture is drawn 2 pixels larger on each side before the preview, which
        // leaves an orange 2-pixel border around it.
        GUI.DrawTexture(new Rect(picturerArea.x - 2, picturerArea.y - 2, picturerArea.width + 4, picturerArea.height + 4), whiteTex);

        GUI.color = Color.white;
        GUI.DrawTexture(picturerArea, levelsTextures[currentSelectedLevel]);

        GUI.color = Color.white;




        int horizotalPadding = 10;
        // On a 1000-wide screen the button is 400x60 at (20, 205) in the panel.
        int boxWidth = (int)(Screen.width * 0.4f);
        int boxHeight = (int)(boxWidth * 0.15f);



        int cumColsPadding = 20;
        int rowPadding = 200;

        GUI.color = Color.white;



        bool Existtouch = false;


        int Ypos = rowPadding;

        int Xpos = cumColsPadding;



        for (int i = 0; i < Input.touchCount; ++i)
        {


            int xpos = (int)Input.touches[i].position.x - xPadding;
            int ypos = Screen.height - (int)(Input.touches[i].position.y) - yPadding;

            if (xpos > Xpos && xpos < Xpos + boxWidth
                && ypos > Ypos && ypos < boxHeight + Ypos)
            {
                Existtouch = true;
                break;
            }

        }

        if (Existtouch)
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos + 5, boxWidth, boxHeight), redButtonTex);
        }
        else
        {
            GUI.DrawTexture(new Rect(Xpos, Ypos + 5, boxWidth, boxHeight), buttonTex);


        }



        if (GUI.Button(new Rect(Xpos, Ypos + 5, boxWidth, boxHeight), "Start Game", fontGuiStyle))
        {

            if (this.buttonAudioClip != null)
            {

                SoundManager.PlaySoundSimultaneously(buttonAudioClip);
            }

            currentAction = "WaitingRoom";

            GameVariables.gameMode = GameVariables.GameMode.ServerGame;

            // Server mode is set up with the typed name before joining. An empty name is passed on
            // unchanged.
            MultiplayersManager.getMultiplayerManager().initilizeServerMode(gameNameInput);
            ServerInterfaces.getServerInterfaces().joinRoom(Settings.playerDisplayName);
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
