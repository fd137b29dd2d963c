using UnityEngine;

/// <summary>
/// State of the running level. destroy ends the level on the way back to the menu.
/// </summary>
public class Level
{
	public enum GameState
	{
		NotRunning,
		Started,
		Finished,
		Ended,
		Disconnected,
	}

	public enum PlayerState
	{
		Playing,
		Dead,
	}

	public static GameState gameState = GameState.NotRunning;
	public static PlayerState playerState = PlayerState.Playing;

	public static void pause ()
	{
		Time.timeScale = 0f;
	}

	public static void resume ()
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Keeps the score as the top score when it is higher, sends it for a stored login, closes the
	/// multiplayer session and resets the states and the score, so the next level starts at zero.
	/// </summary>
	public static void destroy ()
	{
		Time.timeScale = 1f;
		SharedData.destroy ();
		MultiplayersManager.getMultiplayerManager ().disconnect ();
		if (GameVariables.playerScore > Settings.topScore) {
			PlayerPrefs.SetInt ("TopScore", GameVariables.playerScore);
		}
		if (PlayerPrefs.GetInt ("validLoginInfo") == 1) {
			AccountManager.updatePlayerScore (GameVariables.playerScore);
		}
		GameVariables.playerScore = 0;
		gameState = GameState.NotRunning;
		playerState = PlayerState.Playing;
	}
}
