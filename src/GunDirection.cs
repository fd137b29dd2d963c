/*
 * Each frame, turns this object, a child of a Player, to face its owner's fire direction read from
 * SharedData. The 2D direction (x,y) is mapped to the ground plane as (x,0,y), so (0,1) faces
 * world +z.
 */
using UnityEngine;

public class GunDirection : MonoBehaviour {
	Vector2 fireDiretion ;
	// Use this for initialization
    void Start()
    {
		fireDiretion =  new Vector2();
    }
	
	// Update is called once per frame
    void Update()
    {
		SharedData sharedData = SharedData.getSharedData();
		Player player = transform.parent.GetComponent <Player>();
		PlayerBean playerBean = sharedData.getPlayerBean(player.getPlayerId());
		if(playerBean == null)
			return;
		
		fireDiretion = playerBean.getFireDirection();
		// A zero direction means "not firing" and keeps the last rotation. LookAt would have no
		// direction to face anyway.
		if (fireDiretion.sqrMagnitude != 0)
		{
			var ft = new Vector3(fireDiretion.x, 0,fireDiretion.y );
			transform.LookAt(transform.position + ft);
		}
    }
}
