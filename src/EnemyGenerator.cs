/*
 * Spawns enemy prefabs and registers each one in SharedData under a numeric id. The first
 * createEnemy picks the id itself, reusing the lowest free id before issuing a new one, and the
 * second takes an id chosen by the caller. Both parent the new enemy under the object named ARIT
 * and strip its EnemyZone child unless showEnemyZone is set.
 */
using UnityEngine;

public class EnemyGenerator : MonoBehaviour {

    public GameObject[] enenmyPrefabs;
    /// <summary>
    /// Last constructed instance, returned by getEnemyGenerator.
    /// </summary>
    private static EnemyGenerator _enemyGenerator;
    /// <summary>
    /// Next id not yet handed out; ids below it may be free again once their beans are removed.
    /// </summary>
    public int nextEnemyId;
    /// <summary>
    /// Compared against maxEnemiesValues before spawning; neither createEnemy changes it.
    /// </summary>
    public static int enemiesValues = 0;
    public static bool showEnemyZone = false;

    public static int maxEnemiesValues = 20;
	// Use this for initialization
    public EnemyGenerator()
    {
        nextEnemyId = 1;
        _enemyGenerator = this;
    }
    
	void Start () {
	    
	}

    public static EnemyGenerator getEnemyGenerator()
    {
        if (_enemyGenerator == null)
        {
            _enemyGenerator = new EnemyGenerator();
        }
        return _enemyGenerator;
    }

    /// <summary>
    /// ignor skips the enemy cap. Returns the new id, or -1 when the cap is reached or no id is
    /// left.
    /// </summary>
    public int createEnemy(int type,Vector3 position ,bool ignor)
    {

        SharedData sharedData = SharedData.getSharedData();
        //check for reusable id
        int reusableID = -1;
        // Finds the lowest id below nextEnemyId that has no bean. nextEnemyId starts at 1, so the
        // first call finds id 0 free and uses it without incrementing; the second finds 0 taken,
        // uses 1 and raises nextEnemyId to 2.
        for (int i = 0; i < nextEnemyId; i++)
        {
            if (!sharedData.enemiesBeans.ContainsKey(i))
            {
                reusableID = i;
                break;
            }
        }
        //check that is for ignorance
        if (!ignor && GameVariables.gameMode != GameVariables.GameMode.ClientGame && enemiesValues >= maxEnemiesValues)
        {
            // The cap is checked after the id search and is skipped in client mode or when ignor
            // is true.
            return -1;
        }
        //maximum of enemies id
        if (nextEnemyId > 255 && reusableID == -1)
        {
            // Ids run from 0 to 255: once 255 has been issued nextEnemyId is 256, and after that
            // only a freed id can be used.
            return -1;
        }

      // type indexes enenmyPrefabs directly and is also stored in the bean.
      GameObject  enemy = (GameObject)Instantiate(enenmyPrefabs[type], position, Quaternion.identity);
        Enemy enemyScript = enemy.GetComponent<Enemy>();
        if (reusableID != -1)
        {
            sharedData.addEnemyBean(reusableID);
            enemyScript.setId(reusableID);
            EnemyBean bean = sharedData.getEnemyBean(reusableID);
            bean.setPosition(position);
            bean.setType(type);
        }
        else
        {
            sharedData.addEnemyBean(nextEnemyId);
            enemyScript.setId(nextEnemyId);
            EnemyBean bean = sharedData.getEnemyBean(nextEnemyId);
            bean.setPosition(position);
            bean.setType(type);
            nextEnemyId++;
        }
        enemy.transform.parent = GameObject.Find("ARIT").transform;
        // Without showEnemyZone, the child carrying EnemyZone (the health-colored marker) is
        // destroyed.
        if (!showEnemyZone)
        {
            EnemyZone zone = enemy.GetComponentInChildren<EnemyZone>();
            if (zone != null)
            {
                Destroy(zone.gameObject);
            }
        }
        return enemyScript.getId();
    }
    /// <summary>
    /// Uses the given id as is, with no free-id search or range check, and leaves nextEnemyId
    /// unchanged. Returns that id, or -1 when ignor is true outside client mode and enemiesValues
    /// exceeds maxEnemiesValues.
    /// </summary>
    public int createEnemy(int type,int id, Vector3 position,bool ignor)
    {
        if (ignor && GameVariables.gameMode != GameVariables.GameMode.ClientGame && enemiesValues > maxEnemiesValues)
        {
            return -1;
        }

        GameObject enemy = (GameObject)Instantiate(enenmyPrefabs[type], position, Quaternion.identity);
        SharedData sharedData = SharedData.getSharedData();
        sharedData.addEnemyBean(id);
        EnemyBean bean = sharedData.getEnemyBean(id);
        bean.setPosition(position);
        bean.setType(type);
        Enemy enemyScript = enemy.GetComponent<Enemy>();
        enemyScript.setId(id);
        enemy.transform.parent = GameObject.Find("ARIT").transform;
        enemy.transform.position = position;
        if (!showEnemyZone)
        {
            EnemyZone zone = enemy.GetComponentInChildren<EnemyZone>();
            if (zone != null)
            {
                Destroy(zone.gameObject);
            }
        }
        return enemyScript.getId();
    }

	// Update is called once per frame
	void Update () {
	
	}
}
