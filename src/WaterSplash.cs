/*
 * A splash that fades in, jitters slightly in place, damages whatever it overlaps and credits that
 * damage to its owner's score, then fades out and destroys itself when its lifetime runs out.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour {
	
	public Texture2D waterSplash;
	public Color color;
	public float damageAmount;
	
	public float alphaValue;
	public float lifeTime;
	
	public int ownerId = -1;
	
	// Use this for initialization
	void Start () {
		gameObject.renderer.material.SetColor("_Color", color * alphaValue);
		
	}
	
	void OnTriggerStay (Collider collider)
	{
		if(collider.gameObject != null){
			if(collider.gameObject.tag == "Bullet" || collider.gameObject.tag == "TankerPlayer")
				return;
			Damage damage = collider.gameObject.GetComponent<Damage>();
			if(damage != null){
				// damageAmount is per second; the amount addDamage returns is added to the owner's
				// score when ownerId is set and that bean exists.
				short developedDamage = (short)damage.addDamage(damageAmount * Time.deltaTime);
				if(ownerId != -1)
				{
					PlayerBean pb = SharedData.getSharedData().getPlayerBean(ownerId);
					if(pb != null){
						pb.addScore(developedDamage);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		lifeTime -= Time.deltaTime;
		// In the last second alpha falls at 1 per second; before that it rises at 0.5 per second
		// until it reaches 1.
		if(lifeTime < 1){
			alphaValue -= Time.deltaTime;
		}
		else if(alphaValue < 1)
		{
			alphaValue += Time.deltaTime/2f;
		}
		if(lifeTime <= 0)
			Destroy(gameObject);
		
		gameObject.transform.position += new Vector3(Random.Range(-0.001f, 0.001f), 0, Random.Range(-0.001f, 0.001f));
		
		gameObject.renderer.material.SetColor("_Color", color * alphaValue);
		gameObject.renderer.material.SetTexture("_MainTex", waterSplash);
		gameObject.collider.enabled = true;
	}
}
