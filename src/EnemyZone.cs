/*
 * Tints a marker under an enemy by the parent's health: green above 0.7, yellow above 0.3, and red
 * otherwise.
 */
using UnityEngine;

public class EnemyZone : MonoBehaviour {
    private Damage damage;
    public Texture2D enemyTexture;
	// Use this for initialization
    
	void Start () {
        damage = transform.parent.GetComponent<Damage>();
        // Opaque blue until the first Update, which overrides it whenever the parent has a Damage
        // component.
        gameObject.renderer.material.SetColor("_Color", new Color(0, 0,1, 1));
	}
	
	// Update is called once per frame
	void Update () {
        if (damage != null)
        {
            // A healthRatio of 0.5 fails this test and passes the next, giving yellow; exactly 0.7
            // gives yellow and exactly 0.3 gives red.
            if (damage.healthRatio > 0.7)
            {
                gameObject.renderer.material.SetColor("_Color", new Color(0, 1, 0, 0.6f));
            }
            else if (damage.healthRatio > 0.3)
            {
                gameObject.renderer.material.SetColor("_Color", new Color(1, 1, 0, 0.6f));
            }
            else
            {
                gameObject.renderer.material.SetColor("_Color", new Color(1, 0, 0, 0.6f));
            }
            gameObject.renderer.material.SetTexture("_MainTex", enemyTexture);
        }
	}
}
