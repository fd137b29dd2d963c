/*
 * Shows the games the multiplayer manager reports and lets the player join one. Constructing it
 * sets client mode and disconnects before re-initialising the client, so opening the screen drops
 * any existing session. Each frame draw lists the games as buttons. Pressing one connects, asks to
 * join the room, and either shows the reason for failure in the header or stores the returned id
 * and sets the action that update reports.
 */
using System.Collections.Generic;
using UnityEngine;

public class JoinGameMenuScreen : Menu
{

    public Texture2D buttonTex;
    GUIStyle fontGuiStyle;
    GUIStyle fontGuiStyle2;
    /// <summary>
    /// Returned by update; it stays empty until a join succeeds, then becomes "WaitingRoom".
    /// </summary>
    string currentAction = string.Empty;
    public Texture2D redButtonTex;

    string headerMessage;

    public JoinGameMenuScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
    {
        this.buttonTex = buttonTex;
        this.redButtonTex = redButtonTex;
        this.fontGuiStyle = fontGuiStyle;
        this.fontGuiStyle2 = fontGuiStyle2;

        GameVariables.gameMode = GameVariables.GameMode.ClientGame;
        MultiplayersManager.getMultiplayerManager().disconnect();
        MultiplayersManager.getMultiplayerManager().initilizeClientMode();
    }

   

    public override void draw()
    {

        // The panel sits 5% from the left and 20 pixels above 35% of the height, and is 60% of the
        // screen in width and height. Everything drawn until EndGroup is placed relative to this
        // group.
        int x1 = (int)(Screen.width * 0.05f);
        int y1 = ((int)(Screen.height * 0.35f) - 20);
        int w = (int)(Screen.width * 0.6f);
        int h = (int)(Screen.height * 0.6f);

        // BOX
        GUI.color = new Color(0f, 0f, 0f, 1);
        GUI.BeginGroup(new Rect(x1,y1 , w, h));
        GUI.Box(new Rect(0, 0, w, h), string.Empty);

        GUI.color = Color.white;
        GUI.Box(new Rect(0, 0, w, 65), "Avaliable Games", fontGuiStyle);

        // Green only while a connection attempt is in progress; any failure text, or a header that
        // was never set, is drawn red.
        if (headerMessage == "Trying To Connect")
        {
            GUI.color = Color.green;
        }
        else
        {
            GUI.color = Color.red;
        }
        GUI.Box(new Rect(0,70,w, 65), headerMessage, fontGuiStyle2);


        GUI.skin.textField.font = fontGuiStyle2.font;

        GUI.color = Color.white;


        int x = 40;

        int offsetY = 150;

        int w1 = (int)(Screen.width * 0.600f) - 80;
        int h1 = 50;

        // Rows are 50 high with a 20 gap, so row i starts at 150 + 70*i: the third game's button
        // is at y = 290.
        int offsetgame = h1 + 20;

        List<string> gameNameList = MultiplayersManager.getMultiplayerManager().getAvailableGames();

        int tagY = offsetY;
    

        GUI.skin.button.alignment = TextAnchor.MiddleCenter;

        for (int i = 0; i < gameNameList.Count; i++)
        {

            if (i != 0)
            {
                tagY += offsetgame;
            }
   

            GUI.color = Color.white;

            for (int j = 0; j < Input.touchCount; j++)
            {
                
                Vector2 touchPos = Input.touches[j].position;

                int touchX = (int)touchPos.x;
                // Touch positions have their origin at the bottom-left, so y is flipped to GUI's
                // top-left origin before testing the row bounds. A touch inside the row tints that
                // button yellow.
                int touchY = Screen.height - (int)Input.touches[j].position.y;
                if (touchX > x && touchX < x + w1
                    && touchY > tagY && touchY < (h1 + tagY))
                {
                    GUI.color = Color.yellow;
                    break;
                }

            }

            if (GUI.Button(new Rect(x, tagY, w1, h1), gameNameList[i]))
            {
                if (buttonAudioClip != null)
                {
                    SoundManager.PlaySoundSimultaneously(buttonAudioClip);
                }

                    headerMessage = "Trying To Connect";


                MultiplayersManager.getMultiplayerManager().connectToGame(gameNameList[i]);
                // The join runs synchronously inside the GUI call. Replies 0, 2 and 3 are failures
                // shown in the header; any other value is taken as this player's id in the room.
                int joinReply = ClientInterfaces.getClientInterfaces().joinRoom();

                if (joinReply == 2)
                {
                    headerMessage = "Game was started";
                }
                else if (joinReply == 3)
                {
                    headerMessage = "Full Room";
                }
                else if (joinReply == 0)
                {
                    headerMessage = "Server Down";
                }
                else
                {
                    currentAction = "WaitingRoom";
                    WaitingRoomMenuScreen.myIdInTheRoom = joinReply;
                    GameVariables.gameMode = GameVariables.GameMode.ClientGame;
                }
                 


            }

           
           

           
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
