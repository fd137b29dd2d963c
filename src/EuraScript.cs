/*
 * Moves along a direction fixed by setHitingTarget and, once within 100 units of the target
 * (squared distance 10000), spawns rockt at its position on every later frame. It destroys itself
 * beyond 1000 units, measured before each frame's move.
 */
using UnityEngine;

public class EuraScript : MonoBehaviour {

	public GameObject destroyEffectGameObject;
	public GameObject rockt;
	public int rocktNumber;
	public float speed;

	private Vector3 hitingTarget;
	private Vector3 direction;
	private bool isRocktLaunch;
	
	void Start () {
	}
	
	void Update () {
		float sqrDistance = (this.transform.position - hitingTarget).sqrMagnitude;
		if ((sqrDistance < 10000) && !isRocktLaunch) {
			isRocktLaunch = true;
		}
		if (isRocktLaunch) {
			Instantiate (rockt, this.transform.position, Quaternion.identity);
		}
		this.transform.position += speed * direction * Time.deltaTime;
		
		if (sqrDistance > 1000000) {
			Destroy (gameObject);
		}
	}

	public void setHitingTarget (Vector3 target) {
		hitingTarget = target;
		this.direction = (target - this.transform.position).normalized;
	}
}
