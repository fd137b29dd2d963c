/*
 * Runs the main menu scene. It keeps one active Menu screen object and, on each GUI pass, draws a
 * layered background, a logo and a login tab around that screen. It swaps screens by the button
 * name that the active screen's update returns. Before a forward switch, the current numeric
 * screen id is pushed onto screenStack, so Back and Escape can pop it and rebuild the earlier
 * screen. An empty stack instead quits the app or hands off to the rating scene. Start must run
 * first, because Update and OnGUI use the stack, screen, dust winds and login tab that it creates.
 */
using UnityEngine;
using System.Collections;
using System;

public class Menu3D : MonoBehaviour
{
    public Texture2D logo,bgLayer1,bgLayer2,brownDot,zombiBox;
    public Texture2D userLoginHeaderTex;
    public Texture2D buttonTex;
    public Texture2D redButtonTex;
    public Texture2D dustTex;
    public GUIStyle menuFont1,menuFont2;
    public AudioClip btnAudio;

    private DustyWind dustWind;
    private DustyWind dustWind2;

    /// <summary>
    /// Holds the boxed int ids of screens to return to; backToPrevious casts each popped value back
    /// to int.
    /// </summary>
    private Stack screenStack ;
    /// <summary>
    /// Numeric id of the active screen, 0 for the main menu. This is the value pushed before a
    /// forward switch and matched after a pop.
    /// </summary>
    private int currentScreenId;
    
    public AudioClip backBtnAudio;
    
    private Menu currentScreen;


    private LoginTab loginTab;

    void Start()
    {
        screenStack = new Stack();
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        // The app starts on the main menu with id 0, and backing out to id 0 later rebuilds the
        // same kind of screen.
        currentScreen = new MainMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
        currentScreen.buttonAudioClip = btnAudio;
        GameVariables.gameMode = GameVariables.GameMode.ServerGame;

        currentScreenId = 0;
        
        dustWind = new DustyWind(dustTex, 200,120, 100.0f, new Vector2(1.0f,0.0f), 0.2f,0.01f);
        dustWind2 = new DustyWind(dustTex, 300,100, 100.0f, new Vector2(1.0f,0.0f), 0.3f,0.01f);

        loginTab = new LoginTab(menuFont2, userLoginHeaderTex);
        

    }

    void OnGUI()
    {
        GUI.color = Color.white;
        GUI.DrawTexture(new Rect(0, 0, Screen.width + 5, Screen.height), bgLayer1);
        GUI.color = Color.white;
        // The character box is half the screen wide and 0.9 of that high, pinned to the
        // bottom-right corner. On a 1280-wide screen it is 640 by 576 at x 640.
        int dw = (int)((Screen.width) * 0.5f);
        int dh = (int)(dw * 0.9f);
        int dx = (Screen.width - dw );
        int dy = (Screen.height - dh);
        
        GUI.DrawTexture(new Rect(dx, dy, dw, dh), zombiBox);
        dustWind.draw();
        
        GUI.color = Color.white;
        // The second background layer is drawn after the box and the dust, so it sits over them.
        GUI.DrawTexture(new Rect(0, 0, Screen.width + 5, Screen.height), bgLayer2);
        // The logo is 70% of the width and 15% of that high, centered and placed at y 42; at 1280
        // wide it is 896 by 134 at x 192. The brown dot is a square five logo heights wide, moved
        // 0.6 heights left and 2.5 heights up so it sits behind the logo's left end.
        int w = (int)((Screen.width) * 0.7f);
        int h = (int)(w * 0.15f);
        int x = (Screen.width - w) / 2;
        int y = 42;
        GUI.DrawTexture(new Rect(x- (int)(h*0.6f), y - (int)(h*2.5f) , h*5, h*5), brownDot);
        GUI.DrawTexture(new Rect(x, y, w, h), logo);


        if (currentScreen != null)
        {
            currentScreen.draw();
        }
        
        // The login tab is drawn last so it overlays the active screen.
        loginTab.draw();
    }

    private void switchScreen(int screenId)
    {
      
        currentScreenId = screenId;
     }
     
    private void backToPrevious()
    {
        // Leaving the root screen quits the app when isRated is 1 or -1, or when lunchCounter is
        // still below RateMeScreen.lunchAfter; otherwise it loads RateMeScene. With lunchAfter at
        // 2, a counter of 1 quits and a counter of 2 opens the rating scene.
        if (screenStack.Count == 0)
        {
            if (PlayerPrefs.GetInt("isRated") == -1 || PlayerPrefs.GetInt("isRated") == 1 || PlayerPrefs.GetInt("lunchCounter") < RateMeScreen.lunchAfter)
        	{
            	 Application.Quit();
        	}
        	else
        	{
   	            Application.LoadLevel("RateMeScene");	
        	}

            return;
        }

        // The old screen is destroyed before its replacement is built.
        int screenId = (int) screenStack.Pop();
        currentScreenId = screenId;
        currentScreen.destroy();
        
        
        if (currentScreenId == 0)
        {
            switchScreen(currentScreenId);

            currentScreen = new MainMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            // Returning to the main menu also asks the login tab to sign in again.
            loginTab.tryToSignIn();
        }
        if ( currentScreenId == 1)            
        {
            switchScreen(currentScreenId);
            currentScreen = new MultiPlayerScrren(buttonTex, redButtonTex, menuFont1);
        }
            
        if ( currentScreenId == 2 || currentScreenId == 3)
        {
                switchScreen(currentScreenId);
                currentScreen = new MultiPlayerScrren(buttonTex, redButtonTex, menuFont1);
        }
        	
        // Each rebuilt screen is a new object, so the button clip has to be set again.
        currentScreen.buttonAudioClip = btnAudio;
        if (backBtnAudio != null)
        {
            SoundManager.PlaySoundSimultaneously(backBtnAudio);
        }
    }

    void Update()
    {
        
        // The login tab is updated every frame, before the active screen.
        loginTab.update();
        
        String btnName = string.Empty;
        if (currentScreen != null)
        {
            // The active screen reports the name of the button pressed this frame, or an empty
            // string when none was pressed.
            btnName = currentScreen.update();
        }


        if (btnName == "SOLO")
        {
            // Forward switches push the current id first, so backToPrevious can return to this
            // screen.
            screenStack.Push(currentScreenId);

            switchScreen(6);
            currentScreen = new SoloPlayerMenuScreen(buttonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        
        if (btnName == "MULT")
        {
            screenStack.Push(currentScreenId);
            switchScreen(1);
            currentScreen = new MultiPlayerScrren(buttonTex, redButtonTex, menuFont1);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        else if (btnName == "Create Game")
        {
            screenStack.Push(currentScreenId);

            switchScreen(2);
            currentScreen = new CreateGameMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        else if (btnName == "Join Game")
        {
            screenStack.Push(currentScreenId);

            switchScreen(3);
            currentScreen = new JoinGameMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        else if (btnName == "OPTIONS")
        {
            screenStack.Push(currentScreenId);
            switchScreen(4);
            currentScreen = new SettingsMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }

            
        else if (btnName == "LoadingScreen")
        {
            // Loading and tutorial entries clear the stack, so a later Escape goes straight to the
            // quit-or-rate branch.
            switchScreen(5);
            screenStack.Clear();
            currentScreen = new LoadingScreen(buttonTex,menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        else if (btnName == "WaitingRoom")
        {
            // The waiting room is opened without a push, so Back from it returns to the screen
            // below the one that opened it.
            switchScreen(6);
            currentScreen = new WaitingRoomMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        
        else if (btnName == "ARMethodMenu")
        {
            screenStack.Push(currentScreenId);

            switchScreen(7);
            currentScreen = new ARMethodMenuScreen(buttonTex, redButtonTex, menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        else if (btnName == "Tutorial")
        {
            switchScreen(5);
            screenStack.Clear();
            // LoadingScreen reads this static scene name, so it must be set before the screen is
            // built.
            LoadingScreen.sceneName = "TutorialScene";
            currentScreen = new LoadingScreen(buttonTex,menuFont1, menuFont2);
            currentScreen.buttonAudioClip = btnAudio ;
        }
        
        else if (btnName == "AboutUs")
        {
            screenStack.Push(currentScreenId);

            switchScreen(8);
            currentScreen = new AboutUsScreen(buttonTex,menuFont1, menuFont2);
        }
        else if (btnName == "Credits")
        {
            screenStack.Push(currentScreenId);

            switchScreen(9);
            currentScreen = new CreditsScreen(buttonTex, menuFont1, menuFont2);
        }
        else if (btnName == "Login")
        {
            screenStack.Push(currentScreenId);

            switchScreen(10);
            currentScreen = new LoginScreen(buttonTex, menuFont1, menuFont2);
        }

        else if (btnName == "ScoreBoard")
        {
            screenStack.Push(currentScreenId);

            switchScreen(11);
            currentScreen = new ScoreBoardScreen(buttonTex, menuFont1, menuFont2);
        }

        else if (btnName == "Back")
        {
            backToPrevious();
        }
        else if (btnName == "EXIT")
        {
            Application.Quit();
        }
        
        // Escape takes the same path as a Back button.
        if ( Input.GetKeyDown(KeyCode.Escape))
        {
            backToPrevious();
        }
        
        

        
        dustWind.update();
        dustWind2.update();
        
    }
    
    void OnDestroy()
    {
        // Releases the shared data when this menu object is destroyed.
        SharedData.destroy();
    }
	
}
