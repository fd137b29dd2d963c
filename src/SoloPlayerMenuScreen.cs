/*
 * Draws a level-select grid of 30 boxes over a darkened panel. Levels up to the saved
 * lastOpenLevel index are shown as numbered buttons, and later levels are shown as locked boxes.
 * Pressing an open level stores its zero-based index as the wave counter, sets solo mode and
 * records the next menu action, which update hands back to the caller on every later call.
 */
using UnityEngine;

public class SoloPlayerMenuScreen : Menu
{
	private string currentAction = string.Empty;
	public Texture2D buttonTex;
	private GUIStyle fontGuiStyle1;
	private GUIStyle fontGuiStyle2;
	private Texture2D whiteTex;
	private Texture2D lockTex;
	private Texture2D orangeBoxTex;
	private Texture2D blackBoxTex;
	public Vector2 oldFingurPosition;

	public SoloPlayerMenuScreen(Texture2D buttonTex, GUIStyle fontGuiStyle1, GUIStyle fontGuiStyle2)
	{
		this.buttonTex = buttonTex;
		this.fontGuiStyle1 = fontGuiStyle1;
		this.fontGuiStyle2 = fontGuiStyle2;
		this.whiteTex = (Texture2D)Resources.Load("GUIResources/whiteTexture");
		this.lockTex = (Texture2D)Resources.Load("GUIResources/lock");
		this.orangeBoxTex = (Texture2D)Resources.Load("GUIResources/orangeBox");
		this.blackBoxTex = (Texture2D)Resources.Load("GUIResources/blackBox");
	}

	public override void draw()
	{
		// The translucent black tint on the white texture produces the dimmed backdrop.
		GUI.color = new Color(0f, 0f, 0f, 0.6f);
		int groupWidth = (int)(Screen.width * 0.9f);
		int groupHeight = (int)(Screen.height * 0.6f);
		GUI.BeginGroup(new Rect((int)(Screen.width * 0.05f), (int)(Screen.height * 0.35f) - 20, groupWidth, groupHeight));
		GUI.DrawTexture(new Rect(0f, 0f, groupWidth, groupHeight), this.whiteTex);
		GUI.color = Color.yellow;
		GUI.color = Color.blue;
		int levelCount = 30;
		// PlayerPrefs.GetInt returns 0 for a missing key, so level index 0, labelled 1, is always
		// open.
		int lastOpenLevel = PlayerPrefs.GetInt("lastOpenLevel");
		int boxSize = 60;
		int horizontalGap = 10;
		int verticalGap = 20;
		// Worked example for a 1000 by 600 screen: groupWidth 900 gives 900 / 70 = 12 columns and
		// ceil(30 / 12) = 3 rows. offsetX is (900 - 840) / 2 = 30. With groupHeight 360, offsetY
		// is (360 - 240) / 2 = 60, which centres the grid.
		int columns = groupWidth / (boxSize + horizontalGap);
		int rows = (int)Mathf.Ceil((float)levelCount / columns);
		int offsetX = (groupWidth - columns * (boxSize + horizontalGap)) / 2;
		int offsetY = (groupHeight - rows * (boxSize + verticalGap)) / 2;
		int levelIndex = 0;
		GUI.color = Color.white;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				// The last row may be partial: 30 levels in 12 columns leave 6 cells in row 3
				// undrawn.
				if (levelIndex >= levelCount)
				{
					break;
				}
				if (levelIndex <= lastOpenLevel)
				{
					GUI.DrawTexture(new Rect(offsetX + column * (boxSize + horizontalGap), offsetY + row * (boxSize + verticalGap), boxSize, boxSize), this.orangeBoxTex);
					// The button sits 2 pixels below its orange box, and its label is index + 1.
					if (GUI.Button(new Rect(offsetX + column * (boxSize + horizontalGap), offsetY + row * (boxSize + verticalGap) + 2, boxSize, boxSize), string.Empty + (levelIndex + 1), this.fontGuiStyle1))
					{
						EnemyEmitter.waveCounter = levelIndex;
						if (this.buttonAudioClip != null)
						{
							SoundManager.PlaySoundSimultaneously(this.buttonAudioClip);
						}
						GameVariables.gameMode = GameVariables.GameMode.SoloGame;
						// currentAction is never reset here, so the screen keeps asking for the AR
						// method menu once a level is chosen.
						this.currentAction = "ARMethodMenu";
					}
				}
				else
				{
					GUI.DrawTexture(new Rect(offsetX + column * (boxSize + horizontalGap), offsetY + row * (boxSize + verticalGap), boxSize, boxSize), this.blackBoxTex);
					GUI.Box(new Rect(offsetX + column * (boxSize + horizontalGap), offsetY + row * (boxSize + verticalGap), boxSize, boxSize), this.lockTex);
				}
				levelIndex++;
			}
		}
		GUI.color = Color.white;
		GUI.EndGroup();
	}

	public override void destroy()
	{
	}

	public override string update()
	{
		return this.currentAction;
	}
}
