/*
 * Holds one enemy's state in public fields, with getters and setters that read or overwrite them
 * directly and make no checks.
 */
using UnityEngine;

public class EnemyBean
{
	public int type;
	public Vector3 position;
	public Vector2 fireDirection;
	public int id;
	public float healthRatio;
	public float idleTime;
	public bool isDead;
	public int numberOfDeath;
	public float yRot;
	
	/// <summary>
	/// A new enemy starts at full health ratio 1.0, type 0, idle time -4 and the origin, with
	/// isDead false.
	/// </summary>
	public EnemyBean (int id)
	{
		healthRatio = 1.0F;
		this.id = id;
		this.idleTime = -4;
		this.type = 0;
		position = new Vector3 ();
	}

	public void setPosition(Vector3 pos) {
		position = pos;
	}
	
	public void setType(int type) {
		this.type = type;
	}
	
	public void setFireDirection(Vector2 fDir) {
		fireDirection = fDir;
	}

	public void setHealthRatio(float h) {
		healthRatio = h;
	}
	
	public void setYRotation(float r) {
		yRot = r;
	}
	
	public Vector3 getPosition(){
		return position;
	}
	
	public int getType(){
		return type;
	}
	
	public Vector2 getFireDirection(){
		return fireDirection;
	}
	
	public float getHealthRatio() {
		return healthRatio;
	}
	
	public float getYRotation() {
		return yRot;
	}
}
