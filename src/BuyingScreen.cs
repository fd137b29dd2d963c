/*
 * Draws only an empty black-tinted box over the central part of the screen. The weapon names set
 * in the constructor are never drawn, and update always returns an empty currentAction because
 * nothing assigns it.
 */
using UnityEngine;

public class BuyingScreen : Menu
{

    public Texture2D buttonTex;
    private GUIStyle fontGuiStyle;
    private GUIStyle fontGuiStyle2;
    public Texture2D redButtonTex;
    private Texture2D redBoxTex;
    private Texture2D yellowBoxTex;

    private string currentAction = string.Empty;


    public string[] weaponsNames;

    public string[] tankersName;
    public BuyingScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
    {

        this.buttonTex = buttonTex;
        this.redButtonTex = redButtonTex;
        this.fontGuiStyle = fontGuiStyle;
        this.fontGuiStyle2 = fontGuiStyle2;
        redBoxTex = (Texture2D)Resources.Load("GUIMethodSelection/redBox");
        yellowBoxTex = (Texture2D)Resources.Load("GUIMethodSelection/yellowBox");



        weaponsNames = new string[] { "MP40", "GFlam 645", "Water Flame" };

    }

    private void drawWeaponsArea()
    {

    }

    public override void draw()
    {




        GUI.color = new Color(0, 0, 0, 1);

        // The group starts at 10% of the width and 20 pixels above 10% of the height. On a
        // 1000x600 screen it spans x 100..900 and y 40..520.
        GUI.BeginGroup(new Rect((int)(Screen.width * 0.1f), (int)(Screen.height * 0.1f) - 20, (int)(Screen.width * 0.8f), (int)(Screen.height * 0.8f)));

        GUI.Box(new Rect(0, 0, (int)(Screen.width * 0.8f), (int)(Screen.height * 0.8f)), string.Empty);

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
