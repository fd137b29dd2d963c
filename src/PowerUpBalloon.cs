/*
 * Lowers a balloon by fallingSpeed per second; once its height is below sqrDroppingDistance, it
 * spawns the carried power-up on server or solo games and destroys itself.
 */
using UnityEngine;

public class PowerUpBalloon : MonoBehaviour {
	
	private GameObject powerUp;
	public float fallingSpeed;
	public float sqrDroppingDistance;

	public void serPowerUp(GameObject go) {
		powerUp = go;
	}

	void Start () {
	
	}
	
	void Update () {
		// The field is compared directly with the y coordinate as a height.
		if (gameObject.transform.position.y < sqrDroppingDistance) {
			if ((GameVariables.gameMode == GameVariables.GameMode.ServerGame) || (GameVariables.gameMode == GameVariables.GameMode.SoloGame)) {
				Instantiate (powerUp, gameObject.transform.position, Quaternion.identity);
			}
			Destroy (gameObject);
		}

		gameObject.transform.position -= new Vector3 (0, fallingSpeed * Time.deltaTime, 0);
	}
}
