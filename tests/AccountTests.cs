// Accounts and the scoreboard against the account server stand-in (stubs/AccountServer), which the
// game reaches as a run does: through the http_proxy setting, read at each request.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>One stand-in server for the test class, on a free loopback port; its request log is kept.</summary>
public class AccountServerProcess : IDisposable
{
	/// <summary>
	/// The account server runs as a separate dotnet process for the whole test class; its standard
	/// error lines are gathered into log, and Logged searches them.
	/// </summary>
	readonly Process process;
	readonly List<string> log = new List<string>();
	public readonly string Proxy;

	public AccountServerProcess()
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "AccountServer.dll");
		// The process is started from AccountServer.dll beside the test binaries; with a port of 0
		// the actual address is learned from its first standard output line, read below.
		process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 0")
			{ RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false });
		// This handler runs on a reader thread while Logged runs on the test thread, so both take
		// the lock on log.
		process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
		process.BeginErrorReadLine();
		// This blocks until the server prints its first line; a null line means its output closed
		// before it announced itself, so construction fails and no test in the class runs.
		string line = process.StandardOutput.ReadLine() ?? throw new Exception("the account server did not start");
		Proxy = "http://" + line.Substring(line.LastIndexOf(' ') + 1); // "AccountServer listening on 127.0.0.1:PORT"
	}

	/// <summary>
	/// A substring match on any logged line, so one call can wait for a server-side result that the
	/// GUI does not show.
	/// </summary>
	public bool Logged(string text) { lock (log) return log.Any(l => l.Contains(text)); }

	public void Dispose()
	{
		// WaitForExit after Kill makes sure the process has ended before its handle is released.
		process.Kill();
		process.WaitForExit();
		process.Dispose();
	}
}

/// <summary>Answers every request with one fixed body (the answers the stand-in never gives), or, for a null body, not before it is disposed.</summary>
sealed class CannedServer : IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port; Proxy reads the chosen port from LocalEndpoint,
	/// which is known once Start has run.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// Set by Dispose; a handler that was told to stay silent waits on it.
	/// </summary>
	readonly ManualResetEventSlim disposed = new ManualResetEventSlim();
	public string Proxy { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public CannedServer(string body)
	{
		listener.Start();
		new Thread(() =>
		{
			try
			{
				// Connections are served one at a time, and the loop ends when Dispose stops the
				// listener and the blocked accept throws one of the exceptions caught below.
				while (true)
					using (TcpClient client = listener.AcceptTcpClient())
					{
						StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
						int length = 0;
						// Header lines are read up to the blank line that ends them; Substring(15)
						// drops "Content-Length:", and int.Parse accepts the leading space, so
						// "Content-Length: 42" gives 42.
						for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
							if (line.StartsWith("Content-Length:")) length = int.Parse(line.Substring(15));
						// The request body is read and thrown away, so the client has finished
						// sending before any answer goes out; a url-encoded form is ASCII, so
						// characters and bytes count the same.
						if (length > 0) reader.ReadBlock(new char[length], 0, length);
						// With a null body the connection stays open and unanswered until Dispose,
						// and then the thread returns, so no further connection is accepted.
						if (body == null) { disposed.Wait(); return; }
						// body.Length serves as the byte count only because the body is written as
						// ASCII; Connection: close asks the client not to reuse the socket.
						client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
					}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
	}

	/// <summary>
	/// Stopping the listener ends the accept loop; Set releases a handler waiting on a silent
	/// connection.
	/// </summary>
	public void Dispose() { listener.Stop(); disposed.Set(); }
}

/// <summary>
/// The fixture shares one server process among all tests of the class; each test points http_proxy
/// at it in the constructor and puts the earlier value back in Dispose.
/// </summary>
public class AccountTests : IClassFixture<AccountServerProcess>, IDisposable
{
	readonly AccountServerProcess server;
	/// <summary>
	/// Read when the instance is built, before the constructor changes the variable, so Dispose can
	/// restore what was there before this test.
	/// </summary>
	readonly string proxyBefore = Environment.GetEnvironmentVariable("http_proxy");

	public AccountTests(AccountServerProcess server)
	{
		this.server = server;
		Proxy(server.Proxy);
	}

	public void Dispose() { Environment.SetEnvironmentVariable("http_proxy", proxyBefore); }

	/// <summary>
	/// Only the lower-case name is set; WWW's Client reads http_proxy before HTTP_PROXY and does so
	/// at each request, so a change here redirects the next request a test sends.
	/// </summary>
	static void Proxy(string url) { Environment.SetEnvironmentVariable("http_proxy", url); }

	/// <summary>A loopback port that nothing listens on: the server is down.</summary>
	static string ServerDown()
	{
		// The system hands out a free port, and the listener is closed straight away, so a request
		// to that port finds nothing listening unless another socket has taken it in the meantime.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return "http://127.0.0.1:" + port;
	}

	/// <summary>Runs frames until the condition holds, giving the requests wall time (10 s at most).</summary>
	static bool Wait(Game game, Func<bool> condition)
	{
		// Each failed check sleeps 5 ms, and 2000 frames of sleeping come to about 10 s;
		// Game.Until also checks once more after the last frame.
		return game.Until(() => { if (condition()) return true; Thread.Sleep(5); return false; }, 2000);
	}

	/// <summary>
	/// A prefix match, for messages such as "Connection error:" followed by the detail of the
	/// failure.
	/// </summary>
	static bool ShowsStart(string prefix) { return Engine.GuiCalls.Any(c => c.text.StartsWith(prefix)); }

	/// <summary>Clicks the field drawn after the label and types the text into it.</summary>
	static void Fill(Game game, string label, string text)
	{
		// The input field is the GUI call drawn just after the Box that carries the label; the
		// click lands in its middle to focus it, and Type enters the text in the next frame.
		GuiCall field = Engine.GuiCalls[Engine.GuiCalls.FindIndex(c => c.kind == "Box" && c.text == label) + 1];
		game.Click(field.rect.x + field.rect.width / 2, field.rect.y + field.rect.height / 2);
		game.Type(text);
	}

	static void CreateUser(string name, string password)
	{
		// The account is made through AccountManager.signUp directly, without the menu, polling up
		// to 1000 × 10 ms; a positive number in the answer counts as success, and the message
		// shows the answer and any error.
		WWW request = AccountManager.signUp(name, password, name + "@mail.test");
		for (int i = 0; i < 1000 && !request.isDone; i++) Thread.Sleep(10);
		Assert.True(int.TryParse(request.text, out int id) && id > 0, "sign up " + name + ": " + request.text + request.error);
	}

	static Game Menu(string userName = null, string password = null)
	{
		Game game = new Game();
		// The login is saved before the menu scene loads, so the menu finds it on its first frame;
		// one frame then draws the controls that Click looks for.
		if (userName != null) AccountManager.saveData(userName, password);
		Engine.LoadScene("Menu3DScene");
		game.Frames(1);
		return game;
	}

	static void OpenSignUp(Game game)
	{
		game.Click("Connect");
		game.Frames(1);
		game.Click("Create Account");
		game.Frames(1);
		Fill(game, "User Name", "newcomer");
		Fill(game, "Password", "secret1");
		Fill(game, "email", "newcomer@mail.test");
	}

	[Fact]
	public void SignUpStoresTheNewAccountOnceTheServerIsUp()
	{
		using Game game = Menu();
		OpenSignUp(game);
		// The proxy is changed only after the form is filled, so the Sign Up request is the one
		// that meets a server that is down.
		Proxy(ServerDown());
		game.Click("Sign Up");
		Assert.True(Wait(game, () => game.Shows("try again")));
		Assert.True(ShowsStart("Connection error:"));

		// The form is sent again without being filled in anew, so the stored user name also shows
		// that the fields survive the error screen.
		Proxy(server.Proxy);
		game.Click("try again");
		game.Frames(1);
		game.Click("Sign Up");
		Assert.True(Wait(game, () => game.Shows("Single player")));
		Assert.Equal("newcomer", PlayerPrefs.GetString("userName"));
		Assert.Equal("secret1", PlayerPrefs.GetString("password"));
		Assert.Equal(1, PlayerPrefs.GetInt("validLoginInfo"));
	}

	[Fact]
	public void SignInStoresOnlyTheRightLogin()
	{
		CreateUser("signer", "secret2");
		using Game game = Menu();
		game.Click("Connect");
		game.Frames(1);
		game.Click("Sign In");
		game.Frames(1);
		// Clicking with empty fields leaves the form on screen.
		Assert.True(game.Shows("Sign In"), "empty fields send nothing: the form stays");

		Fill(game, "User Name", "signer");
		Fill(game, "Password", "wrong");
		game.Click("Sign In");
		Assert.True(Wait(game, () => game.Shows("sign in again")));
		Assert.True(game.Shows("Invalid user name or password"));
		// A refused login leaves validLoginInfo at 0 and stores nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("validLoginInfo"));

		game.Click("sign in again");
		game.Frames(1);
		// Only the password is filled again; the user name entered earlier is kept.
		Fill(game, "Password", "secret2");
		game.Click("Sign In");
		Assert.True(Wait(game, () => game.Shows("Single player")));
		Assert.Equal("signer", PlayerPrefs.GetString("userName"));
		Assert.Equal("secret2", PlayerPrefs.GetString("password"));
		Assert.Equal(1, PlayerPrefs.GetInt("validLoginInfo"));
	}

	[Fact]
	public void ForgottenPasswordIsSentForAKnownEmailOnly()
	{
		CreateUser("forgetful", "secret3");
		using Game game = Menu();
		game.Click("Connect");
		game.Frames(1);
		game.Click("Forgot Password !");
		game.Frames(1);
		// An email the server does not know ends on the same "Connection error:" screen as a
		// failure to reach it.
		Fill(game, "Your Email", "nobody@mail.test");
		game.Click("Send My Password");
		Assert.True(Wait(game, () => game.Shows("try again")));
		Assert.True(ShowsStart("Connection error:"));

		game.Click("try again");
		game.Frames(1);
		Fill(game, "Your Email", "forgetful@mail.test");
		game.Click("Send My Password");
		Assert.True(Wait(game, () => game.Shows("Single player")));
	}

	[Fact]
	public void LoginTabSignsInTheStoredLoginAndTriesAgainOnTheMainMenu()
	{
		CreateUser("tabby", "secret4");
		using Game game = Menu("tabby", "secret4");
		Assert.True(game.Shows("Trying to connect"));
		Assert.True(Wait(game, () => game.Shows("Welecome tabby")));
		game.Frames(200);
		// After 200 frames the welcome label has settled at y 0; with a failed login the label
		// ends at -30, as the last test shows.
		Assert.Equal(0, game.Control("Welecome tabby").rect.y);

		// Changing the saved password makes the next attempt fail; leaving Options with Escape
		// brings the main menu back, and it tries to connect again.
		PlayerPrefs.SetString("password", "changed");
		game.Click("Options");
		game.Frames(1);
		game.Key(KeyCode.Escape);
		Assert.True(game.Shows("Trying to connect"));
		Assert.True(Wait(game, () => game.Shows("Faild to login")));
	}

	[Fact]
	public void ScoreboardShowsTheTableInTwoHalvesWithTheSignedInUserHighlighted()
	{
		CreateUser("someone", "secret5");
		CreateUser("averyveryverylongname", "secret5");
		using Game game = Menu("averyveryverylongname", "secret5");
		// The silent server never answers, so after 50 frames the loading text is still shown;
		// Escape leaves the scoreboard before the using block disposes the server.
		using (CannedServer silent = new CannedServer(null))
		{
			Proxy(silent.Proxy);
			game.Click("Scoreboard");
			game.Frames(50);
			Assert.True(ShowsStart("Loading Scoreboards ."));
			game.Key(KeyCode.Escape);
		}
		Proxy(server.Proxy);
		game.Click("Scoreboard");
		Assert.True(Wait(game, () => game.Shows("Player")));

		List<GuiCall> calls = Engine.GuiCalls;
		// "averyveryverylongname" has 21 characters; its first 15 are "averyveryverylo".
		int mine = calls.FindIndex(c => c.text == "averyveryverylo");
		Assert.True(mine > 0, "long names are cut to 15 characters");
		// A row's colour is read from the call drawn just before its name cell: yellow for the
		// signed-in user, grey for the others.
		Assert.Equal(new Color(0.9f, 0.9f, 0, 1), calls[mine - 1].color);
		Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1), calls[calls.FindIndex(c => c.text == "someone") - 1].color);
		// Rank cells are found as non-empty Boxes 28 wide; the first rank is 1, the first is drawn
		// left of the screen's middle and the last right of it.
		List<GuiCall> ranks = calls.Where(c => c.kind == "Box" && c.rect.width == 28 && c.text != "").ToList();
		Assert.Equal("1", ranks[0].text);
		Assert.True(ranks[0].rect.x < Screen.width / 2 && ranks.Last().rect.x > Screen.width / 2, "the first rank left, the last right");

		game.Key(KeyCode.Escape);
		Proxy(ServerDown());
		game.Click("Scoreboard");
		// The scoreboard's error text has a space before the colon, unlike the sign-up screens'
		// "Connection error:".
		Assert.True(Wait(game, () => ShowsStart("Connection error :")));
	}

	[Fact]
	public void LeavingALevelSignedInSendsTheScoreToTheScoreboard()
	{
		CreateUser("uploader", "secret6");
		using Game game = new Game("Level0");
		AccountManager.saveData("uploader", "secret6");
		// With the poster seen the level runs without pressing Start; the score is set directly,
		// and then Escape and Exit leave the level.
		TrackableBehaviour.CameraSeesPoster(true);
		game.Frames(20);
		GameVariables.playerScore = 4321;
		game.Key(KeyCode.Escape);
		game.Frames(50);
		game.Click("Exit");
		Assert.True(game.Said("LoadLevel Menu3DScene"));
		// The GUI shows nothing of the upload, so the test waits for the matching line in the
		// server's request log.
		Assert.True(Wait(game, () => server.Logged("requestID=3 -> 200 1")));

		game.Frames(1);
		game.Click("Scoreboard");
		Assert.True(Wait(game, () => game.Shows("uploader")));
		List<GuiCall> boxes = Engine.GuiCalls.Where(c => c.kind == "Box").ToList();
		// The score is the Box drawn right after the name Box in the same row.
		Assert.Equal("4321", boxes[boxes.FindIndex(c => c.text == "uploader") + 1].text);
	}

	/// <summary>The scoreboard as shown: each row as "L/R rank name score" (which half, its cells), or the error.</summary>
	static string Scoreboard()
	{
		List<GuiCall> boxes = Engine.GuiCalls.Where(c => c.kind == "Box").ToList();
		GuiCall error = boxes.FirstOrDefault(c => c.text.StartsWith("Connection error :"));
		if (error != null) return error.text;
		// Skip drops every Box up to and including "Player" and the three after it, and y > 200
		// keeps only table cells; the cells then go in threes as rank, name and score.
		List<GuiCall> cells = boxes.Skip(boxes.FindIndex(c => c.text == "Player") + 4).Where(c => c.rect.y > 200).ToList();
		return string.Join("|", Enumerable.Range(0, cells.Count / 3).Select(i =>
			(cells[3 * i].rect.x < Screen.width / 2 ? "L " : "R ") + string.Join(" ", cells.Skip(3 * i).Take(3).Select(c => c.text))));
	}

	/// <summary>
	/// In the first case three rows give two on the left and one on the right, followed by an empty
	/// row ("R" and three empty cells give "R   "); in the second, the rank and name left without a
	/// score are not shown; the "Scores" header ends on the error.
	/// </summary>
	[Theory]
	[InlineData("Fdorws,1,ann,30,2,bob,20,3,cy,10", "L 1 ann 30|L 2 bob 20|R 3 cy 10|R   ")]
	[InlineData("Fdorws,1,ann,30,2,bob", "L 1 ann 30|R   ")]
	[InlineData("Scores,1,ann,30,2,bob,20", "Connection error :")]
	public void ScoreboardParsesTheAnswer(string answer, string shown)
	{
		using CannedServer canned = new CannedServer(answer);
		Proxy(canned.Proxy);
		using Game game = Menu();
		game.Click("Scoreboard");
		game.Frames(1);
		// The wait ends when the loading text is gone, whether the table or the error has replaced
		// it.
		Assert.True(Wait(game, () => !ShowsStart("Loading Scoreboards")));
		Assert.Equal(shown, Scoreboard());
	}

	/// <summary>
	/// The numbers -1 to -5 each give their own refusal and a "sign up again" button; an answer
	/// that is not a number, such as "busy", ends on the connection error and "try again".
	/// </summary>
	[Theory]
	[InlineData("-1", "the user name that you chose already exist", "sign up again")]
	[InlineData("-2", "the email that you enter already exist", "sign up again")]
	[InlineData("-3", "user name should be 3-22 characters", "sign up again")]
	[InlineData("-4", "password should be 4-22 characters", "sign up again")]
	[InlineData("-5", "not a valid email address", "sign up again")]
	[InlineData("busy", "Connection error:", "try again")]
	public void SignUpRefusalsShowTheirMessage(string answer, string message, string button)
	{
		using CannedServer canned = new CannedServer(answer);
		Proxy(canned.Proxy);
		using Game game = Menu();
		OpenSignUp(game);
		game.Click("Sign Up");
		Assert.True(Wait(game, () => game.Shows(button)));
		Assert.True(game.Shows(message));
		Assert.Equal(0, PlayerPrefs.GetInt("validLoginInfo"));
	}

	[Fact]
	public void LoginTabSendsNothingForEmptyStoredCredentials()
	{
		using Game game = new Game();
		// A valid-login flag without a saved name or password makes the first frame show the
		// failure, with no request sent; after 200 frames the label rests at y -30.
		PlayerPrefs.SetInt("validLoginInfo", 1);
		Engine.LoadScene("Menu3DScene");
		game.Frames(1);
		Assert.True(game.Shows("Faild to login"));
		game.Frames(200);
		Assert.Equal(-30, game.Control("Faild to login").rect.y);
	}
}
