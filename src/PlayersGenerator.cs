using UnityEngine;

/// <summary>
/// Makes the players of the level content: the PlayerBean in SharedData and the tank. Set by the
/// constructor, so the last instance built becomes the one returned.
/// </summary>
public class PlayersGenerator : MonoBehaviour
{
	public GameObject playerPrefab;
	public Transform spawnPoint;
	public int maxPlayersNumber = 8;

	private static PlayersGenerator _playersGenerator;

	public PlayersGenerator ()
	{
		_playersGenerator = this;
	}

	public static PlayersGenerator getPlayerGenerator ()
	{
		if (_playersGenerator == null) {
			_playersGenerator = new PlayersGenerator ();
		}
		return _playersGenerator;
	}

	/// <summary>
	/// Takes the lowest id that no player and no waiting player holds; -1 when all are taken.
	/// </summary>
	public int createPlayer (string name)
	{
		SharedData sharedData = SharedData.getSharedData ();
		for (int id = 0; id < maxPlayersNumber; id++) {
			if (sharedData.getPlayerBean (id) != null || sharedData.waitingListPlayerBeans.Exists (bean => bean.playerId == id)) {
				continue;
			}
			return createPlayer (id, name);
		}
		return -1;
	}

	public int createPlayer (int id, string name)
	{
		return createPlayer (id, name, spawnPoint != null ? spawnPoint.position : Vector3.zero);
	}

	/// <summary>
	/// While no level content is loaded the player waits in SharedData's waiting list, and its tank
	/// is made when the level is loaded.
	/// </summary>
	public int createPlayer (int id, string name, Vector3 position)
	{
		SharedData sharedData = SharedData.getSharedData ();
		if (gameObject == null || !gameObject.activeInHierarchy) {
			sharedData.addPlayerBeanToWaitingList (new PlayerBean (id, name));
			return id;
		}
		if (sharedData.getPlayerBean (id) == null) {
			sharedData.addPlayerBean (id, name);
		}
		sharedData.getPlayerBean (id).setPosition (position);
		GameObject tank = (GameObject)Instantiate (playerPrefab, position, Quaternion.identity);
		tank.transform.parent = GameObject.Find ("ARIT").transform;
		tank.GetComponent<Player> ().setPlayerId (id);
		return id;
	}
}
