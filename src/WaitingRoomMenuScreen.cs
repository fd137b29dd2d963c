/*
 * Lobby screen that lists player names from static shared lists. In server mode it shows a Start
 * Game button that starts the game through the server interface and selects the next menu, and
 * update polls for joined players about every two seconds. In client mode it shows a waiting
 * message chosen by the client flags and moves on once the server reports it has started playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitingRoomMenuScreen : Menu
{
	private string currentAction = string.Empty;

	public Texture2D buttonTex;

	private GUIStyle fontGuiStyle;

	private GUIStyle fontGuiStyle2;

	/// <summary>
	/// Static fields are shared by every instance; the constructor replaces both lists with new
	/// empty ones.
	/// </summary>
	public static int myIdInTheRoom;

	public Texture2D redButtonTex;

	public static List<string> waitingPlayersNames;

	private float updatingPlayersNameTime;

	public static List<int> waitingPlayersAliveTime;

	public WaitingRoomMenuScreen(Texture2D buttonTex, Texture2D redButtonTex, GUIStyle fontGuiStyle, GUIStyle fontGuiStyle2)
	{
		this.buttonTex = buttonTex;
		this.redButtonTex = redButtonTex;
		this.fontGuiStyle = fontGuiStyle;
		this.fontGuiStyle2 = fontGuiStyle2;
		waitingPlayersNames = new List<string>();
		waitingPlayersAliveTime = new List<int>();
	}

	public override void draw()
	{
		GUI.color = new Color(0f, 0f, 0f, 1f);
		GUI.BeginGroup(new Rect((int)(Screen.width * 0.05f), (int)(Screen.height * 0.25f), (int)(Screen.width * 0.7f), (int)(Screen.height * 0.7f)));
		GUI.Box(new Rect(0f, 0f, (int)(Screen.width * 0.7f), (int)(Screen.height * 0.7f)), string.Empty);
		GUI.color = Color.white;
		GUI.Box(new Rect(0f, 0f, (int)(Screen.width * 0.7f), 65f), "Players List", this.fontGuiStyle);
		GUI.skin.textField.font = this.fontGuiStyle2.font;
		GUI.color = Color.white;
		// This centres a 200-wide column in a panel 70% of the screen wide; the server branch
		// overrides buttonX.
		int buttonX = ((int)(Screen.width * 0.7f) - 200) / 2;
		int buttonY = 80;
		int width = 200;
		int height = 40;
		int rowSpacing = 43;
		int rowY = buttonY;
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		int i = 0;
		while (i < WaitingRoomMenuScreen.waitingPlayersNames.Count)
		{
			// rowY grows before each draw, so the first name appears at 123, one spacing below
			// buttonY.
			rowY += rowSpacing;
			GUI.color = Color.red;
			// The red box shows the one-based position, and the name box fills the rest of the 200
			// width.
			GUI.Box(new Rect(3f, rowY, height, height), string.Empty + (i + 1), this.fontGuiStyle2);
			GUI.color = Color.white;
			GUI.Box(new Rect(8 + height, rowY, width - (8 + height), height), WaitingRoomMenuScreen.waitingPlayersNames[i], this.fontGuiStyle2);
			i++;
		}
		if (GameVariables.gameMode == GameVariables.GameMode.ServerGame)
		{
			width = 300;
			// The height is 15% of the width: 300 gives 45.
			height = (int)(width * 0.15f);
			buttonX = (int)(Screen.width * 0.15);
			buttonY = (int)(Screen.height * 0.7f) - height - 10;
			GUI.color = Color.white;
			bool pressed = false;
			int startButtonX = buttonX;
			// Picks the red texture while any touch is inside the drawn button rectangle. Touch y
			// counts from the screen bottom, so it is flipped to GUI's top-down y, and the touch is
			// moved into the group's coordinates.
			for (int j = 0; j < Input.touchCount; j++)
			{
				Vector2 position = Input.touches[j].position;
				int x = (int)position.x - (int)(Screen.width * 0.05f);
				int y = Screen.height - (int)Input.touches[j].position.y - (int)(Screen.height * 0.25f);
				// The +5 matches the offset used when the button is drawn below, so the hit test
				// and the red highlight line up.
				if (x > startButtonX && x < startButtonX + width && y > buttonY + 5 && y < buttonY + 5 + height)
				{
					pressed = true;
					break;
				}
			}
			if (pressed)
			{
				GUI.DrawTexture(new Rect(startButtonX, buttonY + 5, width, height), this.redButtonTex);
			}
			else
			{
				GUI.DrawTexture(new Rect(startButtonX, buttonY + 5, width, height), this.buttonTex);
			}
			// The textures are only visuals; this transparent-styled button handles the actual
			// click.
			if (GUI.Button(new Rect(startButtonX, buttonY + 5, width, height), "Start Game", this.fontGuiStyle))
			{
				if (this.buttonAudioClip != null)
				{
					SoundManager.PlaySoundSimultaneously(this.buttonAudioClip);
				}
				ServerInterfaces.getServerInterfaces().StartGame();
				this.currentAction = "ARMethodMenu";
			}
		}
		else
		{
			GUI.color = Color.red;
			// startGameInitilizing switches the message to green, telling the client to wait for
			// other players.
			if (ClientInterfaces.getClientInterfaces().startGameInitilizing)
			{
				GUI.color = Color.green;
				GUI.Box(new Rect(0f, (int)(Screen.height * 0.6f), (int)(Screen.width * 0.7f), 65f), "Wait for other players to join", this.fontGuiStyle2);
			}
			else
			{
				GUI.Box(new Rect(0f, (int)(Screen.height * 0.6f), (int)(Screen.width * 0.7f), 65f), "Wait for the server to start", this.fontGuiStyle2);
			}
			if (ClientInterfaces.getClientInterfaces().serverStartPlaying)
			{
				this.currentAction = "ARMethodMenu";
			}
		}
		GUI.EndGroup();
	}

	public override void destroy()
	{
		// The guard covers a destroy call made before any constructor has created the list.
		if (WaitingRoomMenuScreen.waitingPlayersNames != null)
		{
			WaitingRoomMenuScreen.waitingPlayersNames.Clear();
		}
	}

	public override string update()
	{
		if (GameVariables.gameMode == GameVariables.GameMode.ServerGame)
		{
			// The check runs before the increment, so at 60 frames per second (about 0.0167 s
			// each) the poll fires roughly 121 frames after the last one.
			if (this.updatingPlayersNameTime > 2f)
			{
				ServerInterfaces.getServerInterfaces().UpdateJoinedPlayers();
				this.updatingPlayersNameTime = 0f;
			}
			if (Time.deltaTime != 0f)
			{
				this.updatingPlayersNameTime += Time.deltaTime;
			}
			else
			{
				// When deltaTime is 0, as with a zero time scale, a fixed 0.01 still advances the
				// timer so polling does not stop.
				this.updatingPlayersNameTime += 0.01f;
			}
		}
		return this.currentAction;
	}
}
