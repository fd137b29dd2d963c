/*
 * Scales incoming damage by damageRatio for the parent's Damage and for this object's scripts, so
 * 10 damage at ratio 2 passes 20.
 */
using UnityEngine;

public class WeakPoint : MonoBehaviour {

	public float damageRatio;

	public void applyDamage (float damage) {

		Damage main = transform.parent.gameObject.GetComponent<Damage> ();
		if (main != null) {
			main.addDamage (damage * damageRatio);
		}
		SendMessage ("ApplyWeakPointEffect", damage * damageRatio);
	}

	void Start () {

	}

	void Update () {

	}
}
