/*
 * Shows a start-game pop-up once GameVariables.isDetectGameFeild turns true, and when Start is
 * pressed it starts the LevelLoader, removes the UserDefinedTargetBuilder object and destroys its
 * own object. In server mode it also tells ServerInterfaces that play has started. In client mode
 * it shows a waiting message until ClientInterfaces reports serverStartPlaying, and only then
 * offers the same pop-up. Update calls update on whichever window OnGUI draws in the same state,
 * so the two stay paired. While no field is detected, Escape resumes time and loads the menu
 * scene.
 */
using UnityEngine;

public class UserTargetBulderMenu : MonoBehaviour
{

    private string targetScene;
    PopUpWindow startPlayingPopUpWindow;

    MessageWindow serverWaitingMessageWindow;

    public Texture2D buttonTex, redButtonTex;

    public Texture2D[] popUpIConsTex, subMenuBgTex,cirecleTex, brownDotTex;

    public GUIStyle menuFont1,menuFont2;

    void Start()
    {
        // Built from the selected level number, e.g. 3 gives "Level3".
        targetScene = "Level" + GameVariables.currentSelectedLevel;
		// Cleared here so no pop-up appears until detection sets the flag again.
		GameVariables.isDetectGameFeild=false;

        //Initialize the start playing pop up window
        startPlayingPopUpWindow = new PopUpWindow("StartPlaying",
                                                "Good enough poster, you can start the game!",
                                                false);
        // Element 0 of each texture array is read, so every array needs at least one entry
        // assigned or Start throws.
        startPlayingPopUpWindow.setGUITex(subMenuBgTex[0],
                                    brownDotTex[0],
                                    cirecleTex[0],
                                    popUpIConsTex[0],
                                    buttonTex, redButtonTex,
                                    menuFont1, menuFont2);

        // With this single button, OnGUI treats a result of 0 as Start and 1 as the window being
        // closed.
        startPlayingPopUpWindow.setButtonsNames(new string[] { "Start" });



        if (GameVariables.gameMode == GameVariables.GameMode.ClientGame)
        {
            // Only client mode creates this window, and OnGUI and Update reach it only in that
            // mode, so it stays null otherwise.
            serverWaitingMessageWindow = new MessageWindow("Waiting For Server Starting", 10.0f,0.3f);
            serverWaitingMessageWindow.setGUITex(subMenuBgTex[0],
                                    brownDotTex[0],
                                    cirecleTex[0],
                                    popUpIConsTex[0],
                                     menuFont1);
        }

    }


    public void setTargetScene(string targetScene)
    {
        this.targetScene = targetScene;
    }

    void OnGUI()
    {

        if (GameVariables.isDetectGameFeild == true)
        {
            if (GameVariables.gameMode != GameVariables.GameMode.ClientGame)
            {
                // Called on every OnGUI pass, so the result is checked each time the window is
                // drawn.
                int popUpResult = startPlayingPopUpWindow.draw();
                if (popUpResult == 0)
                {
                    //Load level
			GameObject levelLoader_obj = GameObject.Find("LevelLoader");
			
			// If the loader object or its component is missing, loading is skipped but both
			// objects below are still destroyed.
			if(levelLoader_obj!=null)
			{
				LevelLoader levelLoader = levelLoader_obj.GetComponent<LevelLoader>();
				
				if(levelLoader!=null)
				{
					levelLoader.startLoading();
				
					if(GameVariables.gameMode == GameVariables.GameMode.ServerGame)
					{			
						// The server announces play only after starting its own load, and clients
						// wait on serverStartPlaying for this.
						ServerInterfaces.getServerInterfaces().StartPlaying();
					}
				}
			}		
			
			//Destroy disabled QCAR
			GameObject qcarBehaviorGameObj = GameObject.Find("UserDefinedTargetBuilder");
			if(qcarBehaviorGameObj!=null)
			{
				Destroy(qcarBehaviorGameObj);
			}
							
			// Destroying this object ends further OnGUI calls, so the pop-up cannot be answered
			// twice.
			Destroy(this.gameObject);
                }
                else if (popUpResult == 1)
                {
                    //Close start game pop up Window
                    GameVariables.isDetectGameFeild = false;
                }


            }
            else
            {

                //Client
                if (ClientInterfaces.getClientInterfaces().serverStartPlaying == true)
                {

                    // Same flow as the server branch except that nothing is sent to the server.
                    int popUpResult = startPlayingPopUpWindow.draw();
                    if (popUpResult == 0)
                    {
                        //Load level
			GameObject levelLoader_obj = GameObject.Find("LevelLoader");
			
			if(levelLoader_obj!=null)
			{
				LevelLoader levelLoader = levelLoader_obj.GetComponent<LevelLoader>();
				
				if(levelLoader!=null)
				{
					levelLoader.startLoading();

				}
			}		
			
			//Destroy disabled QCAR
			GameObject qcarBehaviorGameObj = GameObject.Find("UserDefinedTargetBuilder");
			if(qcarBehaviorGameObj!=null)
			{
				Destroy(qcarBehaviorGameObj);
			}
							
			Destroy(this.gameObject);
                    }
                    else if (popUpResult == 1)
                    {
                        //Close start game pop up Window
                        GameVariables.isDetectGameFeild = false;
                    }

                }
                else
                {
                    // Shown until the server reports that play has started.
                    serverWaitingMessageWindow.draw();
                }

            }

        }
    }

	// Update is called once per frame
    void Update()
    {
        // The branches mirror OnGUI so update reaches the window being drawn.
        if (GameVariables.isDetectGameFeild == true)
        {
            if (GameVariables.gameMode != GameVariables.GameMode.ClientGame)
            {
                startPlayingPopUpWindow.update();
            }
            else
            {
                if (ClientInterfaces.getClientInterfaces().serverStartPlaying == true)
                {
                    startPlayingPopUpWindow.update();
                }
                else
                {
                    serverWaitingMessageWindow.update();
                }
            }
        }
        else
        {
            // Escape returns to the menu only while no game field is detected; the same Escape
            // opens SubMenuManager's Pause, so time is restarted for the menu.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Level.resume();
                // The scene is loaded by name, using the enum value's text.
                Application.LoadLevelAsync(GameVariables.ScreenNames.Menu3DScene.ToString());
            }
        }
    }
	
}
