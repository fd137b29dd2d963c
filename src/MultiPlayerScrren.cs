/*
 * Draws the multiplayer menu with two stacked buttons, Create Game and Join Game, and reports the
 * clicked one through update. Building the screen resets EnemyEmitter.waveCounter and disconnects
 * the shared multiplayer manager. The sizing and red-on-touch highlighting follow the main menu,
 * and the action string stays in currentAction until read.
 */
using UnityEngine;

public class MultiPlayerScrren : Menu
{
	public Texture2D buttonTex, redButtonTex;
    private GUIStyle fontGuiStyle;
	private string currentAction = string.Empty;
	public MultiPlayerScrren(Texture2D buttonTex,Texture2D redButtonTex,GUIStyle fontGuiStyle)
	{
		this.buttonTex = buttonTex;
		this.redButtonTex = redButtonTex;
		this.fontGuiStyle = fontGuiStyle;
		// These side effects run in the constructor, so merely creating this screen resets the
		// wave counter and drops any existing connection.
		EnemyEmitter.waveCounter =0;
	    MultiplayersManager.getMultiplayerManager().disconnect();
	}

	public override void draw()
	{
		int buttonsGap = 0;
		int spaceGap = 15;
		int borderGap =4;
		int boxPadding =4;
		
		// set button size
		int boxWidth = (int) (Screen.width*0.4f);
		int boxHeight = (int) (boxWidth*0.15f);
		int boxStartY = (int) (Screen.height*0.35f);
		bool hasHit;
		int boxStartX = borderGap+1;	
		
		// create game
		GUI.color = Color.white;
		hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY && y < boxHeight +boxStartY)
			{
				hasHit = true;
				break;
			}
		}
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Create Game",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			 currentAction = "Create Game";
		}
		
		// Each button advances boxStartY by its height plus the 15-pixel spaceGap.
		boxStartY+=boxHeight+spaceGap;
		
		GUI.color = Color.white;
		hasHit = false;
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x =(int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			if(x> boxStartX && x< boxStartX + boxWidth && y > boxStartY && y < boxHeight +boxStartY)
			{
				hasHit = true;
				break;
			}
		}
		if(hasHit)
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),redButtonTex);
		else
			GUI.DrawTexture(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),buttonTex);
		if(GUI.Button(new Rect(boxStartX,boxStartY+ boxPadding+1,boxWidth , boxHeight),"Join Game",fontGuiStyle))
		{
			if(buttonAudioClip!=null)
				SoundManager.PlaySoundSimultaneously(buttonAudioClip);
			// Only the join path clears isObserveGame; Create Game leaves it as it was.
			GameVariables.isObserveGame = false;
			currentAction = "Join Game";
		}		
	   
		
	}

	public override void destroy ()
	{
		
	}
	

	/// <summary>
	/// Returns "Create Game", "Join Game", or empty if neither was clicked, without clearing it.
	/// </summary>
	public override string update()
	{
		return currentAction;
	}
}
