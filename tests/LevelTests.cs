// The AR level played through the example's level scene (start on the poster, controls and HUD,
// waves, fighting, power-ups, losing, pause, the top score), then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The first tests play Level0 through its scene; the later ones build the few objects a rule needs
/// by hand and check that rule alone.
/// </summary>
public class LevelTests
{
	const string AimHint = "Aim the camera at the poster, return to the battel";
	const string PauseText = "Are You sure you want to leave the game?";
	const string LoseText = "You have been destroyed by zombie toys";

	/// <summary>Loads the level at the wave the level grid would pick, shows the poster and presses Start.</summary>
	static Game Play(int wave = 0)
	{
		Game game = new Game();
		// The wave is set before the scene loads, so the level starts at that wave; 20 frames let
		// the trackable pass its seen state to its handlers and draw Start.
		EnemyEmitter.waveCounter = wave;
		Engine.LoadScene("Level0");
		TrackableBehaviour.CameraSeesPoster(true);
		game.Frames(20);
		game.Click("Start");
		game.Frames(2);
		return game;
	}

	/// <summary>
	/// Null once the tank has been destroyed, as in the losing test.
	/// </summary>
	static GameObject Tank() { return GameObject.FindGameObjectsWithTag("TankerPlayer").FirstOrDefault(); }
	static GameObject[] Enemies(string name = null) { return GameObject.FindGameObjectsWithTag("Enemy").Where(e => name == null || e.name == name).ToArray(); }

	/// <summary>The middle of a thumbstick in GUI coordinates: the move pad on the left, the fire pad on the right.</summary>
	static Vector2 Pad(bool fire)
	{
		// The pads are 35% of the screen height; for a height of 600, size is 210, and the move
		// pad's point is (105, 390), with the fire pad's at the same height, 105 in from the right
		// edge.
		float size = Screen.height * 0.35f;
		return new Vector2(fire ? Screen.width - size / 2 : size / 2, Screen.height - size);
	}

	/// <summary>Holds the fire pad towards the nearest enemy of that name (the scene's camera looks along +z).</summary>
	static void Aim(Game game, string name = null)
	{
		GameObject tank = Tank();
		// The nearest enemy is picked by squared distance; when there is no tank or no such enemy,
		// the fire pad is let go.
		GameObject enemy = tank == null ? null : Enemies(name).OrderBy(e => (e.transform.position - tank.transform.position).sqrMagnitude).FirstOrDefault();
		if (enemy == null) { game.Release(); return; }
		Vector3 d = enemy.transform.position - tank.transform.position;
		// The ground offset (x, z) becomes 100 pixels on the pad, with z taken from y because GUI
		// y grows downward; for an offset of (3, 0, 4) the touch lands 60 right and 80 up from the
		// pad's middle.
		Vector2 aim = new Vector2(d.x, d.z).normalized * 100;
		game.Touch(Pad(true).x + aim.x, Pad(true).y - aim.y);
	}

	static bool Fight(Game game, Func<bool> until, int maxFrames, string name = null)
	{
		// The aim is set again before each frame, so it follows enemies as they move and switches
		// when one dies.
		return game.Until(() => { Aim(game, name); return until(); }, maxFrames);
	}

	[Fact]
	public void TheLevelStartsOnThePosterAndEscapeBeforeStartLeavesForTheMenu()
	{
		using (Game game = new Game("Level0"))
		{
			game.Frames(2);
			Assert.True(game.Shows(AimHint));
			TrackableBehaviour.CameraSeesPoster(true);
			game.Frames(20);
			Assert.False(game.Shows(AimHint));
			Assert.True(game.Shows("Good enough poster, you can start the game!"));
			Assert.Null(Tank());
			game.Click("Start");
			game.Frames(1);
			// The tank that Start makes carries the local player's id and sits under ARIT; the
			// poster builder object is gone after Start.
			Assert.Equal(GameVariables.playerId, Tank().GetComponent<Player>().getPlayerId());
			Assert.Equal("ARIT", Tank().transform.parent.name);
			Assert.Equal(Level.GameState.Started, Level.gameState);
			Assert.Null(GameObject.Find("UserDefinedTargetBuilder"));
			Assert.False(game.Shows("Good enough poster, you can start the game!"));

			// The scene is loaded again with the poster hidden, so Escape comes before any Start
			// and goes back to the menu with time running normally.
			Engine.LoadScene("Level0");
			TrackableBehaviour.CameraSeesPoster(false);
			game.Frames(2);
			game.Key(KeyCode.Escape);
			Assert.Equal("Menu3DScene", Engine.SceneName);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void SticksMoveAndFireRelativeToTheCameraAndTheHudShowsTheGame()
	{
		using (Game game = Play(1))
		{
			// The HUD shows score/top score as "0/0", which also appears as score + "/3" in the
			// top-score test.
			Assert.True(game.Shows("0/0"));
			Assert.True(game.Shows("2"));
			Assert.Equal(150, game.Control("healthBar").rect.width);
			// Walkers are fought until the teddy icon appears, then teddies are fought until none
			// is left, after which the icon goes away.
			Assert.True(Fight(game, () => game.Shows("teddyIcon"), 300, "LegoWalker(Clone)"));
			Assert.True(Fight(game, () => Enemies("Teddy(Clone)").Length == 0, 800));
			game.Frames(1);
			Assert.False(game.Shows("teddyIcon"));
			Assert.True(GameVariables.playerScore >= 20);
			Assert.True(game.Shows(GameVariables.playerScore + "/0"));

			// The camera looks along -x: pushing a stick up means -x on the ground.
			game.Release();
			game.Frames(1);
			Transform camera = Camera.main.transform, tank = Tank().transform;
			// The camera stands 300 above and 300 along +x from the tank and looks at it, so its
			// ground forward is -x; pushing the move stick up for 10 frames should move the tank
			// about -0.2 × generalSpeed along x and turn it to face -x.
			camera.position = tank.position + new Vector3(300, 300, 0);
			camera.LookAt(tank.position);
			Vector3 start = tank.position;
			game.Touch(Pad(false).x, Pad(false).y - 100);
			game.Frames(10);
			Assert.Equal(-Settings.generalSpeed * 0.2f, tank.position.x - start.x, 1);
			Assert.Equal(start.z, tank.position.z, 1);
			Assert.Equal(-1, tank.forward.x, 3);
			game.Release();
			game.Frames(1);
			// With the same camera, pushing the fire stick up should fire along -x, and the shot
			// carries the local player's id.
			game.Touch(Pad(true).x, Pad(true).y - 100);
			game.Frames(2);
			WaterSplash shot = GameObject.FindGameObjectsWithTag("Bullet").Select(b => b.GetComponent<WaterSplash>()).Last(w => w != null);
			Assert.True(shot.rigidbody.velocity.x < 0 && Math.Abs(shot.rigidbody.velocity.z) < 0.01f);
			Assert.Equal(GameVariables.playerId, shot.ownerId);
		}
	}

	[Fact]
	public void WavesComeFromTheSpawnPointsAndTheLastOneEndsInAWin()
	{
		using (Game game = Play())
		{
			Assert.True(game.Until(() => Enemies().Length > 0, 100));
			Vector3 p = Enemies()[0].transform.position;
			// The first enemy appears within 20 of x = ±150, z = 150.
			Assert.True(Math.Abs(Math.Abs(p.x) - 150) <= 20 && Math.Abs(p.z - 150) <= 20);
			// Out of the camera's view an enemy still walks and the host still publishes it.
			GameObject walker = Enemies()[0];
			// The message is sent by hand, as the camera losing sight of the enemy would; the
			// enemy keeps moving, and its shared record stays within 1 of its real position.
			walker.SendMessage("OnBecameInvisible");
			game.Frames(5);
			Assert.NotEqual(p, walker.transform.position);
			Assert.True((walker.transform.position - SharedData.getSharedData().getEnemyBean(walker.GetComponent<Enemy>().getId()).getPosition()).magnitude < 1);
			int most = 0;
			// most keeps the highest enemy value seen during the first wave, which should peak at
			// 10.
			Assert.True(Fight(game, () => { most = Math.Max(most, EnemyGenerator.enemiesValues); return game.Shows("You survived"); }, 600));
			Assert.Equal(10, most);
			Assert.Equal(1, EnemyEmitter.waveCounter);
			Assert.True(game.Until(() => game.Shows("Next Wave is coming"), 200));
			// Ending the first wave stores lastOpenLevel 1, and the second wave ends the game with
			// a win.
			Assert.True(game.Until(() => PlayerPrefs.GetInt("lastOpenLevel") == 1, 100));
			Assert.True(Fight(game, () => game.Shows("Congratulations You destroyed all the zombie toys and now your room is clean"), 1000));
			Assert.Equal(Level.GameState.Finished, Level.gameState);
			game.Frames(10);
			game.Click("Ok");
			Assert.Equal("Menu3DScene", Engine.SceneName);
		}
	}

	[Fact]
	public void EnemiesHurtTheTankShotsKillThemAndTheBossAttacksInPhases()
	{
		using (Game game = Play(1))
		{
			Damage tank = Tank().GetComponent<Damage>();
			// Enemies alone should hurt the tank, show the damage HUD and, somewhat later, play
			// the bite sound, and health should keep falling after it.
			Assert.True(game.Until(() => tank.healthRatio < 1, 600));
			Assert.True(game.Shows("heroDamage"));
			Assert.False(game.Said("plays bite"));
			Assert.True(game.Until(() => game.Said("plays bite"), 300));
			float bitten = tank.health;
			game.Frames(5);
			Assert.True(tank.health < bitten);
			Assert.True(Fight(game, () => GameVariables.playerScore > 0, 300, "LegoWalker(Clone)"));
			// The first kill of a walker should give 5 or 10 points and leave an explosion.
			Assert.Contains(GameVariables.playerScore, new[] { 5, 10 });
			Assert.NotNull(GameObject.Find("Explosion(Clone)"));
			game.Release();

			Assert.True(game.Until(() => Enemies("Teddy(Clone)").Length > 0, 300));
			GameObject teddy = Enemies("Teddy(Clone)")[0];
			Collider gun = teddy.transform.FindChild("ElectricGun").collider;
			ParticleEmitter eyes = teddy.GetComponentInChildren<LightingBallController>().particleEmitter;
			// While the teddy's electric gun is on, it stands still with its eyes grown past 90
			// and plays electricity; afterwards the gun goes off and the eyes return to 40.
			Assert.True(game.Until(() => gun.enabled, 300));
			Assert.Equal(0, teddy.GetComponent<NavMeshAgent>().speed);
			Assert.True(eyes.maxSize > 90);
			Assert.True(game.Said("plays electricity"));
			Assert.True(game.Until(() => !gun.enabled, 100));
			Assert.True(game.Until(() => eyes.maxSize == 40, 100));

			Damage boss = teddy.GetComponent<Damage>();
			float health = boss.health;
			// A 10-point hit on the weak point costs the boss 30 health and sets its eyes to 100.
			teddy.GetComponentInChildren<WeakPoint>().applyDamage(10);
			Assert.Equal(health - 30, boss.health);
			Assert.Equal(100, eyes.maxSize);
		}
	}

	[Fact]
	public void TheCopterDropsAHealthAidThenAWeaponAidWhoseZoneSwitchesTheGun()
	{
		using (Game game = Play())
		{
			AdesManager ades = AdesManager.getAdesManager();
			// Only the health gift is offered, so the copter brought by the damage drops it; the
			// list then changes so that the next drop is the water weapon.
			ades.adesGameObjects = new[] { (GameObject)Resources.Load("Ades/HelpGIFT") };
			Transform tank = Tank().transform;
			game.Touch(Pad(false).x, Pad(false).y - 100);
			// The tank is driven until z reaches 0, and the drop lands within 10 of the origin on
			// x and z.
			Assert.True(game.Until(() => tank.position.z >= 0, 100));
			game.Release();
			Damage damage = tank.GetComponent<Damage>();
			// 60 damage brings the copter, and once the heal plays, health should be above 40.
			damage.addDamage(60);
			Assert.True(game.Until(() => GameObject.Find("Copter(Clone)") != null, 100));
			ades.adesGameObjects = new[] { (GameObject)Resources.Load("Ades/WaterWeaponGIFT") };

			Assert.True(game.Until(() => GameObject.Find("Balloon(Clone)") != null, 200));
			Vector3 drop = GameObject.Find("Balloon(Clone)").transform.position;
			Assert.True(Math.Abs(drop.x) <= 10 && Math.Abs(drop.z) <= 10);
			Assert.True(game.Until(() => game.Said("plays heal"), 200));
			Assert.True(damage.health > 40);

			// After the weapon drop, a loading percentage and the gift's zone appear; once the
			// glowing point shows, the tank has its water gun active and its bullet emitter off.
			Assert.True(game.Until(() => Engine.GuiCalls.Any(c => c.text.StartsWith("Loading %")), 300));
			Assert.NotNull(GameObject.Find("WaterWeaponGIFTZone(Clone)"));
			Assert.True(game.Until(() => game.Shows("glowingPoint"), 100));
			Assert.True(game.Shows("waterGun"));
			Assert.True(game.Shows(Settings.playerDisplayName));
			Transform turret = tank.FindChild("Turret");
			Assert.True(turret.FindChild("Water Emiter").gameObject.activeSelf);
			Assert.False(turret.FindChild("BulletsEmitter").gameObject.activeSelf);
		}
	}

	[Fact]
	public void ALostTankShowsLoseAndALaterLevelStartsClean()
	{
		using (Game game = Play())
		{
			// Without firing, the enemies should destroy the tank within 1200 frames, leave the
			// player Dead and show the losing text.
			Assert.True(game.Until(() => game.Shows(LoseText), 1200));
			Assert.Null(Tank());
			Assert.Equal(Level.PlayerState.Dead, Level.playerState);
			game.Frames(10);
			game.Click("Ok");
			Assert.Equal("Menu3DScene", Engine.SceneName);
			// Going back to the menu removes the gift manager.
			Assert.Null(AdesManager.getAdesManager());

			// A second level loaded in the same Game must start clean: the game is running, the
			// health ratio is back to 1 and the losing text is gone.
			Engine.LoadScene("Level0");
			game.Frames(20);
			game.Click("Start");
			Assert.True(game.Until(() => Enemies().Length > 0, 100));
			Assert.Equal(Level.GameState.Started, Level.gameState);
			Assert.Equal(1, MainGUI.healtRatio);
			Assert.False(game.Shows(LoseText));
		}
	}

	[Fact]
	public void EscapePausesTheGameUntilReturnAndExitLeavesForTheMenu()
	{
		using (Game game = Play())
		{
			Assert.True(game.Until(() => Enemies().Length > 0, 100));
			game.Key(KeyCode.Escape);
			game.Frames(10);
			Assert.True(game.Shows(PauseText));
			// Pausing sets the time scale to 0, so the enemy stays where it was over 10 frames (==
			// on Vector3 allows a tiny difference).
			Assert.Equal(0, Time.timeScale);
			Vector3 enemy = Enemies()[0].transform.position;
			game.Frames(10);
			Assert.Equal(enemy, Enemies()[0].transform.position);
			game.Click("Return");
			Assert.Equal(1, Time.timeScale);
			game.Frames(1);
			Assert.False(game.Shows(PauseText));

			game.Key(KeyCode.Escape);
			game.Frames(10);
			game.Click("Exit");
			Assert.Equal("Menu3DScene", Engine.SceneName);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(Level.GameState.NotRunning, Level.gameState);
		}
	}

	[Fact]
	public void AScoreAboveTheTopScoreIsKeptAndShownNextTime()
	{
		using (Game game = Play())
		{
			// relaodAllData is needed so that Settings sees the top score of 3 written to
			// PlayerPrefs.
			PlayerPrefs.SetInt("TopScore", 3);
			Settings.relaodAllData();
			Assert.True(Fight(game, () => GameVariables.playerScore > 0, 400));
			game.Release();
			game.Key(KeyCode.Escape);
			game.Frames(10);
			int score = GameVariables.playerScore;
			Assert.True(game.Shows(score + "/3"));
			game.Click("Exit");
			// Exiting with a higher score stores it as TopScore, and the next load of the level
			// shows it as "0/score".
			Assert.Equal(score, PlayerPrefs.GetInt("TopScore"));
			game.Frames(1);
			Engine.LoadScene("Level0");
			game.Frames(1);
			Assert.True(game.Shows("0/" + score));
		}
	}

	/// <summary>
	/// The template is inactive, and the tests check only its clones, such as "Explosion(Clone)"
	/// and "Walker(Clone)".
	/// </summary>
	static GameObject Template(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	[Fact]
	public void DamageHealsUpToItsStartPaysTheValueOnlyOnTheKillAndIgnoresHitsWhileInactive()
	{
		using (Game game = new Game())
		{
			GameObject walker = new GameObject("Walker");
			walker.AddComponent<Enemy>().enemyValue = 5;
			Damage damage = walker.AddComponent<Damage>();
			damage.health = 20;
			damage.bomingGameObject = Template("Explosion");
			int hits = 0;
			damage.setDamageAfterEffect(() => hits++);
			game.Frames(1);
			// While inactive, a hit changes nothing: 20 health stays 20 and 0 is returned.
			Assert.Equal(0, damage.addDamage(5));
			Assert.Equal(20, damage.health);
			damage.isActive = true;
			// Once active, 15 damage leaves 5, and -30 heals, but only back up to the starting 20,
			// so the ratio is 1; hits is 1 after these two calls.
			Assert.Equal(0, damage.addDamage(15));
			Assert.Equal(0, damage.addDamage(-30));
			Assert.Equal(20, damage.health);
			Assert.Equal(1, damage.healthRatio);
			Assert.Equal(1, hits);
			// 19 damage leaves 1 and returns 0; the next 10 kills and returns the enemy's value of
			// 5; a further hit returns 0 and health stays at 0; the object is gone one frame after
			// the kill.
			Assert.Equal(0, damage.addDamage(19));
			Assert.Equal(5, damage.addDamage(10));
			Assert.Equal(0, damage.addDamage(10));
			Assert.Equal(0, damage.health);
			Assert.NotNull(GameObject.Find("Explosion(Clone)"));
			game.Frames(1);
			Assert.False(walker);
		}
	}

	[Fact]
	public void AWaveEndsOnlyOnceItsEnemiesAreGoneAndTheLastOneFinishesTheGame()
	{
		using (Game game = new Game())
		{
			GameObject point = new GameObject("SpawnArea");
			point.AddComponent<SphereCollider>();
			EnemyEmitter emitter = new GameObject("EnemyEmitter").AddComponent<EnemyEmitter>();
			// Two waves with one shared spawn point, each one second long, with a one-second gap
			// and no special enemies.
			emitter.initiatePoints = new[] { point };
			emitter.wavesGenerationRate = new[] { 100f, 100f };
			emitter.wavesMaxEnemiesValues = new[] { 10, 10 };
			emitter.wavesDurationTime = new[] { 1, 1 };
			emitter.waveGapTime = 1;
			emitter.enemyMinTypesPerWave = emitter.enemyMaxTypesPerWave = new[] { 0, 0 };
			emitter.specialEnemyList = new[] { -1, -1 };
			// A leftover enemy value of 5 keeps wave 0 going for 150 frames; at 0 the wave counter
			// moves to 1 on the next frame.
			EnemyGenerator.enemiesValues = 5;
			game.Frames(150);
			Assert.Equal(0, EnemyEmitter.waveCounter);
			EnemyGenerator.enemiesValues = 0;
			game.Frames(1);
			Assert.Equal(1, EnemyEmitter.waveCounter);
			// The level unlock is stored within 60 frames of the wave ending, not in the same
			// frame; the state goes from NotRunning to Finished once the last wave ends, with the
			// counter at 2.
			Assert.Equal(0, PlayerPrefs.GetInt("lastOpenLevel"));
			Assert.True(game.Until(() => PlayerPrefs.GetInt("lastOpenLevel") == 1, 60));
			Assert.Equal(Level.GameState.NotRunning, Level.gameState);
			Assert.True(game.Until(() => Level.gameState == Level.GameState.Finished, 200));
			Assert.Equal(2, EnemyEmitter.waveCounter);
		}
	}

	[Fact]
	public void EnemyIdsReuseTheLowestFreeOneUpTo255AndTheWaveValueCapsNewEnemies()
	{
		using (new Game())
		{
			new GameObject("ARIT");
			EnemyGenerator generator = new GameObject("EnemyGenerator").AddComponent<EnemyGenerator>();
			generator.enenmyPrefabs = new[] { Template("Walker", typeof(Enemy)) };
			EnemyGenerator.maxEnemiesValues = 10;
			Func<int> create = () => generator.createEnemy(0, Vector3.zero, false);
			// Ids come out as 0, 1 and 2; after 1 is freed, the next call reuses 1 and the one
			// after takes 3, and clones are placed under ARIT.
			Assert.Equal(new[] { 0, 1, 2 }, new[] { create(), create(), create() });
			SharedData.getSharedData().removeEnemyBean(1);
			Assert.Equal(1, create());
			Assert.Equal(3, create());
			Assert.Equal("ARIT", GameObject.Find("Walker(Clone)").transform.parent.name);

			// With the enemy value at the cap of 10, a normal request gives -1, while a forced one
			// still makes enemy 4.
			EnemyGenerator.enemiesValues = 10;
			Assert.Equal(-1, create());
			Assert.Equal(4, generator.createEnemy(0, Vector3.zero, true));
			EnemyGenerator.enemiesValues = 0;

			// With ids 5 to 255 in use and the next id at 256, no id is left and -1 comes back;
			// freeing 100 makes it the one handed out.
			for (int id = 5; id <= 255; id++) SharedData.getSharedData().addEnemyBean(id);
			generator.nextEnemyId = 256;
			Assert.Equal(-1, create());
			SharedData.getSharedData().removeEnemyBean(100);
			Assert.Equal(100, create());
		}
	}

	[Fact]
	public void PlayersTakeTheLowestFreeIdAndWaitForTheLevelContentBeforeTheirTanksAreMade()
	{
		using (Game game = new Game())
		{
			GameObject arit = new GameObject("ARIT");
			GameObject content = Template("LevelContent");
			PlayersGenerator generator = content.AddComponent<PlayersGenerator>();
			generator.playerPrefab = Template("Tank", typeof(Player), typeof(Damage));
			generator.spawnPoint = new GameObject("SpawnPoint").transform;
			generator.spawnPoint.position = new Vector3(0, 0, -60);
			SharedData data = SharedData.getSharedData();

			// While the level content is inactive, players get ids 0 and 1 but no record and no
			// tank; after it is activated, releaseWaitingPlayers empties the queue and makes their
			// tanks under ARIT, in id order, at the spawn point.
			Assert.Equal(0, generator.createPlayer("ann"));
			Assert.Equal(1, generator.createPlayer("bob"));
			Assert.Null(data.getPlayerBean(0));
			Assert.Null(GameObject.Find("Tank(Clone)"));

			content.SetActive(true);
			data.releaseWaitingPlayers();
			Assert.Empty(data.waitingListPlayerBeans);
			Assert.Equal("bob", data.getPlayerBean(1).getPlayerName());
			Transform[] tanks = arit.transform.Cast<Transform>().ToArray();
			Assert.Equal(new[] { 0, 1 }, tanks.Select(t => t.GetComponent<Player>().getPlayerId()));
			Assert.Equal(new Vector3(0, 0, -60), tanks[0].position);

			Assert.Equal(5, generator.createPlayer(5, "eve", new Vector3(10, 0, 0)));
			Assert.Equal(new Vector3(10, 0, 0), data.getPlayerBean(5).getPosition());
			// With 0, 1 and 5 taken, the next ids are 2, 3, 4, 6 and 7, and the sixth request gets
			// -1, so here ids end at 7.
			Assert.Equal(new[] { 2, 3, 4, 6, 7, -1 }, Enumerable.Range(0, 6).Select(i => generator.createPlayer("p" + i)));
		}
	}

	[Fact]
	public void SubMenuPopUpsTakeTurnsWithTheAimHintMessagesAndEachOther()
	{
		using (Game game = new Game("Level0"))
		{
			game.Frames(2);
			// The message waits while the aim hint is shown and appears once the poster is seen.
			SubMenuManager.getSubMenuManager().addMessage("Hello", 0, 5, 0.3f);
			game.Frames(2);
			Assert.True(game.Shows(AimHint));
			Assert.False(game.Shows("Hello"));
			TrackableBehaviour.CameraSeesPoster(true);
			game.Frames(20);
			Assert.False(game.Shows(AimHint));
			Assert.True(game.Shows("Hello"));

			game.Click("Start");
			game.Key(KeyCode.Escape);
			game.Frames(10);
			Assert.True(game.Shows(PauseText));
			// The pause screen hides the message, and the losing text waits until Return closes
			// the pause; once it is shown, losing the poster brings neither the aim hint nor the
			// pause screen.
			Assert.False(game.Shows("Hello"));
			Level.gameState = Level.GameState.Ended;
			game.Frames(2);
			Assert.False(game.Shows(LoseText));
			game.Click("Return");
			game.Frames(10);
			Assert.True(game.Shows(LoseText));
			TrackableBehaviour.CameraSeesPoster(false);
			game.Key(KeyCode.Escape);
			game.Frames(1);
			Assert.True(game.Shows(LoseText));
			Assert.False(game.Shows(AimHint));
			Assert.False(game.Shows(PauseText));
		}
	}

	[Fact]
	public void SticksTurnWithTheCameraAndKeepTheirDirectionInsideTheDeadZone()
	{
		using (Game game = new Game())
		{
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// From (0, 10, -10) looking at the origin, the camera's ground forward is +z and its
			// right is +x, so a touch 100 to the right gives (1, 0), while 20 to the right is
			// inside the dead zone and gives zero.
			camera.transform.position = new Vector3(0, 10, -10);
			camera.transform.LookAt(Vector3.zero);
			new GameObject("Controls").AddComponent<GUI_Controls>();
			SharedData.getSharedData().addPlayerBean(0, "ann");
			PlayerBean bean = SharedData.getSharedData().getPlayerBean(0);
			GameVariables.playerId = 0;
			game.Frames(1);
			Vector2 pad = Pad(false);

			game.Touch(pad.x + 20, pad.y);
			game.Frames(1);
			Assert.Equal(Vector2.zero, bean.getMovingAction());
			game.Touch(pad.x + 100, pad.y);
			game.Frames(1);
			Assert.Equal(new Vector2(1, 0), bean.getMovingAction());
			// From (-10, 10, 0) forward is +x and right is Cross(up, forward) = (0, 0, -1), so the
			// same touch now gives (0, -1); a touch 20 up is inside the dead zone and keeps (0,
			// -1), and a touch 100 up gives (1, 0).
			camera.transform.position = new Vector3(-10, 10, 0);
			camera.transform.LookAt(Vector3.zero);
			game.Frames(1);
			Assert.Equal(0, bean.getMovingAction().x, 4);
			Assert.Equal(-1, bean.getMovingAction().y, 4);
			game.Touch(pad.x, pad.y - 20);
			game.Frames(1);
			Assert.Equal(-1, bean.getMovingAction().y, 4);
			game.Touch(pad.x, pad.y - 100);
			game.Frames(1);
			Assert.Equal(1, bean.getMovingAction().x, 4);
			// Letting go sets both the moving and the firing direction to zero.
			game.Release();
			game.Frames(1);
			Assert.Equal(Vector2.zero, bean.getMovingAction());
			Assert.Equal(Vector2.zero, bean.getFireDirection());
		}
	}
}
