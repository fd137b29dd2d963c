/*
 * Damages a player that stays inside this trigger and plays a bite sound when the player enters.
 */
using UnityEngine;

public class LegoBiteScript : MonoBehaviour {

    public float damageAmount;
    public AudioClip biteAudioClip;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject != null && collider.tag == "TankerPlayer" && biteAudioClip!=null)
        {
			// Plays once per entry, not on every frame of contact.
			SoundManager.PlaySoundSimultaneously(biteAudioClip);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject != null && collider.tag == "TankerPlayer")
        {
            Damage damage = collider.gameObject.GetComponent<Damage>();
            if (damage != null)
            {
                // Scaled by the frame time, so damageAmount is damage per second of contact.
                damage.addDamage(damageAmount*Time.deltaTime);
            }
        }
    }
}
