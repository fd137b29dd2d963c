/// <summary>
/// Draws the in-game heads-up display on every OnGUI call: top and bottom bands, the score against
/// the top score, the wave number, and health bars for the player and a main enemy. The two ratios
/// and the enemy icon are static, so they are shared and set through the class. Each bar appears
/// only while its ratio is above zero, and the enemy bar also needs an icon.
/// </summary>
public class MainGUI :UnityEngine.MonoBehaviour {


    public UnityEngine.Texture2D tankerIconTexture;
    public UnityEngine.Texture2D healthBarTexture;
    public UnityEngine.Texture2D healthBarBgTexture;
    public UnityEngine.Texture2D enemyTexHolder;
    public UnityEngine.Texture2D blueDownBGTex;
    public UnityEngine.Texture2D blueUpBGTex;
    public UnityEngine.Texture2D whiteTex;
    public UnityEngine.Texture2D scoreBoardTex;
    public UnityEngine.Texture2D dotTex;

    /// <summary>
    /// The player bar is 150 * healtRatio pixels wide, so 0.4 gives 60. Zero or less hides the
    /// player's bar and icon.
    /// </summary>
    public static float healtRatio = 0f;

    public static float mainEnemyRatio = 0f;

    public static UnityEngine.Texture2D enemyIcon = null;
    public UnityEngine.GUIStyle font1;

    void OnGUI()
    {
        // The top band is 15% of the screen height and the bottom band is 5%, flush with the
        // bottom edge.
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width*1, (int)(UnityEngine.Screen.height * 0.15f)),blueUpBGTex);
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0,(UnityEngine.Screen.height-(int)(UnityEngine.Screen.height*0.05f)), UnityEngine.Screen.width, (int)(UnityEngine.Screen.height * 0.05f)), blueDownBGTex);

        UnityEngine.GUI.color = new UnityEngine.Color(0f, 0f, 0f, 0.7f);
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 13, UnityEngine.Screen.width*1, 30), whiteTex);
         UnityEngine.GUI.color = UnityEngine.Color.white;
        UnityEngine.
            GUI.Box(new UnityEngine.Rect(240, 13, 70, 30), "Score :", font1);
        UnityEngine.GUI.color = new UnityEngine.Color(1f, 0.6f, 0.6f, 1f);
        UnityEngine.GUI.Box(new UnityEngine.Rect(300, 13, 150, 30), "" + GameVariables.playerScore + "/"+Settings.topScore, font1);
         UnityEngine.GUI.color = UnityEngine.Color.white;
        UnityEngine.GUI.Box(new UnityEngine.Rect(440, 13, 70, 30), "Wave :", font1);
        UnityEngine.GUI.color = new UnityEngine.Color(1f, 0.6f, 0.6f, 1f);
        // waveCounter is shown plus one, so a counter of 0 displays wave 1.
        UnityEngine.GUI.Box(new UnityEngine.Rect(500, 13, 150, 30), "" + (EnemyEmitter.waveCounter+1), font1);


        if (healtRatio > 0f)
        {
            UnityEngine.GUI.color = UnityEngine.Color.white;
            // The dot texture is drawn first and partly off-screen, so the bar and icon sit over
            // it.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(-30, -55, 150, 150), dotTex);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(42 + 20, 13, 150, 30), healthBarBgTexture);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(42 + 20, 13, (int)(150 * healtRatio), 30), healthBarTexture);
            UnityEngine.GUI.color = UnityEngine.Color.white;
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(20, 3, 50, 50), tankerIconTexture);
        }

        if (MainGUI.mainEnemyRatio > 0f && MainGUI.enemyIcon != null)
        {
            UnityEngine.GUI.color = UnityEngine.Color.white;
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(UnityEngine.Screen.width - 190, 13, 150, 30), healthBarBgTexture);

            // The thresholds are strict: exactly 0.7 is yellow and exactly 0.4 is red.
            if (MainGUI.mainEnemyRatio > 0.7)
            {
                UnityEngine.GUI.color = UnityEngine.Color.green;
            }
            else if (MainGUI.mainEnemyRatio > 0.4)
            {
                UnityEngine.GUI.color = UnityEngine.Color.yellow;
            }
            else UnityEngine.GUI.color = UnityEngine.Color.red;
            // The fill is right-aligned inside the 150-pixel background. At ratio 0.3 it starts
            // 105 pixels in and is 45 wide.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(UnityEngine.Screen.width - 190 + (int)(150 * (1f - MainGUI.mainEnemyRatio)), 13, (int)(150 * MainGUI.mainEnemyRatio), 30), healthBarTexture);
            UnityEngine.GUI.color = UnityEngine.Color.white;
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(UnityEngine.Screen.width - 51, 3, 50, 50), this.enemyTexHolder);
            // The icon is drawn over the holder frame in the same rectangle.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(UnityEngine.Screen.width - 51, 3, 50, 50), MainGUI.enemyIcon);
        }

    }







	// Use this for initialization
	void Start () {
		
	}


	// Update is called once per frame
	void Update () {
		
	}

}
