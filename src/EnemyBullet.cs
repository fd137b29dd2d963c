/*
 * Moves an enemy projectile in a straight line until its lifetime runs out or it touches
 * something, then applies damage and a hit effect.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour {

    /// <summary>
    /// Set by EnemyFireScript right after spawning; movement per second is direction times speed.
    /// </summary>
    public Vector3 direction;
    public float lifeTime;
    public float speed;
    public float damageAmount;
    public GameObject bomingEffect;
	// Use this for initialization
	void Start () {
	    AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        // The audio source is removed when sound effects are turned off in Settings.
        if (audioSource!=null && !Settings.enableSoundsEffects)
        {
            Destroy(audioSource);
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Lifetime counts down in seconds, and the bullet is removed on the first frame it is
        // below zero.
        if (lifeTime < 0)
        {
            Destroy(gameObject);
            return;
        }
        lifeTime -= Time.deltaTime;
        transform.position += direction * Time.deltaTime*speed;
	}
    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject != null)
        {
            // Other bullets and enemies pass through without effect.
            if (collider.gameObject.tag == "Bullet" || collider.gameObject.tag == "Enemy")
            {
                return;
            }
            Damage damage = collider.gameObject.GetComponent<Damage>();
            if (damage != null)
            {
                damage.addDamage(damageAmount);
                Instantiate(bomingEffect, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
            // A target may carry both Damage and WeakPoint, and each one present receives the full
            // damageAmount.
            WeakPoint point = collider.gameObject.GetComponent<WeakPoint>();
            if (point != null)
            {
                point.applyDamage(damageAmount);
                Instantiate(bomingEffect, transform.position, Quaternion.identity);
            }
            // Any other trigger hit still removes the bullet, without an effect.
            Destroy(gameObject);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        
    }
}
