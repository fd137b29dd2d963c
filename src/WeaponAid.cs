/*
 * Weapon pickup that reports itself to the server at Start and expires after lifeTime seconds.
 * When an object tagged TankerPlayer touches it, it spawns weaponZone at its position and destroys
 * itself.
 */
using UnityEngine;

public class WeaponAid : MonoBehaviour {
	
	public GameObject weaponZone;
	public float lifeTime;
	public int id;
	
	void Start () {
		
		if (GameVariables.gameMode == GameVariables.GameMode.ServerGame) {
			ServerInterfaces.getServerInterfaces ().addGift (id, gameObject.transform.position);
		}
	}
	
	void Update () {
		if (lifeTime < 0) {
			Destroy (gameObject);
		}
		lifeTime = lifeTime - Time.deltaTime;
	}

	void OnTriggerEnter (Collider collider) {

		if ((collider.gameObject != null) && (collider.gameObject.tag == "TankerPlayer")) {
			Vector3 position = gameObject.transform.position;
			// The zone is placed at height 1, whatever the pickup's own height.
			position.y = 1.00f; 
			Instantiate (weaponZone, position, Quaternion.identity);
			Destroy (gameObject);
		}
	}
}
