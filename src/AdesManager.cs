/*
 * Spawns power-up deliveries for each wave. Start copies the position and integer radius of each
 * marker object, then destroys the markers. On any game that is not a client, Update waits until
 * the accumulated time exceeds waitingTimeAverage, then instantiates a random transport at
 * startPoint. It gives that transport's HelpHolder a random power-up prefab, a flight distance
 * equal to the start-to-end distance and a randomized drop point. The counter resets whenever
 * EnemyEmitter.waveCounter changes, capping drops at numberOfPowerUpsPerWaved for that wave; a
 * static instance, set in the constructor and cleared in OnDestroy, exposes generatePowerUp and
 * generateNewGIFT.
 */
using System;
using UnityEngine;

public class AdesManager : MonoBehaviour {

	public GameObject[] fallingPoints;
	public Transform startPoint;
	public Transform endPoint;
	/// <summary>
	/// Indexed by the current wave value taken from EnemyEmitter.waveCounter, so it needs an entry
	/// for every wave value Update reads.
	/// </summary>
	public int[] numberOfPowerUpsPerWaved;
	public GameObject[] adesGameObjects;
	public int[] numberOfAdes;
	public float waitingTimeAverage;
	public GameObject[] transportationsGamesObjects;
	
	private float time;
	private Vector3[] fallingPointsPositions;
	/// <summary>
	/// Radii are truncated to int, so a collider radius of 2.7 becomes 2, and Update uses each one
	/// as the half-width of a square around its point.
	/// </summary>
	private int[] fallingPointsRadius;
	private int currentWave;
	private int powerUpCounter;
	private static AdesManager _adesManager;

	public AdesManager () {
		_adesManager = this;
	}
	
	void Start () {
		
		fallingPointsPositions = new Vector3[fallingPoints.Length];
		fallingPointsRadius = new int[fallingPoints.Length];

		for (int i = 0; i < fallingPoints.Length; i++) {
			fallingPointsPositions [i] = fallingPoints [i].transform.position;
			// Values are read before Destroy because the marker objects are removed right after.
			fallingPointsRadius [i] = (int)fallingPoints [i].GetComponent<SphereCollider> ().radius;
			Destroy (fallingPoints [i]);
		}
		fallingPoints = null;

		powerUpCounter = 0;
		// Unless the wave counter already equals -2, the first Update sees a change, resets
		// powerUpCounter and adopts the current wave.
		currentWave = -2;
	}	
	
	public static AdesManager getAdesManager () {
		
		return _adesManager;
		
	}

	/// <summary>
	/// Does the same delivery as Update but with a caller-given power-up index and drop point, with
	/// no timing, counting or server report.
	/// </summary>
	public void generatePowerUp (int powerUpId, Vector3 fallingPosition) {
		var transportationGameObject = (GameObject)Instantiate (transportationsGamesObjects [UnityEngine.Random.Range (0, transportationsGamesObjects.Length)], startPoint.position, Quaternion.identity);
		var helpHolder = transportationGameObject.GetComponent<HelpHolder> ();
		helpHolder.setData (adesGameObjects [powerUpId], (endPoint.position - startPoint.position).magnitude, fallingPosition);	
	}

	/// <summary>
	/// Ids 0 to 3 map to prefabs under Resources/Ades; any other id, or a prefab that fails to
	/// load, leaves go null and nothing is instantiated.
	/// </summary>
	public void generateNewGIFT (int giftId, Vector3 position) {

		GameObject go = null;
		{
			if (giftId == 0) {
				go = (GameObject)Resources.Load ("Ades/HelpGIFT");
			}
			else if (giftId == 1) {
				go = (GameObject)Resources.Load ("Ades/RedFireWeaponGIFT");
			}
			else if (giftId == 2) {
				go = (GameObject)Resources.Load ("Ades/WaterWeaponGIFT");
			}
			else if (giftId == 3) {
				go = (GameObject)Resources.Load ("Ades/FireWeaponGIFT");
			}
		}
		if (go != null) {
			Instantiate (go, position, Quaternion.identity);
		}
	}
	
	void OnDestroy () {
		
		_adesManager = null;
		
	}
	
	void Update () {
		if (currentWave != EnemyEmitter.waveCounter) {
			powerUpCounter = 0;
			currentWave = EnemyEmitter.waveCounter;
		}

		// Clients skip spawning, and time only accumulates while the wave still has drops left.
		if ((GameVariables.gameMode != GameVariables.GameMode.ClientGame) && (powerUpCounter < numberOfPowerUpsPerWaved [currentWave])) {
			if (time > waitingTimeAverage) {
				var transportationGameObject = (GameObject)Instantiate (transportationsGamesObjects [UnityEngine.Random.Range (0, transportationsGamesObjects.Length)], startPoint.position, Quaternion.identity);
				var helpHolder = transportationGameObject.GetComponent<HelpHolder> ();
				var fallingPointIndex = UnityEngine.Random.Range (0, fallingPointsRadius.Length);
				var fallingPosition = fallingPointsPositions [fallingPointIndex];
				// The int overload of Random.Range excludes its upper bound, so with radius 3 each
				// of x and z shifts by a whole number from -3 to 2.
				fallingPosition += new Vector3 (UnityEngine.Random.Range (-fallingPointsRadius [fallingPointIndex], fallingPointsRadius [fallingPointIndex]), 0, UnityEngine.Random.Range (-fallingPointsRadius [fallingPointIndex], fallingPointsRadius [fallingPointIndex]));
				int powerUpId = UnityEngine.Random.Range (0, adesGameObjects.Length);
				helpHolder.setData (adesGameObjects [powerUpId], (endPoint.position - startPoint.position).magnitude, fallingPosition);
				// Resetting time makes the next drop wait until more than waitingTimeAverage
				// seconds have accumulated again.
				time = 0;

				if (GameVariables.gameMode == GameVariables.GameMode.ServerGame) {
					ServerInterfaces.getServerInterfaces ().addPowerUp (powerUpId, fallingPosition);
				}

				powerUpCounter++;
			}

			time += Time.deltaTime;
		}
	}
}
