/*
 * Enlarges and energizes the LightingBallController found in its children when it receives
 * ApplyWeakPointEffect.
 */
using UnityEngine;

public class TeddyWeakPoint : MonoBehaviour {

	public void ApplyWeakPointEffect () {
		var lightning = gameObject.GetComponentInChildren<LightingBallController> ();

		lightning.setSize (100.0f, 80.0f);
		lightning.setEnergy (0.6f, 0.4f);

	}

	void Start () {

	}

	void Update () {

	}
}
