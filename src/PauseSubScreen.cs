/*
 * Draws a pause panel split into a Continue half and a Main Menu half, and reports the choice
 * through update. A press stores "Continue" or "MainMenu" in currentAction, and update returns it
 * on each call. The value starts empty and nothing here clears it.
 */
using UnityEngine;

public class PauseSubScreen : Menu { 
		private GUIStyle              fontGuiStyle1;
		private GUIStyle              fontGuiStyle2;
		private string                currentAction = string.Empty;
		private Texture2D             whiteTex;
		private Texture2D             arrowTex;
		
		public PauseSubScreen (GUIStyle  fontGuiStyle1, GUIStyle  fontGuiStyle2) {
				this.fontGuiStyle1 = fontGuiStyle1;
				this.fontGuiStyle2 = fontGuiStyle2;
				this.whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");
				this.arrowTex = (Texture2D)Resources.Load("GUIResources/arrow");
	    }
    
		public override void draw () {
				
				// The black tint at 60% alpha turns the white texture into a translucent backdrop
				// that is 80% of the screen wide and centred.
				GUI.color = new Color (0f, 0f, 0f, 0.6f);
				int width = (int)(Screen.width * 0.8f);
				int height = 300;
				GUI.BeginGroup (new Rect ((int)(Screen.width * 0.1f), (Screen.height - height) / 2, width, height)); 
				GUI.DrawTexture (new Rect (0f, 0f, width, height), whiteTex);
				GUI.color = Color.white;

				if (GUI.Button (new Rect (0f, 0f, width / 2, height), "Continue", fontGuiStyle1)) {
						currentAction = "Continue";
				}
				if (GUI.Button (new Rect (width / 2, 0f, width / 2, height), "Main Menu", fontGuiStyle1)) {
						currentAction = "MainMenu";
				}
	
				GUI.EndGroup ();
	    }
	
		public override void destroy () {
		
	    }
    
		public override string update () {
				return currentAction;
	    }
}
