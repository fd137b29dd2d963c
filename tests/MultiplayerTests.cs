// Multiplayer between two devices: this test process is one, and an example host started as a
// child process (its own PlayerPrefs file and display name) is the other. What the players do
// (create, join, start, play together, leave), then the rules they rest on: the join replies, the
// room list signal, the SharedData snapshot, the register and update replies and the client's
// disconnect count.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AllJoynUnity;
using UnityEngine;
using Xunit;

public class MultiplayerTests : IDisposable
{
	/// <summary>The other device: the example host in its own process, driven through its commands.</summary>
	sealed class Device : IDisposable
	{
		readonly Process process;
		readonly List<string> lines = new List<string>();
		readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		int shows;
		volatile bool paced;

		public Device(string name)
		{
			File.WriteAllText(prefsFile, "MultiplayerName\t" + name + "\n");
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
			start.ArgumentList.Add("Menu3DScene");
			start.Environment["PLAYERPREFS_FILE"] = prefsFile;
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			process.BeginOutputReadLine();
		}

		public void Send(string commands)
		{
			lock (process)
			{
				foreach (string command in commands.Split(';')) process.StandardInput.WriteLine(command.Trim());
				process.StandardInput.Flush();
			}
		}

		/// <summary>Runs the commands, then returns what the device printed meanwhile, its last frame's GUI calls last.</summary>
		public string[] Show(string commands = "frames 1")
		{
			string end = "no control end" + (++shows);
			int from;
			lock (lines) from = lines.Count;
			Send(commands + ";show;click end" + shows);
			Assert.True(Within(20, () => { lock (lines) return lines.IndexOf(end, from) >= 0; }), "no answer to " + commands);
			lock (lines) return lines.GetRange(from, lines.IndexOf(end, from) - from).ToArray();
		}

		public bool Said(string line) { lock (lines) return lines.Contains(line); }

		/// <summary>While on, the device runs frames at about twice real time, as this process does in Play.</summary>
		public void Pace(bool on)
		{
			if (on == paced) return;
			paced = on;
			if (on) new Thread(() => { while (paced) { try { Send("frames 2"); } catch (Exception) { return; } Thread.Sleep(20); } }) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			paced = false;
			try { process.Kill(); } catch (Exception) { }
			process.WaitForExit(5000);
		}

		public void Dispose()
		{
			Stop();
			File.Delete(prefsFile);
		}
	}

	const string CreateMyGame = "frames 2;click Multiplayer;frames 1;click Create Game;frames 2;click 300 255;type My Game!;click Start Game;frames 1";
	const string StartTheLevel = "click piclATarget;frames 110;poster on;frames 60;click Start;frames 1";

	Game game;
	Device other;

	public void Dispose()
	{
		other?.Dispose();
		SharedData.destroy();
		MultiplayersManager.getMultiplayerManager().disconnect();
		AllJoyn.StopAllJoynProcessing();
		game?.Dispose();
	}

	static bool Within(double seconds, Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Thread.Sleep(10);
		}
		return true;
	}

	static bool Has(string[] shown, string kind, string text) { return shown.Any(l => l.StartsWith(kind + " \"" + text + "\"")); }

	/// <summary>This device, on the scene under the display name.</summary>
	void Me(string name, string scene = "Menu3DScene")
	{
		game = new Game();
		PlayerPrefs.SetString("MultiplayerName", name);
		Engine.LoadScene(scene);
		game.Frames(2);
	}

	/// <summary>Multiplayer, Create Game, the name "My Game!" (advertised as MyGame), Start Game: the waiting room.</summary>
	void Create(string cap = null)
	{
		game.Click("Multiplayer");
		game.Frames(1);
		game.Click("Create Game");
		game.Frames(1);
		game.Click(300, 255);
		game.Type("My Game!");
		if (cap != null) game.Click(cap);
		game.Click("Start Game");
		game.Frames(1);
	}

	/// <summary>Runs this device's frames at about twice real time until done; false if it never is.</summary>
	bool Play(Func<bool> done, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Engine.Frame();
			Thread.Sleep(10);
		}
		return true;
	}

	void Join(bool fromTheMainMenu = true)
	{
		if (fromTheMainMenu)
		{
			game.Click("Multiplayer");
			game.Frames(1);
		}
		game.Click("Join Game");
		Assert.True(Play(() => game.Shows("MyGame"), 5));
		game.Click("MyGame");
		game.Frames(1);
	}

	/// <summary>From the AR method screen: a box, the loading screen, the level, the poster, then Start once the pop-up stands still.</summary>
	void StartOnThePoster()
	{
		game.Click("piclATarget");
		Assert.True(game.Until(() => Engine.SceneName == "Level0", 300));
		TrackableBehaviour.CameraSeesPoster(true);
		float width = -1;
		Assert.True(game.Until(() => { GuiCall start = game.Control("Start"); bool still = start != null && start.rect.width == width; width = start == null ? -1 : start.rect.width; return still; }, 200));
		game.Click("Start");
		game.Frames(1);
	}

	PlayerBean Bean(int id) { return SharedData.getSharedData().getPlayerBean(id); }

	GameObject Tank(int id) { return GameObject.FindGameObjectsWithTag("TankerPlayer").FirstOrDefault(t => t.GetComponent<Player>().getPlayerId() == id); }

	/// <summary>
	/// The other device (Alice) creates the game and this one (Bob) joins. Alice's Start Game tells Bob,
	/// who waits; her level's Start sends Bob on to his AR method screen, level and poster.
	/// </summary>
	void ClientInTheLevel()
	{
		other = new Device("Alice");
		other.Show(CreateMyGame);
		Me("Bob");
		Join();
		Assert.True(game.Shows("Wait for the server to start"));
		Assert.True(Has(other.Show("click Start Game;frames 1"), "Button", "piclATarget"));
		Assert.True(Play(() => game.Shows("Wait for other players to join"), 5));
		Assert.Equal(Color.green, game.Control("Wait for other players to join").color);
		Assert.False(game.Shows("piclATarget"));
		string[] hostLevel = other.Show(StartTheLevel);
		Assert.Contains("LoadLevel Level0", hostLevel);
		Assert.True(Has(hostLevel, "Box", "Move"));
		Assert.True(Play(() => game.Shows("piclATarget"), 5));
		other.Pace(true);
		StartOnThePoster();
		Assert.True(Play(() => GameVariables.playerId == 1 && Tank(1) != null && Tank(0) != null, 5));
		game.Frames(1);
	}

	[Fact]
	public void CreateListsTheHostInTheRoomAndAdvertisesTheCleanedName()
	{
		Me("Alice");
		Create("4");
		Assert.Equal(4, Settings.maxMultiPlayerNamber);
		Assert.True(game.Until(() => game.Shows("Alice"), 200));
		Assert.True(game.Shows("Players List"));
		MultiplayersManager.getMultiplayerManager().initilizeClientMode();
		Assert.True(Within(5, () => MultiplayersManager.getMultiplayerManager().getAvailableGames().Contains("MyGame")));
	}

	[Fact]
	public void JoinListsTheGameJoinsItAndAnswersFullStartedOrDown()
	{
		other = new Device("Alice");
		other.Show(CreateMyGame);
		Me("Bob");
		Join();
		other.Pace(true);
		Assert.True(Play(() => game.Shows("Alice") && game.Shows("Bob"), 5));
		Assert.True(Within(5, () => { string[] room = other.Show(); return Has(room, "Box", "Alice") && Has(room, "Box", "Bob"); }));
		other.Pace(false);

		// The room holds two: Alice and Bob. Bob's second try finds it full, then started.
		game.Key(KeyCode.Escape);
		game.Frames(1);
		Join(false);
		Assert.True(game.Shows("Full Room"));
		other.Show("click Start Game;frames 1");
		game.Click("MyGame");
		game.Frames(1);
		Assert.True(game.Shows("Game was started"));

		// The host is gone just as its game is clicked: still listed, nobody answers.
		lock (Engine.Sync)
		{
			other.Stop();
			Thread.Sleep(200);
			game.Click("MyGame");
		}
		game.Frames(1);
		Assert.True(game.Shows("Server Down"));
	}

	[Fact]
	public void StartTellsTheClientsAndLeadsThemIntoTheirLevelsAfterTheHost()
	{
		ClientInTheLevel();
		Assert.Equal(Level.GameState.Started, Level.gameState);
		Assert.NotNull(MultiPlayerComunication.getMultiPlayerCommuniction());
		Assert.True(game.Shows("Move"));
	}

	[Fact]
	public void PlayTogetherSharesTanksMovesAimsSnapshotsWavesGiftsAndGuns()
	{
		Me("Alice");
		Create();
		other = new Device("Bob");
		other.Show("frames 2;click Multiplayer;frames 1;click Join Game");
		Assert.True(Within(5, () => Has(other.Show(), "Button", "MyGame")));
		other.Show("click MyGame;frames 1");
		game.Click("Start Game");
		game.Frames(1);
		StartOnThePoster();
		// Alice's drops are the water gun's gift only, so that the gift Bob takes is known.
		AdesManager ades = AdesManager.getAdesManager();
		ades.adesGameObjects = new[] { ades.adesGameObjects[2] };
		Assert.True(Within(5, () => Has(other.Show(), "Button", "piclATarget")));
		other.Show(StartTheLevel);
		other.Pace(true);

		// Bob registers and gets id 1; both devices show both tanks by name.
		Assert.True(Play(() => Tank(1) != null && game.Shows("Bob") && game.Shows("Alice"), 5), "names here");
		Assert.Equal("Bob", Bean(1).getPlayerName());
		Assert.True(Within(5, () => { string[] shown = other.Show(); return Has(shown, "Label", "Alice") && Has(shown, "Label", "Bob"); }), "names there");

		// Bob's moves and aim reach Alice.
		PlayerBean bob = Bean(1);
		other.Send("touch 126 368");
		Assert.True(Play(() => bob.getPosition().z > -50, 5), "move");
		other.Send("release;frames 1;touch 1254 468");
		Assert.True(Play(() => bob.getFireDirection().x > 0.99f, 5), "aim");
		other.Send("release");

		// Alice's copter and gift reach Bob, who drives onto the gift: his water gun shows on Alice's device.
		GameObject gift = null;
		Assert.True(Play(() => (gift = GameObject.Find("WaterWeaponGIFT(Clone)")) != null, 12), "gift");
		Assert.True(other.Said("plays copter"), "copter");
		Vector3 giftAt = gift.transform.position;
		Assert.True(Play(() =>
		{
			Vector3 way = giftAt - bob.getPosition();
			way.y = 0;
			if (way.magnitude < 4) return true;
			way.Normalize();
			other.Send("touch " + (int)(126 + 100 * way.x) + " " + (int)(468 - 100 * way.z));
			return false;
		}, 5), "drive");
		other.Send("release");
		GunSwitcher guns = Tank(1).GetComponent<GunSwitcher>();
		Assert.True(Play(() => guns.guns.Single(g => g.activeSelf).name == "Water Emiter", 5), "gun");

		// Alice's enemies walk up to the tanks on Bob's device too, and bite there.
		Assert.True(Play(() => other.Said("plays bite"), 10), "bite");

		// Bob shoots Alice's enemies: his score and her next wave reach him.
		Assert.True(Play(() =>
		{
			EnemyBean nearest = SharedData.getSharedData().enemiesBeans.Values.Cast<EnemyBean>()
				.OrderBy(e => (e.getPosition() - bob.getPosition()).sqrMagnitude).FirstOrDefault();
			if (nearest != null)
			{
				Vector3 aim = (nearest.getPosition() - bob.getPosition()).normalized;
				other.Send("touch " + (int)(1154 + 100 * aim.x) + " " + (int)(468 - 100 * aim.z));
			}
			return other.Said("plays nextWave");
		}, 15), "wave");
		other.Send("release");
		Assert.True(Bean(1).getScore() > 0);
		Assert.True(Within(5, () => { string[] shown = other.Show(); return Has(shown, "Box", "2") && shown.Any(l => Regex.IsMatch(l, "^Box \"[1-9][0-9]*/")); }), "score there");
	}

	[Theory]
	[InlineData("Exit")]
	[InlineData("Stop")]
	[InlineData("Dead")]
	public void LeavingOrDyingIsSeenOnTheOtherDevice(string how)
	{
		ClientInTheLevel();
		Assert.True(Within(5, () => Has(other.Show(), "Label", "Bob")));
		if (how == "Dead")
		{
			// Bob's tank is destroyed: Alice hears of it and drops it at once, long before she would
			// drop an idle player (two seconds of her frames).
			other.Pace(false);
			Tank(1).GetComponent<Damage>().addDamage(1000);
			Assert.True(Play(() => Level.gameState == Level.GameState.Ended, 2));
			string[] shown = other.Show("frames 2");
			Assert.False(Has(shown, "Label", "Bob"));
			Assert.True(Has(shown, "Label", "Alice"));
			return;
		}
		if (how == "Exit")
		{
			other.Pace(false);
			Assert.Contains("LoadLevel Menu3DScene", other.Show("key Escape;frames 30;click Exit;frames 1"));
		}
		else other.Stop();
		Assert.True(Play(() => game.Shows("Server Disconnected"), 5));
		Assert.Equal(Level.GameState.Disconnected, Level.gameState);
	}

	/// <summary>A server and a client of this one process, the client in the server's session.</summary>
	ServerInterfaces ServerAndClient()
	{
		game = new Game();
		MultiplayersManager manager = MultiplayersManager.getMultiplayerManager();
		manager.initilizeServerMode("Rules");
		manager.initilizeClientMode();
		Assert.True(manager.connectToGame("Rules"));
		return ServerInterfaces.getServerInterfaces();
	}

	static StreamInputBuffer Read(string data)
	{
		StreamInputBuffer buffer = new StreamInputBuffer();
		buffer.setInputStreamBufferData(data);
		buffer.start();
		return buffer;
	}

	[Fact]
	public void JoinRepliesAnswerJoinedFullOrStartedAndTheRoomListSignalCarriesTheNames()
	{
		ServerInterfaces server = ServerAndClient();
		Settings.maxMultiPlayerNamber = 2;
		foreach (string name in new[] { "Alice", "Bob", "Carl" })
		{
			StreamInputBuffer reply = Read(server.joinRoom(name));
			Assert.Equal(name == "Carl" ? 3 : 1, reply.getByte());
			Assert.Equal(name == "Alice" ? 1 : 2, reply.getByte());
		}

		// The client's list is the signal's; a signal with no names leaves it, as the start signal after it shows.
		List<string> room;
		lock (Engine.Sync)
		{
			server.UpdateJoinedPlayers();
			WaitingRoomMenuScreen.waitingPlayersNames = new List<string>();
		}
		Assert.True(Within(5, () => WaitingRoomMenuScreen.waitingPlayersNames.Count == 2));
		Assert.Equal(new[] { "Alice", "Bob" }, room = WaitingRoomMenuScreen.waitingPlayersNames);
		lock (Engine.Sync)
		{
			new ServerInterfaces().UpdateJoinedPlayers();
			WaitingRoomMenuScreen.waitingPlayersNames = room;
			server.StartGame();
		}
		Assert.True(Within(5, () => ClientInterfaces.getClientInterfaces().startGameInitilizing));
		Assert.Same(room, WaitingRoomMenuScreen.waitingPlayersNames);
		Assert.Equal(2, Read(server.joinRoom("Dan")).getByte());
	}

	[Fact]
	public void SnapshotCarriesPlayersAndPackedEnemiesAndMarksTheMissingDead()
	{
		game = new Game();
		SharedData shared = SharedData.getSharedData();
		shared.addPlayerBean(0, "Alice");
		shared.addPlayerBean(1, "Bob");
		Bean(0).setPosition(new Vector3(1.5f, 0, -60));
		Bean(0).setFireDirection(new Vector2(1, -0.5f));
		Bean(0).setScore(300);
		shared.addEnemyBean(7);
		EnemyBean teddy = shared.getEnemyBean(7);
		teddy.setType(1);
		teddy.setHealthRatio(0.5f);
		teddy.setYRotation(180);
		teddy.setPosition(new Vector3(10, 0, 20));
		teddy.setFireDirection(new Vector2(0, -1));
		shared.buildSharedDataString();
		string snapshot = shared.getStreamData();

		// The client also knows a player and an enemy that the host no longer has, and its own player.
		Bean(0).setPosition(Vector3.zero);
		Bean(0).setScore(0);
		teddy.setHealthRatio(1);
		shared.addPlayerBean(2, "Carl");
		shared.addPlayerBean(3, "Dan");
		shared.addEnemyBean(8);
		GameVariables.gameMode = GameVariables.GameMode.ClientGame;
		GameVariables.playerId = 3;
		for (int i = 1; i <= 4; i++)
		{
			shared.setStreamData(snapshot);
			shared.update();
			Assert.Equal(i > 3, shared.getEnemyBean(8).isDead);
		}
		Assert.Equal(new Vector3(1.5f, 0, -60), Bean(0).getPosition());
		Assert.Equal(new Vector2(1, -63 / 127f), Bean(0).getFireDirection());
		Assert.Equal(300, Bean(0).getScore());
		Assert.False(Bean(1).isDead);
		Assert.True(Bean(2).isDead);
		Assert.False(Bean(3).isDead);
		Assert.False(teddy.isDead);
		Assert.Equal(new Vector3(10, 0, 20), teddy.getPosition());
		Assert.Equal(new Vector2(0, -1), teddy.getFireDirection());
		Assert.Equal(127 / 255f, teddy.getHealthRatio());
		Assert.Equal(127 * 360 / 255f, teddy.getYRotation());
	}

	[Fact]
	public void RegisterAnswersTheIdAndThePlayersAndUpdatesAnswerTheSnapshot()
	{
		Me("Alice", "Level0");
		GameVariables.gameMode = GameVariables.GameMode.ServerGame;
		GameObject.Find("LevelLoader").GetComponent<LevelLoader>().startLoading();
		game.Frames(2);
		ServerInterfaces server = ServerInterfaces.getServerInterfaces();
		StreamInputBuffer reply = Read(server.register("Bob"));
		Assert.Equal(1, reply.getByte());
		Assert.Equal(1, reply.getByte());
		Assert.Equal(0, reply.getByte());
		Assert.Equal("Alice", reply.getString());
		Assert.Equal(new Vector3(0, 0, -60), reply.getVectro3());
		game.Frames(1);

		// Bob's update: his id, position and aim packed in two bytes (255: 1, 1: -1).
		StreamOutputBuffer update = new StreamOutputBuffer();
		update.addData((byte)1);
		update.addData(new Vector3(5, 0, 7));
		update.addData((byte)255);
		update.addData((byte)1);
		Bean(1).idleTime = 1;
		Assert.Equal(SharedData.getSharedData().getStreamData(), server.updatePlayerData(update.getStreamData()));
		Assert.Equal(new Vector3(5, 0, 7), Bean(1).getPosition());
		Assert.Equal(new Vector2(1, -1), Bean(1).getFireDirection());
		Assert.Equal(0, Bean(1).idleTime);
	}

	[Fact]
	public void ClientStaysWhileItsUpdatesAreAnsweredAndIsDisconnectedWhenTheyKeepFailing()
	{
		ServerAndClient();
		SharedData shared = SharedData.getSharedData();
		shared.addPlayerBean(0, "Bob");
		shared.buildSharedDataString();
		GameVariables.gameMode = GameVariables.GameMode.ClientGame;
		GameVariables.playerId = 0;
		Level.gameState = Level.GameState.Started;
		shared.start();
		Thread.Sleep(1500);
		Assert.Equal(Level.GameState.Started, Level.gameState);
		MultiplayersManager.getMultiplayerManager().disconnect();
		Assert.True(Within(2, () => Level.gameState == Level.GameState.Disconnected));
	}
}
