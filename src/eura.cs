/*
 * Moves the object in a circle around the world Y axis at 30 units per second, chasing a target
 * that advances one degree each time it is reached, and turns it to face its motion.
 */
using UnityEngine;

public class eura : MonoBehaviour {
	
	private Vector3 initialPosition;
	private Vector3 targetPosition;
	private float speed;
	private float angel;
	
	void Start()
	{
		transform.parent = GameObject.Find("ARIT").transform;
		
		initialPosition = new Vector3(0, 30, 200);
		targetPosition = initialPosition;
		transform.position = initialPosition;
		
		transform.Rotate(new Vector3(0, 0, 30));
				
		speed = 30;
	}
	
	void Update ()
	{
		float time = Time.deltaTime;
		
		Vector3 position = transform.position;
		
		// At radius 200 one degree is about 3.5 units, so each step takes about 0.12 s.
		if((targetPosition - position).magnitude < time * speed){
			
			if(angel > 360)
				angel -= 360;
			
			angel ++;
			targetPosition = Quaternion.Euler(0, angel, 0) * initialPosition;			
		}
		else{
			
			Vector3 dir = (targetPosition - position).normalized;
			transform.LookAt(transform.position + dir);
			transform.position += dir * time * speed;
						
		}
	}
}
