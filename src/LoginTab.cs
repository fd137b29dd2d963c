/*
 * Shows a 400x30 status banner that slides down from above the top edge while a stored-credential
 * sign-in runs and reports its result. The constructor starts that sign-in automatically when
 * validLoginInfo is 1. update counts down a hold time, slides the banner toward shown or hidden,
 * and polls the request. When the request completes, update sets the text, colour and next slide
 * direction, then releases the request.
 */
using UnityEngine;

public class LoginTab {


    Texture2D headerBgTex;
    GUIStyle font1;
    Rect rect;
    bool showUp;
    string content;
    Color textColor;
    WWW signinIEObject;

    /// <summary>
    /// Seconds to hold the banner where it is before it starts moving again.
    /// </summary>
    float waitingTimeToHide;
	public LoginTab (GUIStyle font, Texture2D headerBgTex) {

        this.font1 = new GUIStyle(font);
        this.font1.alignment = TextAnchor.MiddleCenter;
        this.font1.fontSize = 18;
        this.font1.fontStyle = FontStyle.Normal;

        this.headerBgTex = headerBgTex;

        int width = 400;
        int height = 30;
        // Starts fully hidden at y = -30, its own height, and centred horizontally.
        rect = new Rect((Screen.width - width) / 2, -height, width, height);


        if (PlayerPrefs.GetInt("validLoginInfo") == 1)
        {
            tryToSignIn();
        }

        waitingTimeToHide = 0;
    }
	

    public void tryToSignIn()
    {

        // Only one request runs at a time; a call while one is pending does nothing.
        if (signinIEObject == null)
        {
            showUp = true;
            textColor = Color.white;
            content = "Trying to connect";
            signinIEObject = AccountManager.signIn(PlayerPrefs.GetString("userName"), PlayerPrefs.GetString("password"));
          

            if (signinIEObject == null)
            {
                showUp = false;
                waitingTimeToHide = 2;
                content = "Faild to login";
            }
        }
    }
	public void draw () {



        GUI.color = new Color(0, 0, 0, 0.9f);

        int width = 400;
        // Recomputed every frame so the banner stays centred if the screen width changes.
        rect.x = (Screen.width - width) / 2;

     
        GUI.DrawTexture(rect, headerBgTex);

        GUI.color = textColor;
        GUI.Box(rect, content, font1);
   
    }

    public void update()
    {

        if (waitingTimeToHide > 0)
        {
            waitingTimeToHide -= Time.deltaTime;
        }
        else
        {
            waitingTimeToHide = 0;
        }

        if (waitingTimeToHide <= 0)
        {
            if (showUp)
            {
                if (rect.y < 0)
                {
                    // At 42 pixels per second the 30-pixel slide takes about 0.7 seconds.
                    rect.y += Time.deltaTime * 42f;
                }
                else
                {
                    rect.y = 0;
                }
   
            }
            else
            {

                if (rect.y > -30)
                {
                    rect.y -= Time.deltaTime * 42f;
                }
                else
                {
                    rect.y = -30;
                }
            }
        }


        if (signinIEObject != null)
        {

            Debug.Log("There");

            if (signinIEObject.isDone)
            {

                // The defaults are the failure case: red text, and after a two-second hold the
                // banner slides away. A positive integer reply switches it to a yellow welcome
                // that stays shown.
                textColor = Color.red;
                showUp = false;
                waitingTimeToHide = 2;
                if (signinIEObject.error == null)
                {

                    try
                    {
                        if (int.Parse(signinIEObject.text) > 0)
                        {
                            textColor = Color.yellow;
                            showUp = true;
                            content = "Welecome " + PlayerPrefs.GetString("userName");
                        }
                        else
                        {
                            content = "Faild to login";
                        }

                    }
                    catch
                    {
                        content = "Faild to login";
                    }
                }
                else
                {
                    content = "Faild to login";
                }

                signinIEObject.Dispose();
                // Clearing the field stops the polling and lets tryToSignIn start another request.
                signinIEObject = null;
            }

        }
    }
}
