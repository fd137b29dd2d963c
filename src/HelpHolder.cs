/*
 * Flies a delivery object in a straight line and releases a balloon carrying the given power-up
 * when it reaches the falling position. setData flattens the drop point to the flight height and
 * places the destination farExit units away along the line toward that point. Each Update moves
 * the object, destroys it on arrival, checks the drop once and turns the object to face its
 * direction of travel.
 */
using UnityEngine;

public class HelpHolder : MonoBehaviour {
	
	public GameObject balloonGameObject;
	public AudioClip copterSound;

	private GameObject adeGameObject;
	private Vector3 destination;
	private Vector3 fallingPosition;
	private float fallingError;
	public float speed;
	private bool throwTheAde;

	public void setData (GameObject adeGameObject, float farExit, Vector3 fallingPosition) {
		this.adeGameObject = adeGameObject;
		this.fallingPosition = fallingPosition;
		this.fallingPosition.y = gameObject.transform.position.y; 
		// Example: starting at (0,10,0) with drop point (30,0,40) and farExit 100, the flattened
		// point is (30,10,40) and the destination is (60,10,80).
		this.destination = gameObject.transform.position + (this.fallingPosition - gameObject.transform.position).normalized * farExit;
	}

	public void setDestination (Vector3 destination) {
		this.destination = destination;
	}

	void Start () {
		if (copterSound != null) {
			SoundManager.PlaySoundSimultaneously (copterSound);
		}
	}
	
	void Update () {
		Vector3 normalUnitVector;
		GameObject balloonGameObjectInstance;
		PowerUpBalloon powerUpBalloon;
		
		{
			var normalVector = (destination - gameObject.transform.position);
			normalUnitVector = normalVector.normalized;
		}
		{
			var destinationVector = (gameObject.transform.position - destination);
			// The object keeps moving while it is more than two frame-steps from the destination
			// and is destroyed once inside that window, so it stops before passing the
			// destination.
			if (destinationVector.sqrMagnitude > Mathf.Pow (Time.deltaTime * speed * 2, 2)) {
				gameObject.transform.position += normalUnitVector * speed * Time.deltaTime;
			}
			else {
				Destroy (gameObject);
			}
		}
		if (throwTheAde == false) {
			{
				var fallingPositionVector = (gameObject.transform.position - fallingPosition);
				// Uses the same two-step window; throwTheAde makes the balloon spawn only once
				// even if several frames fall inside it.
				if (fallingPositionVector.sqrMagnitude < Mathf.Pow (Time.deltaTime * speed * 2, 2)) {
					throwTheAde = true;
					balloonGameObjectInstance = (GameObject)Instantiate (balloonGameObject, fallingPosition, Quaternion.identity);
					powerUpBalloon = balloonGameObjectInstance.GetComponent<PowerUpBalloon> ();
					powerUpBalloon.serPowerUp (adeGameObject);
				}
			}
		}
		gameObject.transform.LookAt (normalUnitVector + gameObject.transform.position);
	}
}
