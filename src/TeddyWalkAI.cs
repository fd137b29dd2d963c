/*
 * Drives the parent's NavMeshAgent from the phase of the idle animation and writes this object's
 * icon and health ratio to MainGUI every frame.
 */
using UnityEngine;

public class TeddyWalkAI : MonoBehaviour {

	private float blend;
	private Damage damage;
	/// <summary>
	/// Keeps 18 when the parent has no NavMeshAgent; otherwise Start replaces it with the agent's
	/// starting speed.
	/// </summary>
	private float maxacc = 18f;
	private bool isWalking;
	
	public Texture2D icon;

	void Start () {
		var agent = transform.parent.GetComponent<NavMeshAgent> ();
		if (agent != null) {
			maxacc = agent.speed;
		}
		damage = gameObject.GetComponent<Damage> ();
		isWalking = true;
	}

	public void setElectricityAttack(){
		isWalking = false;
	}

	public void setNormalMood(){
		isWalking = true;
	}

	void Update () {
		// Blend walk-anim
		if (isWalking) {
			// Takes the fractional cycle: time 5.3 over length 2 gives 2.65, reduced to 0.65, so
			// blend is 0 and the agent moves only during the first 40% of each cycle.
			float walkValue = animation ["idle"].time / animation ["idle"].length;
			walkValue -= (int)walkValue;
			if (walkValue >= 0.0f && walkValue <= 0.4f) {
				blend = 1.0f;
			}
			else {
				blend = 0.0f;
			}
			
			var agent = transform.parent.GetComponent<NavMeshAgent> ();
			if (agent != null) {
				agent.speed = maxacc * blend;
				agent.acceleration = maxacc;
			}
		} else {
			// After setElectricityAttack, the agent stays stopped until setNormalMood resumes
			// walking.
			var agent = transform.parent.GetComponent<NavMeshAgent> ();
			if (agent != null) {
				agent.speed = 0.0f;
			}
		}
		// Draw GUI
		if (damage != null) {
			MainGUI.enemyIcon = icon;
			MainGUI.mainEnemyRatio = damage.healthRatio;
		}
	}

	void OnDestroy(){
		// Clears the GUI values that Update sets every frame.
		MainGUI.enemyIcon = null;
		MainGUI.mainEnemyRatio = 0f;
	}
}
