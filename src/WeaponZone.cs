/*
 * Pulses the zone's tint between full and 30% brightness, ramping glowingValue down and up at
 * glowingSpeed per second and turning at each bound; e.g. speed 0.7 takes one second per ramp.
 */
using UnityEngine;

public class WeaponZone : MonoBehaviour {
	public Texture2D weaponZoneTexture;
	public Color color;
	
	public float glowingSpeed;
	float glowingValue;
	bool isFadeOut;
	
	// Use this for initialization
	void Start () {
		isFadeOut = true;
		glowingValue = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.renderer.material.SetColor("_Color", color * glowingValue);
		gameObject.renderer.material.SetTexture("_MainTex", weaponZoneTexture);
		if(isFadeOut)
		{
			glowingValue -= Time.deltaTime * glowingSpeed;
			if(glowingValue <= 0.3f)
			{
				glowingValue = 0.3f;
				isFadeOut = false;
			}
		}
		else
		{
			glowingValue += Time.deltaTime * glowingSpeed;
			if(glowingValue >= 1)
			{
				glowingValue = 1;
				isFadeOut = true;
			}
		}
	}
}
