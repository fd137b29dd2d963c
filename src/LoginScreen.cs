/*
 * Runs an account panel with three modes, sign-in, sign-up and forgot-password, chosen by two
 * flags. Each mode runs the same cycle on its own WWW request. A null request shows the form and a
 * pending one shows a progress line with animated dots. A finished one either sets the action to
 * "Back" or shows an error with a retry button that nulls the request to bring the form back.
 * update animates the dots, tracks finger drags inside the panel and returns the action; destroy
 * saves preferences and reloads settings.
 */
using UnityEngine;

public class LoginScreen : Menu {

    public Texture2D buttonTex;
    GUIStyle fontGuiStyle1;
    GUIStyle fontGuiStyle2;
    Texture2D whiteTex;

    Vector2 scrollPosition;
    Rect boxArea;
    string currentAction = string.Empty;
    string userName;
    string password;
    string email;
    bool isSignInScreen;
    /// <summary>
    /// Set by the sign-in pane's button; once true it decides draw ahead of isSignInScreen.
    /// </summary>
    bool isForgotPassword;
    
    /// <summary>
    /// Each request field doubles as its pane's state: null shows the form, non-null shows progress
    /// or the result.
    /// </summary>
    WWW signinIEObject;
    WWW signUpIEObject;
    WWW forgotPasswordIEObject;

    /// <summary>
    /// Seconds accumulated for the dots animation; update rebuilds dotString from it every frame.
    /// </summary>
    float dotTime;
    string dotString;

    /// <summary>
    /// Last touch point inside the panel in GUI coordinates; zero means there is no earlier sample,
    /// so the first touch of a drag does not jump the scroll.
    /// </summary>
    public Vector2 oldFingurPosition = new Vector2();

   public LoginScreen(Texture2D buttonTex, GUIStyle fontGuiStyle1, GUIStyle fontGuiStyle2)
    {
      
        this.buttonTex = buttonTex;
        
        // Styles are copied so the size and alignment changes here do not alter the caller's
        // styles.
        this.fontGuiStyle1 = new GUIStyle(fontGuiStyle1);
        this.fontGuiStyle1.fontSize = 23;
        this.fontGuiStyle1.alignment = TextAnchor.MiddleLeft;

        this.fontGuiStyle2 = new GUIStyle(fontGuiStyle2);
        this.fontGuiStyle2.alignment = TextAnchor.MiddleLeft;
        this.fontGuiStyle2.fontSize = 35;
        
        whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");

        userName = string.Empty;
        password = string.Empty;
        email = string.Empty;
        isSignInScreen = true;


    }
    
    public override void draw()
    {

        GUI.color = new Color(0, 0, 0, 0.9f);

    

        GUI.color = new Color(0, 0, 0, 0.85f);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTex);

        int boxWidth = (int)(Screen.width * 0.90f);
        int boxHeigh = 350;
        // The panel is 90% of the screen wide and 350 high, centred vertically: on a 1000x700
        // screen it sits at (50, 175) and is 900x350. The rectangle is kept for the touch test in
        // update.
        boxArea = new Rect((int)(Screen.width * 0.05f), (Screen.height - boxHeigh) / 2, boxWidth, boxHeigh );

   
        GUI.BeginGroup(boxArea);
        GUI.color = new Color(0.15f,0,0, 0.95f);
        // Drawn 900 high, but the group clips it to the 350-high panel.
        GUI.DrawTexture(new Rect(0, 0, boxWidth, 900),whiteTex);

   

        // Forgot-password takes priority, so it shows even while isSignInScreen is still true.
        if (isForgotPassword)
        {
            drawSForgotPasswordArea(boxWidth, boxHeigh);
        }
        else if (isSignInScreen)
        {
            drawSiginInArea(boxWidth, boxHeigh);
        }
        else
        {
            drawSiginUpArea(boxWidth, boxHeigh);
        }

        

        GUI.EndGroup();

        
    }

    private void drawSForgotPasswordArea(int width, int height)
    {
        // Centres a 420-wide column; with the 350-high panel, y is (350 - 240) / 2 = 55.
        int x = (width - 420) / 2;
        int y = (height - 240) / 2; 

        GUI.color = Color.white;

        GUI.Box(new Rect(40, y, width - 40, 80), "Forgot Password", fontGuiStyle2);

        if (forgotPasswordIEObject == null)
        {
            GUI.skin.textField.font = fontGuiStyle2.font;


            GUI.Box(new Rect(x, y + 80, 150, 30), "Your Email", fontGuiStyle1);
            email = GUI.TextField(new Rect(x + 150, y + 80, 250, 30), email);

            if (GUI.Button(new Rect(x + 150, y + 150, 180, 40), "Send My Password"))
            {
                forgotPasswordIEObject = AccountManager.forgotPassword(email);
            }

        }
        else
        {

            // Success here depends only on the transfer finishing without error; the response text
            // is not read.
            if (forgotPasswordIEObject.isDone)
            {

                if (forgotPasswordIEObject.error == null)
                {

                    // No confirmation is drawn; returning "Back" from update is the only result.
                    currentAction = "Back";

                }
                else
                {


                    GUI.color = Color.white;
                    GUI.Box(new Rect(x, y + 80, 450, 30), "Connection error:" + forgotPasswordIEObject.error, fontGuiStyle1);

                    GUI.color = Color.yellow;
                    if (GUI.Button(new Rect(x, y + 110, 450, 30), "try again", fontGuiStyle1))
                    {
                        // Nulling the request returns the pane to the email form on the next
                        // frame, with the typed email kept.
                        forgotPasswordIEObject = null;
                    }
                }

            }
            else
            {

                GUI.Box(new Rect(x, y + 80, 450, 30), "processing your request  " + dotString, fontGuiStyle1);


            }

        }
    }



    private void drawSiginInArea(int width, int height)
    {
        int x = (width - 460) / 2;
        int y = (height - 240) / 2; ;

		GUI.color = Color.white;

		  GUI.Box(new Rect(40, y, width - 40, 80), "Login to know your online rank", fontGuiStyle2);

        if (signinIEObject == null)
        {
            GUI.skin.textField.font = fontGuiStyle2.font;

            GUI.Box(new Rect(x, y+80, 150, 30), "User Name",fontGuiStyle1);
            // Input is capped at 22 characters, the same upper limit that sign-up's -3 reply
            // reports.
            userName = GUI.TextField(new Rect(x + 150, y + 80, 290, 30), userName, 22);

            GUI.Box(new Rect(x, y + 150, 110, 30), "Password",fontGuiStyle1);
            password = GUI.PasswordField(new Rect(x + 150, y + 150, 290, 30), password, '*',22);

            if (GUI.Button(new Rect(x , y + 200, 140, 40), "Sign In"))
            {
                // Stored credentials and the validLoginInfo flag are cleared before the request,
                // so a failed attempt leaves nothing for LoginTab's automatic sign-in, which runs
                // only when the flag is 1.
                PlayerPrefs.SetString("userName",string.Empty);
                PlayerPrefs.SetString("password", string.Empty);
                PlayerPrefs.SetInt("validLoginInfo", 0);
                signinIEObject =  AccountManager.signIn(userName,password);
               
            }

            if (GUI.Button(new Rect(x + 150, y + 200, 140, 40), "Create Account"))
            {
               isSignInScreen = false;
            }

            if (GUI.Button(new Rect(x + 300, y + 200, 140, 40), "Forgot Password !"))
            {
                isForgotPassword = true;
            }


        }
        else
        {

            if (signinIEObject.isDone)
            {

                if (signinIEObject.error == null)
                {

                    try
                    {
                        // The reply is parsed as an integer: a positive value means success and
                        // anything else is a rejected login. Text that is not a number throws and
                        // falls into the catch below.
                        if (int.Parse(signinIEObject.text) > 0)
                        {

                            AccountManager.saveData(userName, password);
                            currentAction = "Back";
                        }
                        else
                        {
                            GUI.color = Color.white;
                            GUI.Box(new Rect(x, y + 80, 450, 30), "Invalid user name or password", fontGuiStyle1);

                            GUI.color = Color.yellow;
                            if (GUI.Button(new Rect(x, y + 110, 450, 30), "sign in again", fontGuiStyle1))
                            {
                                signinIEObject = null;
                            }

                        }

                    }
                    catch
                    {
                        GUI.color = Color.white;
                        // Reached only when the reply text is not a number.
                        GUI.Box(new Rect(x, y + 80, 450, 30), "Connection error:" + signinIEObject.error, fontGuiStyle1);

                        GUI.color = Color.yellow;
                        if (GUI.Button(new Rect(x , y + 110, 450, 30), "try again", fontGuiStyle1))
                        {
                            signinIEObject = null;
                        }
                    }
                }
                else
                {


                    GUI.color = Color.white;
                    GUI.Box(new Rect(x, y + 80, 450, 30), "Connection error:" + signinIEObject.error, fontGuiStyle1);

                    GUI.color = Color.yellow;
                    if (GUI.Button(new Rect(x, y + 110, 450, 30), "try again", fontGuiStyle1))
                    {
                        signinIEObject = null;
                    }
                }

            }
            else
            {

                // Shown every frame until the request finishes; dotString is rebuilt in update.
                GUI.Box(new Rect(x, y + 80, 450, 30), "Trying to connect with " + userName + " " + dotString, fontGuiStyle1);


            }
                
        }
        
    }


    public void drawSiginUpArea(int width, int height)
    {
        int x = (width - 420) / 2;
        // A taller layout than the other panes: 300 instead of 240, which gives y = 25 on the
        // 350-high panel.
        int y = (height - 300) / 2; ;

        GUI.color = Color.white;
        GUI.Box(new Rect(40, y, width - 40, 70), "Sign Up", fontGuiStyle2);

        GUI.skin.textField.font = fontGuiStyle2.font;

        if (signUpIEObject == null)
        {
        

            GUI.Box(new Rect(x, y + 80, 150, 30), "User Name", fontGuiStyle1);
            // Unlike the sign-in fields, these have no length cap; the server's negative replies
            // report the limits instead.
            userName = GUI.TextField(new Rect(x + 150, y + 80, 250, 30), userName);


            GUI.Box(new Rect(x, y + 130, 110, 30), "Password", fontGuiStyle1);
            password = GUI.PasswordField(new Rect(x + 150, y + 130, 250, 30), password,'*');

            GUI.Box(new Rect(x, y + 180, 150, 30), "email", fontGuiStyle1);
            email = GUI.TextField(new Rect(x + 150, y + 180, 250, 30), email);
            
          
            if (GUI.Button(new Rect(x + 120, y + 260, 180, 40), "Sign Up"))
            {
                signUpIEObject = AccountManager.signUp(userName, password, email);
            }


        }
        else
        {

            if (signUpIEObject.isDone)
            {

                if (signUpIEObject.error == null)
                {
                    Debug.Log("result : " + signUpIEObject.text);
                    try
                    {
                        // Positive means the account was created. Values -1 to -5 each select a
                        // message below, and any other non-positive value shows only the retry
                        // button.
                        int result = int.Parse(signUpIEObject.text);
                        Debug.Log("result : " + result);
                        if (result > 0)
                        {
                            AccountManager.saveData(userName, password);
                            currentAction = "Back";
                        }
                        else
                        {

                            GUI.color = Color.white;
                            if(result == -1)
                            {
                                GUI.Box(new Rect(x, y + 80, 450, 30), "the user name that you chose already exist", fontGuiStyle1);
                            }else if(result == -2)
                            {
                                GUI.Box(new Rect(x, y + 80, 450, 30), "the email that you enter already exist", fontGuiStyle1);
                            }
                            else if (result == -3)
                            {
                                GUI.Box(new Rect(x, y + 80, 450, 30), "user name should be 3-22 characters", fontGuiStyle1);
                            }
                            else if (result == -4)
                            {
                                GUI.Box(new Rect(x, y + 80, 450, 30), "password should be 4-22 characters", fontGuiStyle1);
                            }
                            else if (result == -5)
                            {
                                GUI.Box(new Rect(x, y + 80, 450, 30), "not a valid email address", fontGuiStyle1);
                            }

                            GUI.color = Color.yellow;
                            if (GUI.Button(new Rect(x, y + 110, 450, 30), "sign up again", fontGuiStyle1))
                            {
                                // Nulling the request brings the form back with the typed values
                                // kept.
                                signUpIEObject = null;
                            }

                        }

                    }
                    catch
                    {
                        GUI.color = Color.white;
                        GUI.Box(new Rect(x, y + 80, 450, 30), "Connection error:" + signUpIEObject.error, fontGuiStyle1);

                        GUI.color = Color.yellow;
                        if (GUI.Button(new Rect(x, y + 110, 450, 30), "try again", fontGuiStyle1))
                        {
                            signUpIEObject = null;
                        }
                    }
                }
                else
                {


                    GUI.color = Color.white;
                    GUI.Box(new Rect(x, y + 80, 450, 30), "Connection error:" + signUpIEObject.error, fontGuiStyle1);

                    GUI.color = Color.yellow;
                    if (GUI.Button(new Rect(x, y + 110, 450, 30), "try again", fontGuiStyle1))
                    {
                        signUpIEObject = null;
                    }
                }
            }
            else
            {

                GUI.Box(new Rect(x, y + 80, 450, 30), "Trying to sigin up  " + dotString, fontGuiStyle1);


            }
         }
    }
    
    public override void destroy()
    {
        Debug.Log("Saving player data");
        // Flushes PlayerPrefs changes to disk before asking Settings to reload its data.
        PlayerPrefs.Save();
        Settings.relaodAllData();
    }

    public override string update()
    {

        bool isInSidBox = false;

        dotString = string.Empty;
        dotTime += Time.deltaTime;
        // Builds one dot per started second: dotTime 2.3 gives i = 0, 1, 2, so three dots. Once
        // dotTime passes 4 it resets to 1, so the string cycles from two to five dots.
        for (int i = 0; i < dotTime; i++)
        {
            dotString += ".";
        }
        if (dotTime > 4)
        {
            dotTime = 1f;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {

            int testX, testY;
            Vector2 touchPos = Input.touches[i].position;

            testX = (int)touchPos.x;
            // Flipped from bottom-left touch coordinates to GUI's top-left origin so the point can
            // be compared with boxArea.
            testY = (Screen.height) - (int)Input.touches[i].position.y;

            if (testX > boxArea.x && testX < boxArea.x + boxArea.width &&
                testY > boxArea.y && testY < boxArea.y + boxArea.height)
            {
                isInSidBox = true;

                // Scroll moves opposite to the finger: dragging 20 pixels down lowers
                // scrollPosition.y by 20.
                if (oldFingurPosition.sqrMagnitude != 0)
                {
                    scrollPosition -= new Vector2(testX, testY) - oldFingurPosition;

                }
                oldFingurPosition = new Vector2(testX, testY);
            }

        }

        // With no touch inside the panel the drag ends, so the next touch starts a new drag
        // without a jump.
        if (!isInSidBox)
        {
            oldFingurPosition = Vector2.zero;
        }

        return currentAction;
    }


}
