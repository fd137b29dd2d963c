/*
 * Health pickup that reports its id and position at Start on servers and expires after lifeTime
 * seconds. When an object tagged TankerPlayer touches it, it heals that object, plays its clip and
 * destroys itself.
 */
using UnityEngine;

public class HealthAid : MonoBehaviour {
	
	public float healthValue;
	public float lifeTime;
	public int id;
	public AudioClip audioClip;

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
			var damageComponent = collider.gameObject.GetComponent<Damage> ();
			if (damageComponent != null) {
				// Negative damage heals, so a healthValue of 25 passes -25.
				damageComponent.addDamage (-healthValue);
			}

			if (audioClip != null) {
				SoundManager.PlaySoundSimultaneously (audioClip);
			}
			Destroy (gameObject);
		}
	}
}
