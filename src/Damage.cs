/*
 * Tracks an object's health and normalised health ratio, and destroys the object when health
 * reaches zero, spawning bomingGameObject at its position. addDamage subtracts damage, and a
 * negative amount heals up to the starting value. It then runs an optional callback registered
 * through setDamageAfterEffect. When the hit kills an Enemy, it returns that enemy's value. The
 * starting health is captured in Start, so the ratio methods depend on Start having run.
 */
using UnityEngine;

public class Damage : MonoBehaviour
{
    public float health;
    public float healthRatio;
    private float initialHealth;
	public GameObject bomingGameObject;
	public bool isActive = false;
	public delegate void AfterDamageDelegate();
	private AfterDamageDelegate afterDamage;
	public void setDamageAfterEffect(AfterDamageDelegate afterDamage)
	{
		this.afterDamage = afterDamage;
	}
    /// <summary>
    /// Example: with health 100, addDamage(30) leaves 70 and a ratio of 0.7. addDamage(-50) on 70
    /// gives 120, which is clamped back to 100.
    /// </summary>
    public int addDamage(float amount)
    {
		if (health <= 0.0f || !isActive)
			return 0;
       
        health -= amount;
        if (health <= 0.0f)
        {
             health = 0;
			Instantiate(bomingGameObject,transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
        // A negative amount heals, so this cap stops health from rising above the value captured
        // in Start.
        if (health > initialHealth)
            health = initialHealth;

        healthRatio = health / initialHealth;
		// The callback fires only on real damage, never on healing.
		if (afterDamage != null && amount > 0)
		{
			afterDamage();
		}

		// Unity destroys the object after the current frame, so its Enemy component can still be
		// read here.
		if (health <= 0.0f)
		{
			Enemy enmeyComponent = this.gameObject.GetComponent<Enemy>();
			if(enmeyComponent != null)
				return enmeyComponent.enemyValue;
		}
		return 0;
    }
    /// <summary>
    /// Sets absolute health with no upper clamp, unlike addDamage.
    /// </summary>
    public void setDamage(float amount)
    {
        health = amount;
        if (health <= 0.0f)
        {
            health = 0;
            Instantiate(bomingGameObject,transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
        healthRatio = health / initialHealth;
    }
    public void setHealthRatio(float ratio)
    {
        health = initialHealth * ratio;
        if (health <= 0.0f)
        {
            health = 0;
            Instantiate(bomingGameObject, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
        healthRatio = ratio;
    }
    void Start()
    {
        initialHealth = health;
        healthRatio = 1;
    }

    void Update()
    {
        

    }
}
