using UnityEngine;

/// <summary>
/// Holds the tank's guns, children named as GunUpgradeGUI knows them. The active gun fires its shot
/// along the player's fire direction at its reload rate.
/// </summary>
public class GunSwitcher : MonoBehaviour
{
	public GameObject[] guns;
	public GameObject[] shots;
	public float[] reloadTimes;
	public float shotSpeed;

	private int currentGun;
	private int rank = 1;
	private float reloadTime;

	/// <summary>
	/// Activates the named gun and no other; taking the same gun again raises its rank.
	/// </summary>
	public void switchGun (string gunName)
	{
		for (int i = 0; i < guns.Length; i++) {
			if (guns [i].name == gunName) {
				if (i == currentGun) {
					rank++;
				} else {
					currentGun = i;
					rank = 1;
				}
			}
		}
		for (int i = 0; i < guns.Length; i++) {
			guns [i].SetActive (i == currentGun);
		}
		Player player = GetComponent<Player> ();
		if (player != null && player.getPlayerId () == GameVariables.playerId && GunUpgradeGUI.getGunUpgradeGUI () != null) {
			GunUpgradeGUI.getGunUpgradeGUI ().updateValues (guns [currentGun].name, rank);
		}
	}

	void Update ()
	{
		reloadTime -= Time.deltaTime;
		PlayerBean playerBean = SharedData.getSharedData ().getPlayerBean (GetComponent<Player> ().getPlayerId ());
		if (playerBean == null || reloadTime > 0) {
			return;
		}
		Vector2 fireDirection = playerBean.getFireDirection ();
		if (fireDirection.sqrMagnitude != 0) {
			reloadTime = reloadTimes [currentGun];
			Vector3 direction = new Vector3 (fireDirection.x, 0, fireDirection.y).normalized;
			GameObject shot = (GameObject)Instantiate (shots [currentGun], guns [currentGun].transform.position, Quaternion.LookRotation (direction));
			shot.GetComponent<WaterSplash> ().ownerId = playerBean.playerId;
			shot.rigidbody.velocity = direction * shotSpeed;
		}
	}
}
