/*
 * Holds one player's state in public fields with plain getters and setters; only the score is
 * private, and it changes only through addScore and setScore.
 */
using UnityEngine;


public class PlayerBean
{
    public float idleTime;
    public int playerId;
    public string playerName;
    public Vector3 position;
    public Vector2 fireDirection;
    public Vector2 movingAction;
    public bool isDead;
    public bool justCreated;
    public float healthRatio;
	private short playerScore;
	
	/// <summary>
	/// A new player starts flagged justCreated with idle time -4; healthRatio is left at 0, unlike
	/// EnemyBean, which starts at 1.0.
	/// </summary>
	public PlayerBean (int playerId, string name)
	{
		this.playerName = name;
		this.playerId = playerId;
	    this.idleTime = -4;
	    this.position = new Vector3();
	    this.fireDirection = new Vector2();
	    this.movingAction = new Vector2();
		this.justCreated = true;
	}
	
	public void setPosition(Vector3 pos) {
		position = pos;
	}
	
	public void setFireDirection(Vector2 fDir) {
		fireDirection = fDir;
	}
	
	public void setMovingAction(Vector2 mAction) {
		// Any movement input resets the idle time to 0; no other setter touches it.
		this.idleTime = 0;
		movingAction = mAction;
	}
	
	public void setPlayerName(string name) {
		playerName = name;
	}
	
	public void setHealthRatio(float ratio) {
		healthRatio = ratio;
	}
	
	public void addScore(short score) {
		// The short sum wraps in an unchecked context, so 32767 plus 1 becomes -32768.
		this.playerScore += score;
	}
	
	public void setScore(short score) {
		this.playerScore = score;
	}
	
	public short getScore() {
		return this.playerScore;
	}
	
	public Vector3 getPosition(){
		return position;
	}
	
	public Vector2 getFireDirection(){
		return fireDirection;
	}
	
	public Vector2 getMovingAction() {
		return movingAction;
	}
	
	public string getPlayerName() {
		return playerName;
	}
	
	public float getHealthRatio() {
		return healthRatio;
	}
}
