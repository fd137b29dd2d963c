/*
 * Fades a corner logo and centered splash art in, holds them until duration seconds have passed,
 * fades them out, then loads StoryScene. Start also adds one to the launch counter that the rating
 * prompt uses.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{

    public Texture2D orangeLogo;
    public Texture2D splashText;
    

    
    public int duration;
    public float animationSpeed;
    private float opacity;
    private float time;
    
    void Start()
    {
    		PlayerPrefs.SetInt("lunchCounter", PlayerPrefs.GetInt("lunchCounter") + 1);
    		Screen.orientation = ScreenOrientation.Portrait;
    }

    void OnGUI()
    {
      GUI.color = new Color(1.0f, 1.0f, 1.0f, opacity);


      float w = Screen.width * 0.12f;

      GUI.DrawTexture(new Rect(Screen.width - w - 20 , Screen.height - w - 20, w, w), orangeLogo);
        
      // The art is drawn at 1.5 times its size, capped at the screen width minus 80, with height
      // taken from its aspect ratio. A 400 by 100 image on a 480-wide screen would be 600 wide, so
      // it is capped to 400 by 100.
      float imgRatio = splashText.width / (float)splashText.height;
      	float splashW = splashText.width * 1.5f;
      	if (splashW > Screen.width - 80)
      	{
      		splashW = Screen.width - 80;
      	}
        int splashH = (int) (splashW / imgRatio);
        GUI.DrawTexture(new Rect((Screen.width - splashW)*0.5f, (Screen.height - splashH)/2, splashW, splashH), splashText);
    }

    void Update()
    {
        time += Time.deltaTime;
        // Opacity changes by animationSpeed per second, so a speed of 2 fades in or out in about
        // half a second.
        if (time < duration)
        {
            if (opacity < 1.0f)
            {
                opacity += Time.deltaTime * animationSpeed;
            }
            else
            {
                opacity = 1.0f;
            }
        }
        else
        {

            if (opacity > 0.0f)
            {
                opacity -= Time.deltaTime * animationSpeed;
            }
            else
            {
                Application.LoadLevel("StoryScene");
            }
        }
    }
   
}
