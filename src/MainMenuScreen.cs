/*
 * Draws the main menu with Unity's immediate-mode GUI and reports which entry was chosen. Each
 * draw call lays out four large stacked buttons, tinting one red while a touch is over it, plus a
 * row of small buttons along the bottom edge. A click stores an action string in currentAction.
 * update only hands that string back, so the caller draws during GUI passes and polls update to
 * switch screens. currentAction is never cleared in this class, so the last choice keeps being
 * returned.
 */
using UnityEngine;

public class MainMenuScreen : Menu
{
	public Texture2D buttonTex, redButtonTex;
    private GUIStyle fontGuiStyle;
	private GUIStyle fontGuiStyle2;
	/// <summary>
	/// Empty means no choice yet. The matching button sets it to "SOLO", "MULT", "Tutorial",
	/// "OPTIONS", "AboutUs", "Credits", "Login" or "ScoreBoard".
	/// </summary>
	private string currentAction = string.Empty;
	public MainMenuScreen(Texture2D buttonTex,Texture2D redButtonTex,GUIStyle fontGuiStyle,GUIStyle font2)
	{
		this.buttonTex = buttonTex;
		this.redButtonTex = redButtonTex;
		this.fontGuiStyle = fontGuiStyle;
		this.fontGuiStyle2 = new GUIStyle(font2);
	}

	public override void draw()
	{
		int buttonsGap = 0;
		int spaceGap = 15;
		int borderGap =4;
		int boxPadding =4;
		
		// set button size
		int boxWidth = (int) (Screen.width*0.4f);
		// Sizes scale with the screen. At 1280x720, boxWidth is 512, boxHeight 76 and boxStartY
		// 252, so the first button spans y 257 to 333 and the next starts from boxStartY 343.
		int boxHeight = (int) (boxWidth*0.15f);
		int boxStartY = (int) (Screen.height*0.35f);
		bool hasHit;
		int boxStartX = borderGap+1;	
		// single player
		GUI.color = Color.white;
		hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			// Touch positions count from the bottom of the screen while GUI rectangles count from
			// the top, so y is flipped before the hit test.
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			// The button is drawn boxPadding+1 pixels below boxStartY, and the test uses that same
			// rectangle.
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY+ boxPadding+1 && y < boxHeight +boxStartY+ boxPadding+1)
			{
				hasHit = true;
				break;
			}
		}
		// The texture is drawn before GUI.Button so the button's label renders on top of it. The
		// red texture only reflects a touch currently over the button, while the action fires on
		// the button's click.
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Single player",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			  currentAction = "SOLO";
		}
		// Moving boxStartY down by one button height plus spaceGap stacks the next button below;
		// the same block repeats for each of the four buttons.
		boxStartY+=boxHeight+spaceGap;
		
		
		//multiplayer game
		GUI.color = Color.white;
		hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY+ boxPadding+1 && y < boxHeight +boxStartY+ boxPadding+1)
			{
				hasHit = true;
				break;
			}
		}
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Multiplayer",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			 currentAction = "MULT";
		}
        boxStartY += boxHeight + spaceGap;
       
		
		// tutorial
		GUI.color = Color.white;
		hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY+ boxPadding+1 && y < boxHeight +boxStartY+ boxPadding+1)
			{
				hasHit = true;
				break;
			}
		}
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Tutorial",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			currentAction = "Tutorial";
		}
		boxStartY += boxHeight + spaceGap;
		
		// setting 
		GUI.color = Color.white;
		   hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY+ boxPadding+1 && y < boxHeight +boxStartY+ boxPadding+1)
			{
				hasHit = true;
				break;
			}
		}
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Options",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			 currentAction = "OPTIONS";
		}
		
		// A fresh style copied from the skin's button style is built on every draw, so the colour
		// change below does not carry over to the next frame.
		GUIStyle style1 = new GUIStyle(GUI.skin.button);
		style1.fontSize = 20;
		style1.alignment = TextAnchor.MiddleCenter;
		
		GUI.color = Color.white;
		// The bottom row is anchored to the lower-right corner. Each 140-wide button sits 145
		// pixels left of the previous one, from Screen.width-145 down to Screen.width-725, and the
		// 40-high rects start 35 above the bottom edge.
		if(GUI.Button(new Rect( Screen.width -145,Screen.height -35,140,40),"TOS",style1))
		{
			 currentAction = "AboutUs";
		}
		
		if(GUI.Button(new Rect( Screen.width -290,Screen.height -35,140,40),"Credits",style1))
		{
			 currentAction = "Credits";
		}
		// Set after TOS and Credits are drawn, so only Connect, Scoreboard and More Apps get the
		// yellow text.
		style1.normal.textColor = new Color(0.8f,0.8f,0.0f,1.0f);
       if(GUI.Button(new Rect( Screen.width -435, Screen.height -35, 140, 40), "Connect", style1))
       {
            currentAction = "Login";
       }

        if (GUI.Button(new Rect(Screen.width - 580, Screen.height - 35, 140, 40), "Scoreboard", style1))
        {
            currentAction = "ScoreBoard";
        }

        if (GUI.Button(new Rect(Screen.width - 725, Screen.height - 35, 140, 40), "More Apps", style1))
        {
            // Unlike the other buttons, this one leaves currentAction unchanged and opens the link
            // at once.
            Application.OpenURL(Settings.moreAppsURL);
        }		
	}

	public override void destroy ()
	{
		
	}
	

	/// <summary>
	/// Returns the stored choice without clearing it; it stays empty until a button has been
	/// clicked.
	/// </summary>
	public override string update()
	{
		return currentAction;
	}
}
