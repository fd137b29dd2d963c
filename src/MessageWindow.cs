/*
 * Shows a timed message card that grows in from zero size, tilts slightly and then dismisses
 * itself. setGUITex supplies the textures and font that draw reads, so it comes before the first
 * draw. update runs the countdown and the grow animation each frame, and draw paints the card
 * during OnGUI. Once duration falls below zero, isDone is set and both methods return at once.
 */
using UnityEngine;

public class MessageWindow  {
		private string        content;
		private string [ ]    buttonNames;
		private Texture2D     bgTex;
		private Texture2D     dotTex;
		private Texture2D     iconTex;
		private Texture2D     circelTex;
		private GUIStyle font1;
		private float scale;
        private float speed;
        private float duration;
        public  bool  isDone;
		private float heightRatio;
		public MessageWindow (string content, float duration, float heightRatio) {
				this.heightRatio = heightRatio;
				this.content = content;
				scale = 0f;
                speed = 6f;
                this.duration = duration;	
	    }
	
		public void setButtonsNames (string [ ]    buttonNames) {
				this.buttonNames = buttonNames;
		}
	
		public void setGUITex (Texture2D bgTex, Texture2D dotTex, Texture2D circelTex, Texture2D iconTex, GUIStyle font1) {
            this.circelTex = circelTex;
		    this.bgTex = bgTex;
		    this.dotTex = dotTex;
	        this.iconTex = iconTex;
		    this.font1 = font1;
	    }
	
		public void setDuration (float duration) {
				this.duration = duration;
	    }
	
		public void setScale (float scale) {
			this.scale = scale;	
	    }
    
		public void draw () { 
				if (isDone == true) {
						return;
				}
				
				GUI.color = Color.white;
				//outside yellow square	
				int width = (int)(Screen.width * 0.6 * scale);
				// Only the card follows scale; the decorations below use fixed fractions of
				// Screen.width, so they stay full size while the card grows. Example at 1000x800
				// with heightRatio 0.4 and scale 1: the card is 600x320 at (200,240).
				int height = (int)(Screen.height * heightRatio * scale);
				int x = (Screen.width - width) / 2;
				int y = (Screen.height - height) / 2;
				// GUI.matrix is global, so this -5 degree tilt applies to every drawing below. The
				// +5 rotation at the end undoes it; without that, all later GUI would stay tilted.
				GUIUtility.RotateAroundPivot (-5,  new Vector2 (x + width / 2, y + height / 2));	 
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
				// The text starts half a dot width in, so it clears the corner decorations.
				GUI.Box (new Rect (widthDot / 2, 12f, width - widthDot - 12, height - 20), content, font1);
				GUI.EndGroup ();
				GUIUtility.RotateAroundPivot (5, new Vector2 (x + width / 2, y + height / 2));	
	    }
	
		public void  update ( ) {
				if (isDone == true) {
						return;
				} 
				duration = duration - Time.deltaTime;
				if (duration < 0) {
					 this.isDone = true;
				}
				// At speed 6 the card reaches full size in about a sixth of a second. When
				// deltaTime is zero, as with a zero time scale, scale steps by 0.3 per call
				// instead. An overshoot such as 1.05 is drawn for one frame before it is clamped
				// to 1.
				if (scale < 1) {
						if (Time.deltaTime > 0f) {
								scale = scale + Time.deltaTime * speed;
						} else {
								scale = scale + 0.3f;
						}
				} else {
						scale = 1f;
				}	
	    }
}
