using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
public class smoothCamera : MonoBehaviour {

    // The target we are following
	public Transform target;
	/// <summary>
	/// Null until Start has run.
	/// </summary>
	public static smoothCamera Instance;
    // The distance in the x-z plane to the target
    public float distance = 5.0f;
    // the height we want the camera to be above the target
    public float height = 5.0f;

    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

	void Start(){
		Instance = this; 
	}
	
	void LateUpdate ()
    {
		// Without a target, it searches each frame for the object tagged "TankerPlayer" whose id
		// matches the local player, then returns. Following starts on the next frame.
		if(!target)
		{
			GameObject[] playerList = GameObject.FindGameObjectsWithTag("TankerPlayer"); 
			for(int i  = 0 ; i < playerList.Length ; i ++)
			{
				Player player = playerList[i].GetComponent<Player>();
				if(player != null && player.getPlayerId() == GameVariables.playerId)
				{
					target = playerList[i].transform;
					break;
				}
			}
			return;
		}
		float currentRotationAngle = target.eulerAngles.y;
		float currentHeight = target.position.y + height;

        // Damp the rotation around the y-axis
		float wantedRotationAngle = transform.eulerAngles.y;
		float wantedHeight = transform.position.y;
        // Moves damping times deltaTime of the remaining gap. With damping 3 at 60 fps, that is 5%
        // per frame.
        wantedRotationAngle = Mathf.LerpAngle(wantedRotationAngle, currentRotationAngle, rotationDamping * Time.deltaTime);
		wantedHeight = Mathf.Lerp(wantedHeight, currentHeight, heightDamping * Time.deltaTime);
        // Convert the angle into a rotation

		Quaternion currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);
        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
		transform.position = target.position;
		// With yaw 0 and distance 5, the camera sits 5 units along -z from the target.
		transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
        Vector3 pos = transform.position;
        pos.y = wantedHeight;
        transform.position = pos;

        // Always look at the target
        transform.LookAt(target);
    }
}
