/*
 * Adds enemyValue to the shared EnemyGenerator.enemiesValues total while the enemy exists, and
 * removes it on destruction. On destruction it also drops this enemy's entry from SharedData by
 * id.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public int enemyValue = 0;
    private int type;
    private int id;
    public void setType(int type)
    {
        this.type = type;
    }
    public int getType()
    {
        return type;
    }
    public void setId(int id)
    {
        this.id = id;
    }
    public int getId()
    {
        return id;
    }
	// Use this for initialization
	void Start () 
    {
        EnemyGenerator.enemiesValues += enemyValue;
	}
    /// <summary>
    /// setId must have been called beforehand, or the entry removed from SharedData is the one for
    /// id 0.
    /// </summary>
    void OnDestroy()
    {
        EnemyGenerator.enemiesValues -= enemyValue;
        SharedData sd = SharedData.getSharedData();
        sd.removeEnemyBean(id);
    }
	// Update is called once per frame
	void Update () 
    {

	}
}
