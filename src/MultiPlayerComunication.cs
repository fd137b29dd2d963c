using UnityEngine;

/// <summary>
/// Runs the shared game of a server or client level: the players, the registration and the
/// SharedData exchange every frame.
/// </summary>
public class MultiPlayerComunication : MonoBehaviour
{
	private static MultiPlayerComunication _multiPlayerComunication;

	public static MultiPlayerComunication getMultiPlayerCommuniction ()
	{
		return _multiPlayerComunication;
	}

	void Start ()
	{
		_multiPlayerComunication = this;
		Level.gameState = Level.GameState.Started;
		Level.playerState = Level.PlayerState.Playing;
		if (GameVariables.gameMode == GameVariables.GameMode.ServerGame) {
			GameVariables.playerId = PlayersGenerator.getPlayerGenerator ().createPlayer (Settings.playerDisplayName);
		} else {
			GameVariables.playerId = ClientInterfaces.getClientInterfaces ().registerInTheGame ();
		}
		SharedData.getSharedData ().start ();
	}

	void Update ()
	{
		SharedData.getSharedData ().update ();
	}

	public void ServerDisconnected ()
	{
		Level.gameState = Level.GameState.Disconnected;
	}
}
