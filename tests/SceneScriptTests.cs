// The small scene scripts that no object of the example's scenes carries, each on a bare object.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its objects inside a using block on a new Game, drives frames, clicks and keys
/// through that Game, and then checks what the scene scripts left in the objects, the static game
/// variables or SharedData.
/// </summary>
public class SceneScriptTests
{
	/// <summary>Draws a menu screen once a frame, as the screens' owners do.</summary>
	class ScreenHost : MonoBehaviour
	{
		/// <summary>
		/// Must be set before the first frame runs, because OnGUI calls draw on it without checking
		/// for null.
		/// </summary>
		public Menu screen;
		void OnGUI() { screen.draw(); }
	}

	/// <summary>
	/// Builds a tagged tank with Damage and a Player of the given id, and registers a SharedData
	/// bean under the same id named "ann", so a script that looks up beans by player id finds one.
	/// </summary>
	static GameObject Tank(int id)
	{
		GameObject tank = new GameObject("Tank");
		tank.tag = "TankerPlayer";
		tank.AddComponent<Damage>();
		tank.AddComponent<Player>().setPlayerId(id);
		SharedData.getSharedData().addPlayerBean(id, "ann");
		return tank;
	}

	[Fact]
	public void ControllerMakesAPlayerAndAimsItsBeanWithTheMouse()
	{
		using (Game game = new Game())
		{
			new GameObject("ARIT");
			GameObject tank = new GameObject("Tank");
			tank.AddComponent<Player>();
			tank.AddComponent<Damage>();
			tank.SetActive(false);
			new GameObject("LevelContent").AddComponent<PlayersGenerator>().playerPrefab = tank;
			new GameObject("Controller").AddComponent<Controller>();
			game.Frames(1);
			// A single frame is expected to set the local player id to 0 and the level state to
			// Started.
			Assert.Equal(0, GameVariables.playerId);
			Assert.Equal(Level.GameState.Started, Level.gameState);
			// The click is offset (100, 0) from the screen centre, and the expected fire direction
			// (1, 0) is that offset scaled to unit length.
			game.Click(Screen.width / 2 + 100, Screen.height / 2);
			Assert.Equal(new Vector2(1, 0), SharedData.getSharedData().getPlayerBean(0).getFireDirection());
			// The plus key is expected to add a second bean at id 1, with the name checked below.
			game.Key(KeyCode.KeypadPlus);
			Assert.Equal("Player0", SharedData.getSharedData().getPlayerBean(1).getPlayerName());
			// The local player keeps the input after a player is added, and arrow keys move it.
			game.Click(Screen.width / 2, Screen.height / 2 - 100);
			// A click 100 pixels above the centre in click coordinates is expected to give (0, 1),
			// so the vertical sign is flipped between clicks and fire directions.
			Assert.Equal(new Vector2(0, 1), SharedData.getSharedData().getPlayerBean(0).getFireDirection());
			game.Key(KeyCode.RightArrow);
			Assert.Equal(new Vector2(1, 0), SharedData.getSharedData().getPlayerBean(0).getMovingAction());
		}
	}

	[Fact]
	public void SmoothCameraFollowsTheLocalTankFromBehindAndLooksAtIt()
	{
		using (Game game = new Game())
		{
			// The local id is 3, so the tank with id 2, far off at x = -50, is the one the camera
			// must ignore.
			GameVariables.playerId = 3;
			Tank(2).transform.position = new Vector3(-50, 0, 0);
			Tank(3).transform.position = new Vector3(10, 0, 10);
			smoothCamera camera = new GameObject("Camera").AddComponent<smoothCamera>();
			game.Frames(2);
			// Tank 3 stands at (10, 0, 10), so x = 10 and z = 5 put the camera 5 units behind it
			// along z, and the dot product near 1 shows it faces the tank.
			Assert.Equal(10, camera.transform.position.x, 3);
			Assert.Equal(5, camera.transform.position.z, 3);
			Assert.True(camera.transform.position.y > 0 && camera.transform.position.y < 5);
			Assert.Equal(1, Vector3.Dot(camera.transform.forward, (new Vector3(10, 0, 10) - camera.transform.position).normalized), 3);
		}
	}

	[Fact]
	public void EuraCirclesTheFieldUnderArit()
	{
		using (Game game = new Game())
		{
			GameObject arit = new GameObject("ARIT");
			eura ship = new GameObject("Eura").AddComponent<eura>();
			game.Frames(100);
			Vector3 p = ship.transform.position;
			Assert.Same(arit.transform, ship.transform.parent);
			// After 100 frames the ship is expected to be at height 30 and 200 units from the
			// origin in the x-z plane.
			Assert.Equal(30, p.y, 3);
			Assert.Equal(200, new Vector2(p.x, p.z).magnitude, 0);
			Assert.True(p.x > 50);
		}
	}

	[Fact]
	public void EuraScriptFliesStraightAtItsTargetLaunchesRocketsInRangeAndIsGoneFarBeyondIt()
	{
		using (Game game = new Game())
		{
			GameObject rocket = new GameObject("Rocket");
			rocket.SetActive(false);
			EuraScript eura = new GameObject("Eura").AddComponent<EuraScript>();
			eura.rockt = rocket;
			// At speed 1000, the expected 20 units after one frame equal 1000 times a 0.02-second
			// frame.
			eura.speed = 1000;
			eura.setHitingTarget(new Vector3(0, 0, -100));
			game.Frames(1);
			Assert.Equal(new Vector3(0, 0, -20), eura.transform.position);
			// The inactive rocket is the prefab; a clone is expected only from the second frame
			// on.
			Assert.Null(GameObject.Find("Rocket(Clone)"));
			game.Frames(1);
			Assert.NotNull(GameObject.Find("Rocket(Clone)"));
			// Until polls for up to 100 frames; the destroyed component compares as false through
			// Unity's bool overload. At 20 units a frame, 50 frames is 1000 units, ten times the
			// distance to the target.
			Assert.True(game.Until(() => !eura, 100));
			Assert.True(Engine.FrameCount > 50);
		}
	}

	[Fact]
	public void AntennaTurnsItsSpeedInRadiansEveryFrameEvenWhilePaused()
	{
		using (Game game = new Game())
		{
			antenarotate antenna = new GameObject("Antenna").AddComponent<antenarotate>();
			antenna.rotationSpeed = 0.1f;
			// With the time scale at 0, three frames of 0.1 radians are still expected to add up
			// to 0.3 radians, and eulerAngles reports that in degrees.
			Time.timeScale = 0;
			game.Frames(3);
			Assert.Equal(0.3f * Mathf.Rad2Deg, antenna.transform.eulerAngles.y, 2);
		}
	}

	[Fact]
	public void CubeMovesUnderAritOnlyWhenThereIsOne()
	{
		using (Game game = new Game())
		{
			Cube alone = new GameObject("Cube").AddComponent<Cube>();
			game.Frames(1);
			// With no ARIT object present, the cube is expected to stay unparented.
			Assert.Null(alone.transform.parent);
			GameObject arit = new GameObject("ARIT");
			Cube cube = new GameObject("Cube").AddComponent<Cube>();
			game.Frames(1);
			Assert.Same(arit.transform, cube.transform.parent);
		}
	}

	[Fact]
	public void BoundedAreaPutsItsTextureOnItsRenderer()
	{
		using (Game game = new Game())
		{
			GameObject area = new GameObject("Area");
			Renderer renderer = area.AddComponent<Renderer>();
			BoundedArea bounded = area.AddComponent<BoundedArea>();
			game.Frames(1);
			Assert.Null(renderer.material.mainTexture);
			bounded.boundedAreaTexture = new Texture2D(4, 4);
			// The texture is checked only after a further frame, so it is expected to reach the
			// renderer during a frame, not on assignment.
			game.Frames(1);
			Assert.Same(bounded.boundedAreaTexture, renderer.material.mainTexture);
		}
	}

	[Fact]
	public void DestroyingPreventerKeepsItsObjectAcrossSceneLoads()
	{
		using (new Game())
		{
			GameObject kept = new GameObject("Agent");
			new GameObject("Child").transform.parent = kept.transform;
			kept.AddComponent<DestroyingPreventer>();
			GameObject other = new GameObject("Other");
			// After the load, the kept object and its child are expected to survive, and the other
			// object is expected to be destroyed.
			Engine.LoadScene("RateMeScene");
			Assert.True(kept);
			Assert.NotNull(kept.transform.FindChild("Child"));
			Assert.False(other);
		}
	}

	[Fact]
	public void LinkedSpritesFollowTheirTransformsBillboardsFaceTheCameraAndAnimationsEnd()
	{
		using (Game game = new Game())
		{
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// A 90-degree yaw turns the corner offset (1, 0, 0) into (0, 0, -1), so the
			// billboard's vertex is expected at (0, 0, 5) + (0, 0, -1) = (0, 0, 4).
			camera.transform.rotation = Quaternion.Euler(0, 90, 0);
			LinkedSpriteManager manager = new GameObject("Sprites").AddComponent<LinkedSpriteManager>();
			// Eight vertices hold two quads: the block uses slots 0 to 3 and the billboard uses
			// slots 4 to 7.
			manager.vertices = new Vector3[8];
			manager.triIndices = new[] { 0, 1, 2, 4, 5, 6 };
			manager.vertCountChanged = true;
			Transform block = new GameObject("Block").transform, board = new GameObject("Board").transform;
			block.position = new Vector3(5, 0, 0);
			board.position = new Vector3(0, 0, 5);
			Vector3 corner = new Vector3(1, 0, 0);
			// The block keeps an identity rotation, so its corner is expected at (5, 0, 0) + (1,
			// 0, 0) = (6, 0, 0). Two frames of 0.02 seconds are expected to end its animation
			// after the second frame.
			Sprite blockSprite = new Sprite { m_manager = manager, clientTransform = block, v1 = corner, mv1 = 0, mv2 = 1, mv3 = 2, mv4 = 3, frameCount = 2, frameTime = 0.02f };
			manager.activeBlocks.Add(blockSprite);
			manager.activeBillboards.Add(new Sprite { m_manager = manager, clientTransform = board, v1 = corner, mv1 = 4, mv2 = 5, mv3 = 6, mv4 = 7 });
			manager.playingAnimations.Add(blockSprite);
			game.Frames(1);
			Assert.Equal(new Vector3(6, 0, 0), manager.mesh.vertices[0]);
			Assert.Equal(0, (manager.mesh.vertices[4] - new Vector3(0, 0, 4)).magnitude, 4);
			Assert.Equal(manager.triIndices, manager.mesh.triangles);
			Assert.Single(manager.playingAnimations);
			game.Frames(1);
			Assert.Empty(manager.playingAnimations);
		}
	}

	[Fact]
	public void PressingTheVirtualButtonKicksTheBallWhichSleepsOnceItSlows()
	{
		using (Game game = new Game())
		{
			GameObject field = new GameObject("Field");
			field.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
			GameObject ball = new GameObject("soccerball");
			ball.transform.parent = field.transform;
			Rigidbody body = ball.AddComponent<Rigidbody>();
			GameObject button = new GameObject("Button");
			button.transform.parent = field.transform;
			VirtualButtonBehaviour vb = button.AddComponent<VirtualButtonBehaviour>();
			field.AddComponent<VBSoccerballEventHandler>();
			game.Frames(1);
			// The press is expected to give the ball a horizontal velocity of magnitude 0.4 at
			// once.
			vb.SetPressed(true);
			Assert.Equal(0.4f, body.velocity.magnitude, 4);
			Assert.Equal(0, body.velocity.y);
			game.Frames(10);
			Assert.NotEqual(Vector3.zero, ball.transform.position);
			// The velocity must reach exactly zero within 60 more frames, and only after more than
			// 50 frames in total.
			Assert.True(game.Until(() => body.velocity == Vector3.zero, 60));
			Assert.True(Engine.FrameCount > 50);
		}
	}

	[Fact]
	public void PauseSubScreenReportsContinueOrMainMenu()
	{
		using (Game game = new Game())
		{
			PauseSubScreen pause = new PauseSubScreen(new GUIStyle(), new GUIStyle());
			new GameObject("Host").AddComponent<ScreenHost>().screen = pause;
			game.Frames(1);
			Assert.Equal("", pause.update());
			game.Click("Continue");
			// The button label "Main Menu" is expected to come back from update as "MainMenu",
			// without the space.
			Assert.Equal("Continue", pause.update());
			game.Click("Main Menu");
			Assert.Equal("MainMenu", pause.update());
		}
	}

	[Fact]
	public void LoseSubScreenSaysYouLostAndOkLeavesForTheMainMenu()
	{
		using (Game game = new Game())
		{
			LoseSubScreen lose = new LoseSubScreen(new GUIStyle(), new GUIStyle());
			new GameObject("Host").AddComponent<ScreenHost>().screen = lose;
			game.Frames(1);
			Assert.True(game.Shows("You Lost"));
			Assert.Equal("", lose.update());
			game.Click("Ok");
			Assert.Equal("MainMenu", lose.update());
		}
	}
}
