/*
 * Implements an on-screen virtual joystick drawn with immediate-mode GUI. The owner calls
 * setDimention to place it, then calls Update each frame to claim a finger inside touchingZone and
 * follow it, and draw from OnGUI to render the outer circle, the knob and the label. Touch
 * positions are flipped to GUI coordinates (y down), and controlDirection is a unit vector with y
 * flipped back up, or zero when no finger holds it.
 */
using UnityEngine;

public class DirectionControl {

	public Texture2D blueCircleTex;
	public Texture2D redCircleTex;
	
	Vector2 controlSize;
	Vector2 controllPosition;
	
	Vector2 drawingPosition;
	
	Vector2 smallCircleSize;
	Vector2 smallCirclePosition;

	public Vector2 controlDirection;

	int currentFingerId;
	bool isTouchControles;

	Rect touchingZone;

	float opacity;
	float generalOpacity;

	bool firstTouch;

	string name;

	GUIStyle font1;

	public DirectionControl(Texture2D blueCircleTex, Texture2D redCircleTex, Rect touchingZone) {

		font1 = new GUIStyle();
		font1.normal.textColor = Color.white;
		font1.alignment = TextAnchor.MiddleCenter;
		font1.fontSize = 30;		

		this.touchingZone = touchingZone;
		this.blueCircleTex = blueCircleTex;
		this.redCircleTex = redCircleTex;
		opacity = 0.5f;

		// Only at wave counter zero does the control start fully visible with its label;
		// generalOpacity then fades by 0.1 per second while the control is held.
		if (EnemyEmitter.waveCounter == 0)
			generalOpacity = 1f;
	}

	public void draw() {
		GUI.color = new Color (1f, 1f, 1f, opacity + generalOpacity);
		if (opacity + generalOpacity > 0) {
			int x = (int)(controllPosition.x - controlSize.x/2);
			int y = (int)(controllPosition.y - controlSize.y/2);
			// The name label sits 50 pixels above the outer circle.
			if (generalOpacity > 0f)
				GUI.Box (new Rect (x, y-50, controlSize.x, 50), name, font1);
		
			GUI.DrawTexture(new Rect(x,y,(int)controlSize.x,(int)controlSize.y),blueCircleTex);
		
			x = (int)(smallCirclePosition.x - smallCircleSize.x/2);
			y = (int)(smallCirclePosition.y - smallCircleSize.y/2);
		
			GUI.DrawTexture(new Rect(x,y,(int)smallCircleSize.x,(int)smallCircleSize.y),redCircleTex);
		}
	}

	public void setDimention(Vector2 position,Vector2 size) {
		controlSize = size;
		controllPosition = position;
		drawingPosition = position;
		controlDirection = new Vector2(0,0);
		
		smallCirclePosition = controllPosition;
		smallCircleSize = controlSize * 0.5f;
	}

	public void setName(string name){
		this.name = name;
	
	}

	public void Update() {

		if (isTouchControles) {
			firstTouch = true;
			if (opacity < 0.5f)
				opacity += Time.deltaTime;
			else
				opacity = 0.5f;
			if (generalOpacity > 0f)
				generalOpacity -= Time.deltaTime * 0.1f;
			else
				generalOpacity = 0f;

		} else
		if (firstTouch) {
			if (opacity > 0.3f)
				opacity -= Time.deltaTime;
			else
				opacity = 0.3f;
		}

		// A finger is claimed only when none is held; the first touch strictly inside touchingZone
		// wins, and its fingerId is followed even if it leaves the zone.
		if (!isTouchControles) {
			for (int i = 0;i < Input.touches.Length;i ++) {
			
				Vector2 touchPosition = Input.touches[i].position;
				touchPosition.y = Screen.height - touchPosition.y;
			
				if(touchPosition.x > touchingZone.x && touchPosition.x < touchingZone.x + touchingZone.width &&
													touchPosition.y > touchingZone.y && touchPosition.y < touchingZone.y + touchingZone.height){
					currentFingerId = Input.touches[i].fingerId;
					isTouchControles = true;
					break;
				}
			}
		}
	
		bool touchControllesExist = false;

		if (isTouchControles)
		for (int i = 0;i < Input.touches.Length;i ++) {
			if (Input.touches[i].fingerId != currentFingerId)
				continue;
		
		
			Vector2 touchPosition = Input.touches[i].position;
			touchPosition.y = Screen.height - touchPosition.y;
			Vector2 touchDirection = touchPosition - controllPosition;
			
			float touchMagnitude = touchDirection.magnitude;
			touchDirection.Normalize();

			// The knob is clamped to the outer radius; e.g. with size 200, a touch 150 pixels from
			// centre puts the knob 100 pixels out.
			if (touchMagnitude > controlSize.x/2)
				touchMagnitude = controlSize.x/2;
			smallCirclePosition = controllPosition + touchDirection * touchMagnitude;

			touchControllesExist = true;

			touchDirection.y = -touchDirection.y;
			// Inside the dead zone of one sixth of the width, controlDirection keeps its previous
			// value; only a released finger zeroes it.
			if (touchMagnitude > controlSize.x/6)
				controlDirection = touchDirection ;			
			break;
		}

		// The tracked finger was not found this frame, so release it and recentre the knob.
		if (!touchControllesExist) {
			currentFingerId = -1;
			isTouchControles = false;
			smallCirclePosition = controllPosition;
			controlDirection = new Vector2(0,0);
		}
	}
	
}
