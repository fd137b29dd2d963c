/*
 * Fires enemy bullets at a fixed reload interval along a direction stored in the enemy's shared
 * EnemyBean. The host computes that direction each frame from the parent's EnemyAI target, and
 * clients only read it, so both sides shoot along the same line. The script sits on a child of the
 * object holding Enemy and EnemyAI.
 */
using UnityEngine;

public class EnemyFireScript : MonoBehaviour {
    public GameObject bullet;
    public float reloadTime;
    private GameObject currentGunParticles;
    private float tempTime;
    /// <summary>
    /// Compared with a squared distance, so a range of 20 units is entered as 400.
    /// </summary>
    public float sqrShotingDistance;
	// Use this for initialization
	void Start () {
        tempTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
        SharedData sharedData = SharedData.getSharedData();
        Enemy enemy = transform.parent.GetComponent<Enemy>();
        EnemyBean eBean = sharedData.getEnemyBean(enemy.getId());
        if (eBean == null)
        {
            return;
        }
        if (GameVariables.gameMode != GameVariables.GameMode.ClientGame)
        {
            EnemyAI eScript = transform.parent.GetComponent<EnemyAI>();
            
            Vector3 ep = eScript.target - gameObject.transform.position;
            if (ep.sqrMagnitude > sqrShotingDistance)
            {
                // Out of range, a zero direction tells every side not to shoot.
                eBean.setFireDirection(new Vector2(0, 0));
                
            }
            else
            {
                Vector3 normalizedDirection = ep.normalized;
                // The y part is dropped, so the stored direction is the horizontal part of the
                // aim.
                eBean.setFireDirection(new Vector2(normalizedDirection.x, normalizedDirection.z));
               
            }
        }
       
            Vector2 direction = eBean.getFireDirection();
        
        if (tempTime <= 0)
        {
            // The reload timer restarts even when nothing is fired, so a shot can come up to one
            // reloadTime after the enemy gets in range.
            tempTime = reloadTime;
            if (direction.sqrMagnitude != 0)
            {
                Vector3 dir = new Vector3(direction.x, 0, direction.y);
                GameObject b = (GameObject)Instantiate(bullet, transform.position, Quaternion.LookRotation(dir));
                EnemyBullet eb = b.GetComponent<EnemyBullet>();
                eb.direction = dir;
                // Bullets are parented under the object named ARIT, as spawned enemies are.
                b.transform.parent = GameObject.Find("ARIT").transform;
            }
        }
        tempTime -= Time.deltaTime;
	}
}
