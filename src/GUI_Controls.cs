/*
 * Creates two virtual joysticks, movement on the left and firing on the right, and each frame
 * turns their screen directions into ground-plane directions relative to the main camera. It
 * publishes them in static fields and passes them to the local player, and while activeController
 * is false the player gets zero for both.
 */
using UnityEngine;
using System;

public class GUI_Controls : MonoBehaviour {

	public Texture2D blueCircleTex;
	public Texture2D redCircleTex;
	public Texture2D blueCircleTex2;

	Camera ARCamera;

	public static Vector2 movingDirection = new Vector2(0,0);
	public static Vector2 firingDirection = new Vector2(0,0);
	
	private DirectionControl movingControl;
	private DirectionControl fireControl;

	public static bool activeController = false;

	void OnGUI(){
		if (movingControl != null)
			movingControl.draw();
		if (fireControl != null)
			fireControl.draw();

	}
	void Start () {

		movingControl = new DirectionControl(blueCircleTex,redCircleTex,new Rect(0,0,Screen.width*0.4f,Screen.height));
		// The fire zone starts at 60% of the width and is half the width wide, so it runs past the
		// right edge; the movement zone covers the left 40%.
		fireControl = new DirectionControl(blueCircleTex2,redCircleTex,new Rect(Screen.width*0.6f,0,Screen.width/2,Screen.height));

		// Both controls are squares of 35% of screen height, centred on the screen edges
		// horizontally and one size above the bottom vertically.
		Vector2 size = new Vector2(Screen.height*0.35f,Screen.height*0.35f);

		fireControl.setDimention(new Vector2(Screen.width-size.x/2,Screen.height-size.y),size);
		fireControl.setName("Shoot");
		movingControl.setDimention(new Vector2(size.x/2,Screen.height-size.y),size);
		movingControl.setName("Move");
		activeController = true;
	}
	
	// Update is called once per frame
	void Update () {
		SharedData sharedData = SharedData.getSharedData();
		PlayerBean player = sharedData.getPlayerBean(GameVariables.playerId);

		if (!activeController) {
			if (player != null) {
				player.setMovingAction(new Vector2(0,0));
				player.setFireDirection(new Vector2(0,0));
			}
			return;
		}

		if (movingControl != null)
			movingControl.Update();
		if (fireControl != null)
			fireControl.Update();

		ARCamera = Camera.main;

		Vector2 xzProjection = new Vector2(ARCamera.transform.forward.x,ARCamera.transform.forward.z);
		xzProjection.Normalize();

		Vector2 controlDirection;
		float x,z;

		controlDirection = movingControl.controlDirection;

		// Rotates the stick vector by the camera's forward flattened onto the ground, so stick up
		// maps to camera forward; e.g. forward (0,1) and stick (1,0) give (1,0).
		x = controlDirection.y* xzProjection.x + controlDirection.x * xzProjection.y;
		z = - controlDirection.x * xzProjection.x + controlDirection.y * xzProjection.y;

		movingDirection = new Vector2(x,z);

		controlDirection = fireControl.controlDirection;

		x = controlDirection.y* xzProjection.x + controlDirection.x * xzProjection.y;
		z = - controlDirection.x * xzProjection.x + controlDirection.y * xzProjection.y;

		firingDirection = new Vector2(x,z);

		if (player != null) {
			player.setMovingAction(movingDirection);
			player.setFireDirection(firingDirection);
		}
	}
}
