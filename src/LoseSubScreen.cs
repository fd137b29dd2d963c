/*
 * Draws a modal loss panel with one Ok button and reports the choice through update. draw runs in
 * Unity's OnGUI pass. Pressing Ok stores "MainMenu" in currentAction, and update returns that
 * value on every later call.
 */
using UnityEngine;

public class LoseSubScreen : Menu {
		private GUIStyle              fontGuiStyle1;
		private GUIStyle              fontGuiStyle2;
		private string                currentAction = string.Empty;
		private Texture2D             whiteTex;
		private Texture2D             arrowTex;
		
		public LoseSubScreen (GUIStyle  fontGuiStyle1, GUIStyle  fontGuiStyle2) {
				this.fontGuiStyle1 = fontGuiStyle1;
				this.fontGuiStyle2 = fontGuiStyle2;
				this.whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");
				this.arrowTex = (Texture2D)Resources.Load("GUIResources/arrow");
		}

		public override void draw () {
				// Tinting the white texture black at 60% alpha makes a translucent backdrop. The
				// colour goes back to white before the content is drawn.
				GUI.color = new Color (0f, 0f, 0f, 0.6f);
				int width = (int)(Screen.width * 0.6f);
				int height = 300;
				GUI.BeginGroup (new Rect ((int)(Screen.width * 0.2f), (Screen.height - height) / 2, width, height)); 
				GUI.DrawTexture (new Rect (0f, 0f, width, height), whiteTex);
				GUI.color = Color.white;

				GUI.Box (new Rect (20f, 20f, width - 20, height / 2), "You Lost", fontGuiStyle2); 
				Rect rectOk = new Rect ((width - 100) / 2, height - 60f, 100, 50);
			    
				GUI.color = Color.white;
				for (int i= 0; i < Input.touchCount; i++) {
						int x;
						int y;
						Vector2 pos = Input.touches [i].position;
						x = ((int)pos.x) - (int)(Screen.width * 0.2f);
						// Touch y counts up from the bottom while GUI y counts down, so y is
						// flipped and both axes are shifted by the group origin. Example on a
						// 1000x800 screen: the group is at (200,250) and Ok at (250,240), so a
						// touch at (500,300) maps to (300,250), lands inside Ok and tints it
						// yellow.
						y = Screen.height - (int)Input.touches [i].position.y - (Screen.height - height) / 2;
						if (x > rectOk.x && x < rectOk.x + rectOk.width && y > rectOk.y && y < rectOk.y + rectOk.height) {
								GUI.color = Color.yellow;
								break;
						}
				}
				if (GUI.Button (rectOk, "Ok", fontGuiStyle1)) {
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
