using UnityEngine;

/// <summary>
/// Loads the level content under "ARIT" once the player starts on the poster, and starts the game
/// for the mode.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	public GameObject levelContent;

	public void startLoading ()
	{
		GameObject content = (GameObject)Instantiate (levelContent, levelContent.transform.position, levelContent.transform.rotation);
		content.transform.parent = GameObject.Find ("ARIT").transform;
		if (GameVariables.gameMode == GameVariables.GameMode.SoloGame) {
			content.AddComponent<SoloGame> ();
		} else if (GameVariables.gameMode == GameVariables.GameMode.ServerGame || GameVariables.gameMode == GameVariables.GameMode.ClientGame) {
			content.AddComponent<MultiPlayerComunication> ();
		}
		SharedData.getSharedData ().releaseWaitingPlayers ();
	}
}
