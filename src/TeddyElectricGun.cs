/*
 * A damage zone on the boss that stays hidden and inactive until switched on. active and disActive
 * toggle its renderers and collider together, and while it is on it drains health from whatever
 * stays inside.
 */
using UnityEngine;

public class TeddyElectricGun : MonoBehaviour {
    /// <summary>
    /// Guards both toggles so that repeated calls do nothing.
    /// </summary>
    private bool isActive;
    public float damageAmount;
    public void active()
    {
        if (!isActive)
        {
            foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
            {
                r.enabled = true;
            }
            isActive = true;
            gameObject.collider.enabled = true;
        }
    }

    public void disActive()
    {
        if (isActive)
        {
            foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }
            isActive = false;
            gameObject.collider.enabled = false;
        }
    }
	// Use this for initialization
	void Start () {
        // Set to true first so the guard in disActive passes and the gun starts hidden with its
        // collider off.
        isActive = true;
        disActive();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject != null)
        {
            // Both Damage and WeakPoint on the touching object are hit, at damageAmount per second
            // scaled by frame time.
            Damage damage = collider.gameObject.GetComponent<Damage>();
            if (damage != null)
            {
                damage.addDamage(damageAmount * Time.deltaTime);
            }
            WeakPoint point = collider.gameObject.GetComponent<WeakPoint>();
            if (point != null)
            {
                point.applyDamage(damageAmount * Time.deltaTime);
            }
        }
    }
}
