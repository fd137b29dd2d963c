/*
 * Shows a growing dialog card with a message and a centred row of buttons, and reports which
 * button was clicked. setButtonsNames and setGUITex must be called before the first draw, because
 * draw reads buttonNames.Length and the textures. update drives the grow animation. draw runs in
 * OnGUI and returns the clicked index, or -1.
 */
using UnityEngine;

public class PopUpWindow {
		public string name;
		private string content;
		private string [ ]    buttonNames;
		private Texture2D     bgTex;
		private Texture2D     dotTex;
		private Texture2D     iconTex;
		private Texture2D     buttonTex;
		private Texture2D     buttonRedTex;
		private Texture2D     circelTex;
		private GUIStyle font1;
		private GUIStyle font2;
		public bool  allowCancel;
		private float scale;
		private float speed;
		public PopUpWindow (string name, string content, bool allowCancel) {
				this.name = name;
		this.content = content;
				this.allowCancel = allowCancel;
				scale = 0f;
				speed = 6f;
				Debug.Log ("Pop Up Window Constructor");
		}
	
		public void setButtonsNames (string [ ]    buttonNames) {
				this.buttonNames = buttonNames;
	}
	
		public void setGUITex (Texture2D bgTex, Texture2D dotTex, Texture2D circelTex, Texture2D iconTex, Texture2D buttonTex, Texture2D buttonRedTex, GUIStyle font1, GUIStyle font2) {
				 this.circelTex = circelTex;
				 this.bgTex = bgTex;
			 this.dotTex = dotTex;
		 this.iconTex = iconTex;
				 this.buttonRedTex = buttonRedTex;
				 this.buttonTex = buttonTex;
				 this.font1 = font1;
				 this.font2 = font2;
	}
    
	public int draw () {
			// A value of -1 means no button registered a click in this GUI pass.
			int result = -1;
			GUI.color = Color.white;
			//outside yellow square
			
			int width = (int)(Screen.width * 0.7 * scale);
			int height = (int)(Screen.height * 0.6 * scale);
			int x = (Screen.width - width) / 2;
			int y = (Screen.height - height) / 2;
			GUI.DrawTexture (new Rect (x, y, width, height), bgTex);
			
			//orange backgournd
			int widthDot = (int)(Screen.width * 0.30);
			int heightDot = (int)(Screen.width * 0.30);
			int xDot = x - (int)(widthDot * 0.4);
			int yDot = y - (int)(heightDot * 0.4);
			GUI.DrawTexture (new Rect (xDot, yDot, widthDot, heightDot), dotTex);
			
			//white circle 
			int widthCircel = (int)(Screen.width * 0.11);
			int heightCircel = (int)(Screen.width * 0.11);
			int xCircel = x - (int)(widthCircel * 0.4);
			int yCircel = y - (int)(heightCircel * 0.05);
			GUI.DrawTexture (new Rect (xCircel, yCircel, widthCircel, heightCircel), circelTex);
			
			//wrench and screw
			int widthIcon = (int)(Screen.width * 0.09);
			int heightIcon = (int)(Screen.width * 0.09);
			int xIcon = x - (int)(widthIcon * 0.4);
			int yIcon = y - (int)(heightIcon * 0.05);
			GUI.DrawTexture (new Rect (xIcon, yIcon, widthIcon, heightIcon), iconTex);
		   
			GUI.BeginGroup (new Rect (x, y, width, height));
		 
			// buttonNames must not be null here; an empty array draws no buttons.
			int buttonsCount = buttonNames.Length;	
			int buttonWidth = (int)(width * 0.3);
			int buttonHeight = (int)(buttonWidth * 0.2);
			int buttonY = height - buttonHeight - 15;
			
			int padding = 5;
			// Centres the row. With width 700 and two names, each button is 210x42 and start is
			// (700-420-5)/2 = 137, so the buttons sit at x 137 and 352.
			int start = (width - buttonWidth * buttonsCount - padding * (buttonsCount - 1)) / 2;
			GUI.Box (new Rect (widthDot / 2, 12f, width - widthDot - 12, height - buttonHeight - 20), content, font2);
			for (int i= 0; i < buttonsCount; i ++) {
				GUI.color = Color.white;
				bool isHigh = false;
				int buttonX = start + i * (buttonWidth + padding);
				for (int j= 0; j < Input.touchCount; j++) {
						int x2;
						int y2;
						Vector2 pos = Input.touches [j].position;
						x2 = ((int)pos.x) - x;
						// Touch coordinates are flipped to top-down and made relative to the card,
						// so they match the button rectangles inside the group.
						y2 = Screen.height - (int)Input.touches [j].position.y - y;
						if (x2 > buttonX && x2 < buttonX + buttonWidth && y2 > buttonY && y2 < buttonHeight + buttonY) {
								isHigh = true;
								break;
						}
				}
			    
				// A touch over the button swaps in the red texture. The GUI.Button laid over the
				// same rect then detects the click and yields its index.
				if (isHigh == true) {
					GUI.DrawTexture (new Rect (buttonX, buttonY + 5, buttonWidth, buttonHeight), buttonRedTex);
				} else {
					GUI.DrawTexture (new Rect (buttonX, buttonY + 5, buttonWidth, buttonHeight), buttonTex);	
				}
				
				if (GUI.Button (new Rect (buttonX, buttonY + 5, buttonWidth, buttonHeight), buttonNames [i], font1)) {
					result = i;
				}
			}
	
			GUI.EndGroup ();
		
			return result;
	}
    
	public void  update ( ) {
		
		// Grows the card at 6 per second, or by 0.3 per call when deltaTime is zero, and clamps
		// scale to 1 once it is reached. Unlike MessageWindow there is no timeout, so the card
		// shows for as long as its owner keeps drawing it.
		if (this.scale < 1) {
				if (Time.deltaTime > 0f) {
						this.scale = this.scale + Time.deltaTime * this.speed;
				} else {
						this.scale = this.scale + 0.3f;
				}
		} else {
				this.scale = 1f;
		}
	}
}
