/*
 * Shows an online scoreboard. The constructor starts a request through
 * AccountManager.getScoresBoard, and each draw checks that request, showing a loading text with
 * animated dots, a connection error, or a four-column table once a reply arrives. The reply is
 * comma-separated: after a leading marker token it holds name, user and score triples, which draw
 * packs into a rows-by-3 array and hands to createTabelHeader. update builds the dot string and
 * tracks finger drags over the board into scrollPosition. destroy saves PlayerPrefs and reloads
 * Settings.
 */
using UnityEngine;

public class ScoreBoardScreen : Menu
{
	public Texture2D buttonTex;
	private GUIStyle fontGuiStyle1;
	private GUIStyle fontGuiStyle2;
	private string currentAction = string.Empty;
	private Texture2D whiteTex;
	private Vector2 scrollPosition;
	private Rect boxArea;
	private WWW wwwRequest;
	/// <summary>
	/// Rows of name, user and score, rebuilt from the reply text on every draw once the request is
	/// done.
	/// </summary>
	private string[,] data;
	/// <summary>
	/// Zero means no finger was on the board last frame, so the next touch only records a position.
	/// </summary>
	public Vector2 oldFingurPosition = new Vector2();
	/// <summary>
	/// Seconds accumulated by update; its integer part sets how many dots follow the loading text.
	/// </summary>
	private float dotTime ;
	private string dotString;
	public ScoreBoardScreen(Texture2D buttonTex,GUIStyle fontGuiStyle1,GUIStyle fontGuiStyle2)
	{
		this.buttonTex = buttonTex;
		this.fontGuiStyle1 = new GUIStyle(fontGuiStyle1);
		this.fontGuiStyle1.fontSize = 20;
		this.fontGuiStyle1.alignment = TextAnchor.MiddleCenter;
		this.fontGuiStyle1.wordWrap = true;
		
		this.fontGuiStyle2 = new GUIStyle(fontGuiStyle2);
		this.fontGuiStyle2.alignment = TextAnchor.MiddleCenter;
		this.fontGuiStyle2.font = this.fontGuiStyle2.font;
		whiteTex =(Texture2D) Resources.Load("GUIResources/whiteTexture");
		wwwRequest = AccountManager.getScoresBoard();
	}

	/// <summary>
	/// Splits data into two halves drawn side by side, with n = data.GetLength(0), which draw keeps
	/// even. Rows 0 to n/2-1 fill columns 0 and 1, and rows n/2 onward fill columns 2 and 3. Each
	/// half draws a 28-pixel square cell for name, the rest of the column for user, and the score
	/// in the next column. Rows whose user equals the saved "userName" preference are tinted
	/// yellow, others grey.
	/// </summary>
	public void createTabelHeader(string[] headers,Rect rect,string[,] data)
	{
	   // With four headers each column gets a quarter of rect.width, e.g. 288 pixels when the
	   // board is 1152 wide.
	   int boxWidth =(int)( rect.width / headers.Length);
	   int boxHight = 30;
	   int posX = (int)rect.x;
	   int posY = (int) rect.y;
	   int spaceGab = 1;
		
	   for(int index =0; index < headers.Length; index++)
	   {
		 GUI.color = Color.white;
		Rect hed = new Rect(posX+index*boxWidth+spaceGab,posY,boxWidth-spaceGab*2,boxHight);
		GUI.DrawTexture(hed,whiteTex);
		GUI.color = new Color(1,0.5f,0);
		GUI.Box(hed,headers[index],fontGuiStyle2);
	   }
	  
	   // Data rows start just below the 30-pixel header row.
	   posY+= boxHight;
	   for(int i =0;i<(data.GetLength(0)/2);i++)
	   {
		  string name = data[i,0];
		  string user  = data[i,1];
		  string score = data[i,2];
		   
		  int colNumber = 0;	   
		  Rect rowBox = new Rect(posX+colNumber*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxHight-spaceGab*2,boxHight-spaceGab*2);
		  if(user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		   GUI.Box(rowBox,name,fontGuiStyle2);
		   
		   //col2;
		   rowBox = new Rect(posX+boxHight + colNumber*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxWidth-spaceGab*2-boxHight,boxHight-spaceGab*2);
		  if(user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		 // Only the first 15 characters of long user names are shown.
		 if(user.Length>15)
			GUI.Box(rowBox,user.Substring(0,15),fontGuiStyle2);
		 else 
		   GUI.Box(rowBox,user,fontGuiStyle2);
		   
		   
		   rowBox = new Rect(posX+1*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxWidth-spaceGab*2,boxHight-spaceGab*2);
		   if(user!= null && user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		   GUI.Box(rowBox,score,fontGuiStyle2);
		   
		  
	   }
    
	   // The padding row that draw adds for an odd number of triples is always the last row, so it
	   // lands in this right half with a null user; the null check further down guards Substring.
	   for(int i =0;i<(data.GetLength(0)/2);i++)
	   { 
		  string name = data[(data.GetLength(0)/2)+i,0];
		  string user  = data[(data.GetLength(0)/2)+i,1 ];
		  string score = data[(data.GetLength(0)/2)+i,2];
		   
		  int colNumber = 2;
		   
		  Rect rowBox = new Rect(posX+colNumber*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxHight-spaceGab*2,boxHight-spaceGab*2);
		  if(user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		   GUI.Box(rowBox,name,fontGuiStyle2);
		   
		   //col2;
		   rowBox = new Rect(posX+boxHight + colNumber*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxWidth-spaceGab*2-boxHight,boxHight-spaceGab*2);
		  if(user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		  if(user!= null && user.Length>15)
			GUI.Box(rowBox,user.Substring(0,15),fontGuiStyle2);
		  else
		   GUI.Box(rowBox,user,fontGuiStyle2);
		   
		   colNumber = 3;
		   rowBox = new Rect(posX+colNumber*boxWidth+spaceGab,posY+i*boxHight+spaceGab,boxWidth-spaceGab*2,boxHight-spaceGab*2);
		  if(user == PlayerPrefs.GetString("userName"))
				GUI.color = new Color(0.9f,0.9f,0,1);
		  else 
				GUI.color = new Color(0.7f,0.7f,0.7f,1);
		  GUI.DrawTexture(rowBox,whiteTex);		   
		   GUI.color = new Color(0,0,0,1);
		   GUI.Box(rowBox,score,fontGuiStyle2);
	   }
	   
   }
	public override void draw()
	{
		int borderGap =40;
		
		GUI.color = new Color(0,0,0,0.85f);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),whiteTex);
		// set button size
		int boxWidth = (int) (Screen.width*0.9f);
		int boxHeight = 330;
		int boxPadding =(boxHeight - 280)/2;
		
		// The board is centred, with a 5% margin on each side and (Screen.height-330)/2 from the
		// top. boxArea is also what update tests touches against, so update uses the rect from the
		// last draw.
		boxArea = new Rect((int) (Screen.width*0.05f),(Screen.height-boxHeight)/2,boxWidth,boxHeight);
		// Inside the group, rectangles are relative to boxArea, so the table is drawn from (0,0).
		GUI.BeginGroup(boxArea);
		GUI.color = new Color(0.15f,0,0,0.95f);
		GUI.DrawTexture(new Rect(0,0,boxWidth,boxHeight),whiteTex);
		
		if(wwwRequest!= null)
		{
			if(wwwRequest.isDone)
			{
			  if(wwwRequest.error == null)
			  {
				  Debug.Log(wwwRequest.text);
				  
				   string[] mess = wwwRequest.text.Split(new char[]{','});
				   // A reply becomes a table only when its first token equals the expected marker;
				   // any other reply shows the connection error text with the request's error.
				   if(mess != null && mess.Length> 0 && mess[0].Equals("Fdorws"))
				   {
					// count is the number of complete triples, rounded up to even so the halves
					// match. 16 tokens give 5 triples and count becomes 6; the loop fills rows 0
					// to 4, row 5 stays null, and each half shows 3 rows.
					int count = (mess.Length -1)/3; 
					if(count %2 != 0)	
						count++;
				    data = new string[count,3];
					// i+2 < mess.Length skips a trailing incomplete triple, and (i-1)/3 maps
					// tokens 1, 4, 7 to rows 0, 1, 2.
					for(int i =1;i + 2 < mess.Length;i+=3)
					{
					data[(i-1)/3,0] = mess[i];
					data[(i-1)/3,1]  = mess[i+1];
					data[(i-1)/3,2] = mess[i+2];	
					}
					createTabelHeader(new string[]{"Player","Score","Player","Score"},new Rect(0,0,boxWidth,boxHeight),data);
				  }
			   else
				{
				  GUI.color = Color.white;
			      GUI.Box(new Rect(0,0,boxWidth,boxHeight),"Connection error :"+ wwwRequest.error,fontGuiStyle1);
				}	
			  }
			  else
			  {
				GUI.color = Color.white;
			    GUI.Box(new Rect(0,0,boxWidth,boxHeight),"Connection error :"+ wwwRequest.error,fontGuiStyle1);  
			  }	
			}
			else
			{
			  GUI.color = Color.white;
			  // dotString is built in update, so the dots only animate while update is being
			  // called.
			  GUI.Box(new Rect(0,0,boxWidth,boxHeight),"Loading Scoreboards "+dotString,fontGuiStyle1);    
				
			}
		}
		
		GUI.EndGroup();
		
	}

	/// <summary>
	/// Save writes pending PlayerPrefs changes to disk before Settings.relaodAllData is called.
	/// </summary>
	public override void destroy ()
	{
		Debug.Log("Saving player data");
        PlayerPrefs.Save();
		Settings.relaodAllData();
	}
	
	
	public override string update()
	{
		// handel on drag
		bool isHit = false;
		dotString = string.Empty;
		dotTime +=Time.deltaTime;
		// One dot per started second: dotTime 0.5 gives one dot, 2.3 gives three.
		for(int i=0;i<dotTime;i++)
		{
		  dotString+=".";	
		}
		
		// After passing 4 seconds the counter drops back to 1, so the text cycles from five dots
		// back to two.
		if(dotTime>4f)
	     {
			dotTime = 1f;
	     }
		for (int i =0;i<Input.touchCount;i++)
		{
			Vector2 touchPostion = Input.touches[i].position;
			int x = (int) touchPostion.x;
			int y = Screen.height - (int) Input.touches[i].position.y ;
			
			// Only touches inside the board area count; if none is inside, isHit stays false and
			// the drag origin is reset.
			if(x>boxArea.x && x<boxArea.x + boxArea.width && y >boxArea.y && y <boxArea.height + boxArea.y)
			{
				isHit = true;
				if(oldFingurPosition.sqrMagnitude!=0)
				scrollPosition -= new Vector2(x,y)-oldFingurPosition;
				oldFingurPosition = new Vector2(x,y);
			}
		}
		if(!isHit)
			oldFingurPosition = Vector2.zero;
		return currentAction;
	}
}
