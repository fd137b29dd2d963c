/*
 * Drives the local player in a solo game. Start switches to solo mode, creates the player under
 * the display name and records its id. Each frame, LateUpdate turns arrow keys into a movement
 * direction and the mouse into a firing direction, then writes both into that player's PlayerBean
 * in SharedData for other components to read.
 */
using UnityEngine;

public class Controller : MonoBehaviour {
	int playernamecount;
	// Use this for initialization
    void Start()
    {
		GameVariables.gameMode = GameVariables.GameMode.SoloGame;
        playernamecount = 0;
        movingDirection = new Vector2();
        firingDirection = new Vector2();

		GameVariables.playerId = 0;
		GameVariables.isOnRAIT = true;
		PlayersGenerator generator = PlayersGenerator.getPlayerGenerator();
		string playerName = Settings.playerDisplayName;
		// An empty display name is replaced with a placeholder, so the player is still created.
		if(playerName == string.Empty)
			playerName = "Un Known";
		int playerId = generator.createPlayer(playerName);
		// Other components, such as GunDirection and the camera, find the local player through
		// this id.
		GameVariables.playerId = playerId;
		Level.gameState = Level.GameState.Started;
		GUI_Controls.activeController = false;
		
    }
    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 100, 100), movingDirection.ToString());
    }

    Vector2 movingDirection ;
    Vector2 firingDirection;
    bool isFiring = false;

    // Update is called once per frame
    void LateUpdate()
    {
		Level.gameState = Level.GameState.Started;
        //Unit test
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            PlayersGenerator.getPlayerGenerator().createPlayer("Player" + playernamecount);
            playernamecount++;
        }

		// When both keys of an axis are held, Up beats Down and Right beats Left.
		if (Input.GetKey(KeyCode.UpArrow))
		{
			movingDirection.y = 1;
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			movingDirection.y = -1;
		}
        else
        {
            movingDirection.y = 0;
        }

		if (Input.GetKey(KeyCode.RightArrow))
		{
			movingDirection.x = 1;
		}
		else if (Input.GetKey(KeyCode.LeftArrow))
		{
			movingDirection.x = -1;
		}
        else
        {
            movingDirection.x = 0;
        }

        if (Input.GetMouseButton(0))
        {
            // The firing direction points from the screen centre to the mouse. For example, the
            // mouse at (1060,540) on a 1920x1080 screen gives (100,0), which normalizes to (1,0).
            firingDirection = new Vector2(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y- Screen.height / 2);
            firingDirection.Normalize();
        }
		else
		{
			// A zero vector means "not firing", and GunDirection leaves the gun's rotation alone
			// when it receives one.
			firingDirection = new Vector2(0, 0);
		}

		// Holding W replaces the arrow-key movement with the direction toward the mouse.
		if(Input.GetKey(KeyCode.W))
		{
			movingDirection = new Vector2(Input.mousePosition.x - Screen.width/2, Input.mousePosition.y- Screen.height/2);
			movingDirection.Normalize();
				
		}
		
		SharedData sharedData = SharedData.getSharedData();
		PlayerBean playerBean = sharedData.getPlayerBean(GameVariables.playerId);
		// The bean can be null until the player is registered in SharedData, so input is dropped
		// on those frames.
		if(playerBean != null)
		{
			// Normalizing keeps diagonal speed the same. For example, (1,1) becomes about
			// (0.707,0.707).
			playerBean.setMovingAction(movingDirection.normalized );
			playerBean.setFireDirection(firingDirection);
		}
	
    }

    void OnMouseDown()
    {
    }
}
