using UnityEngine;

public class SoloGame : MonoBehaviour {

		// Use this for initialization
		void Start () {
				SharedData sharedData = SharedData.getSharedData ();
				PlayersGenerator playerGenerator = PlayersGenerator.getPlayerGenerator ();
				// Creates the single local player and records its id before the state is marked
				// started and playing.
				int playerId = playerGenerator.createPlayer (Settings.playerDisplayName);
				GameVariables.playerId = playerId;
				Level.gameState = Level.GameState.Started;
				Level.playerState = Level.PlayerState.Playing;

		}

		// Update is called once per frame
		void Update () {
		
		}
}
