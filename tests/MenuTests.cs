// The menu side of the game (launch, tutorial, main menu, rate prompt, options, texts, level
// choice, sound), played through the example's scenes, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test but the stream-buffer one runs a scene through a Game in a using block; PlayerPrefs,
/// Settings and Engine are static, so a test sets any stored value its checks depend on.
/// </summary>
public class MenuTests
{
	[Fact]
	public void LaunchFadesTheSplashThenTellsTheStoryThenTheTutorialOnce()
	{
		using (Game game = new Game("SplashScene"))
		{
			// The first 50 frames stay on the splash; the story scene must then come within 300
			// frames, and by then lunchCounter has counted this one launch.
			game.Frames(50);
			Assert.Equal("SplashScene", Engine.SceneName);
			Assert.True(game.Until(() => Engine.SceneName == "StoryScene", 300));
			Assert.Equal(1, PlayerPrefs.GetInt("lunchCounter"));
			Assert.True(game.Until(() => Engine.SceneName == "TutorialScene", 600));
			// One more frame lets the tutorial scene run before WatchTutorial is read.
			game.Frames(1);
			Assert.Equal(1, PlayerPrefs.GetInt("WatchTutorial"));

			// On a second pass WatchTutorial is already 1, so a touch on the story goes straight
			// to the main menu instead of the tutorial.
			Engine.LoadScene("StoryScene");
			game.Frames(2);
			game.Touch(600, 300);
			game.Frames(1);
			Assert.Equal("Menu3DScene", Engine.SceneName);
		}
	}

	[Fact]
	public void TutorialTurnsPagesByButtonsAndSwipesAndLeaves()
	{
		using (Game game = new Game("TutorialScene"))
		{
			game.Frames(2);
			Assert.False(game.Shows("Prev"));
			// A click at 20% across and 77% down the first page hits the poster link, which opens
			// posterURL.
			game.Click(Screen.width * 0.2f, Screen.height * 0.77f);
			Assert.True(game.Said("OpenURL " + Settings.posterURL));
			game.Click("Next");
			game.Frames(1);
			Assert.True(game.Shows("tutorial2"));
			game.Click("Prev");
			game.Frames(1);
			Assert.True(game.Shows("tutorial1"));

			// A drag from x 700 to 560, held over several frames, is one leftward swipe of 140
			// pixels; it must turn exactly one page, tutorial1 to tutorial2, and not one per
			// frame.
			game.Touch(700, 300);
			game.Frames(1);
			game.Touch(640, 300);
			game.Frames(1);
			game.Touch(560, 300);
			game.Frames(2);
			game.Release();
			game.Frames(1);
			Assert.True(game.Shows("tutorial2"), "one swipe turns one page");

			// Three Next clicks from page 2 reach page 5, the last, where Next is no longer drawn.
			for (int i = 0; i < 3; i++) game.Click("Next");
			game.Frames(1);
			Assert.True(game.Shows("tutorial5"));
			Assert.False(game.Shows("Next"));
			game.Click("Exit");
			Assert.Equal("Menu3DScene", Engine.SceneName);

			Engine.LoadScene("TutorialScene");
			game.Key(KeyCode.Escape);
			Assert.Equal("Menu3DScene", Engine.SceneName);
		}
	}

	[Theory]
	[InlineData("Single player", "1")]
	[InlineData("Multiplayer", "Create Game")]
	[InlineData("Options", "Sound Settings")]
	[InlineData("TOS", "Terms of Use for")]
	[InlineData("Credits", "Northwind Game Studio")]
	[InlineData("Connect", "Login to know your online rank")]
	[InlineData("Scoreboard", "Loading Scoreboards")]
	public void MainMenuButtonsOpenTheirScreensAndBackReturns(string button, string screenText)
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			game.Click(button);
			// Waits up to 5 frames for a GUI text starting with the screen's marker; a "Connection
			// error :" text is accepted in its place.
			Assert.True(game.Until(() => Engine.GuiCalls.Any(c => c.text.StartsWith(screenText) || c.text.StartsWith("Connection error :")), 5), screenText);
			game.Key(KeyCode.Escape);
			game.Frames(1);
			Assert.True(game.Shows("Single player"));
		}
	}

	[Fact]
	public void MainMenuTutorialLoadsTheTutorialAndMoreAppsOpensItsPage()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			game.Click("More Apps");
			Assert.True(game.Said("OpenURL " + Settings.moreAppsURL));
			game.Click("Tutorial");
			Assert.True(game.Until(() => Engine.SceneName == "TutorialScene", 200));
		}
	}

	[Fact]
	public void BackWalksTheScreenStackThenQuitsOrAsksForARating()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			// Back pops one screen at a time: the create form returns to the multiplayer screen
			// with the back sound, then the main menu, and nothing quits yet.
			game.Click("Multiplayer");
			game.Frames(1);
			game.Click("Create Game");
			game.Frames(1);
			Assert.True(game.Shows("Game Name"));
			game.Key(KeyCode.Escape);
			game.Frames(1);
			Assert.True(game.Shows("Create Game"));
			Assert.True(game.Said("plays back"));
			game.Key(KeyCode.Escape);
			game.Frames(1);
			Assert.True(game.Shows("Single player"));
			Assert.False(Engine.QuitRequested);

			// With lunchCounter at RateMeScreen.lunchAfter, Escape on the main menu opens the
			// rating scene instead of quitting.
			PlayerPrefs.SetInt("lunchCounter", RateMeScreen.lunchAfter);
			game.Key(KeyCode.Escape);
			Assert.Equal("RateMeScene", Engine.SceneName);

			Engine.LoadScene("Menu3DScene");
			// lunchCounter is still at lunchAfter here, so it is isRated at -1 alone that makes
			// Escape quit.
			PlayerPrefs.SetInt("isRated", -1);
			game.Key(KeyCode.Escape);
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void RatePromptRatesRemindsOrDeclines()
	{
		using (Game game = new Game("RateMeScene"))
		{
			game.Frames(1);
			// Opening the prompt sets lunchCounter back to 0.
			Assert.Equal(0, PlayerPrefs.GetInt("lunchCounter"));
			// The rate button's text only starts with "Rate ", so it is found by prefix and
			// clicked at its rect's centre.
			GuiCall rate = Engine.GuiCalls.First(c => c.kind == "Button" && c.text.StartsWith("Rate "));
			game.Click(rate.rect.x + rate.rect.width / 2, rate.rect.y + rate.rect.height / 2);
			lock (Engine.Lines) Assert.Contains(Engine.Lines, line => line.StartsWith("OpenURL market://details?id="));
			Assert.Equal(1, PlayerPrefs.GetInt("isRated"));
			Assert.False(Engine.QuitRequested);

			// Remind me later takes lunchCounter from 5 to 0 and quits; No, Thanks stores isRated
			// -1 and quits; Escape quits too.
			PlayerPrefs.SetInt("lunchCounter", 5);
			game.Click("Remind me later ");
			Assert.Equal(0, PlayerPrefs.GetInt("lunchCounter"));
			Assert.True(Engine.QuitRequested);

			// Reset comes before each later choice so that the QuitRequested seen afterwards comes
			// from that choice.
			Engine.Reset();
			Engine.LoadScene("RateMeScene");
			game.Frames(1);
			game.Click("No, Thanks");
			Assert.Equal(-1, PlayerPrefs.GetInt("isRated"));
			Assert.True(Engine.QuitRequested);

			Engine.Reset();
			Engine.LoadScene("RateMeScene");
			game.Key(KeyCode.Escape);
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void OptionsAreStoredAndReadBackWhenTheScreenIsLeft()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			game.Click("Options");
			game.Frames(1);
			// One click on each toggle stores 1 in its pref, which relaodAllData reads back as the
			// sound switched off.
			game.Click(" Sound Effects");
			game.Click(" Background Music");
			game.Click("High");
			game.Click(Control("TextField").rect.center.x, Control("TextField").rect.center.y);
			game.Type("Bob");
			game.Key(KeyCode.Escape);
			Assert.Equal(1, PlayerPrefs.GetInt("SoundsEffect"));
			Assert.Equal(1, PlayerPrefs.GetInt("BackgroundMusic"));
			// The flag is set true first, so the false read after relaodAllData must come from the
			// stored pref.
			Settings.enableSoundsEffects = true;
			Settings.relaodAllData();
			Assert.False(Settings.enableSoundsEffects);
			Assert.False(Settings.enableBackgroundMusic);
			// Clicking "High" stores graphics level 2.
			Assert.Equal(2, Settings.graphicsLevelOption);
			Assert.Equal("Bob", Settings.playerDisplayName);

			game.Click("Options");
			game.Frames(1);
			game.Click(Control("TextField").rect.center.x, Control("TextField").rect.center.y);
			// An emptied name field reads back as "no name" once the screen is left.
			game.Type("");
			game.Key(KeyCode.Escape);
			Assert.Equal("no name", Settings.playerDisplayName);
		}
	}

	/// <summary>
	/// Takes the last GUI call of the kind, the one drawn latest.
	/// </summary>
	static GuiCall Control(string kind) { return Engine.GuiCalls.Last(c => c.kind == kind); }

	[Theory]
	[InlineData("TOS", "ALU")]
	[InlineData("Credits", "Lega")]
	public void TermsAndCreditsShowTheirTextAndScrollByDragging(string button, string textAsset)
	{
		using (Game game = new Game("Menu3DScene"))
		{
			// The text asset's own content finds the label that shows it.
			string content = ((TextAsset)Resources.Load(textAsset)).text;
			game.Frames(2);
			game.Click(button);
			game.Frames(1);
			GuiCall text = game.Control(content);
			float top = text.rect.y;
			// A drag from y 500 to 400 moves the text by the same 100 pixels: its rect y goes from
			// top to top - 100.
			game.Touch(600, 500);
			game.Frames(1);
			game.Touch(600, 400);
			game.Frames(2);
			game.Release();
			game.Frames(1);
			text = game.Control(content);
			Assert.Equal(top - 100, text.rect.y);
		}
	}

	[Fact]
	public void LevelChoiceOpensTheMethodScreenWhoseBoxesLoadTheLevels()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			game.Click("Single player");
			game.Frames(1);
			Assert.True(game.Shows("1"));
			Assert.False(game.Shows("2"));
			// waveCounter is set to 7 so that choosing a level can be seen to reset it to 0.
			EnemyEmitter.waveCounter = 7;
			game.Click("1");
			game.Frames(1);
			Assert.Equal(0, EnemyEmitter.waveCounter);
			Assert.Equal(GameVariables.GameMode.SoloGame, GameVariables.gameMode);

			GuiCall box = game.Control("useOrTarget");
			// Touching the box 10 pixels below its top puts the yellowBox highlight on the box's
			// own rect; releasing, then clicking, loads Level00.
			game.Touch(box.rect.center.x, box.rect.y + 10);
			game.Frames(1);
			Assert.Equal(box.rect, Engine.GuiCalls.Single(c => c.text == "yellowBox").rect);
			game.Release();
			game.Click("useOrTarget");
			Assert.True(game.Until(() => Engine.SceneName == "Level00", 200));

			Engine.LoadScene("Menu3DScene");
			game.Frames(1);
			game.Click("Single player");
			game.Frames(1);
			game.Click("1");
			game.Frames(1);
			// Within 20 frames the piclATarget box shows the Loading screen, and Level0 follows.
			game.Click("piclATarget");
			game.Frames(20);
			Assert.Contains(Engine.GuiCalls, c => c.text == "Loading");
			Assert.True(game.Until(() => Engine.SceneName == "Level0", 200));

			Engine.LoadScene("Menu3DScene");
			game.Frames(1);
			game.Click("Single player");
			game.Frames(1);
			game.Click("1");
			game.Frames(1);
			game.Click("Press me if you are not sure what we are talking about");
			game.Frames(1);
			Assert.Equal("TutorialScene", Engine.SceneName);
		}
	}

	[Fact]
	public void LevelGridOpensLevelsUpToTheLastOpenOneOfThirty()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			// lastOpenLevel 3 opens buttons 1 to 4, one past the stored value; the other 26 of the
			// 30 levels are drawn as lock boxes (4 + 26 = 30).
			PlayerPrefs.SetInt("lastOpenLevel", 3);
			game.Frames(2);
			game.Click("Single player");
			game.Frames(1);
			// Level buttons are the Button calls whose non-empty text is all digits.
			string[] open = Engine.GuiCalls.Where(c => c.kind == "Button" && c.text.All(char.IsDigit) && c.text != "").Select(c => c.text).ToArray();
			Assert.Equal(new[] { "1", "2", "3", "4" }, open);
			Assert.Equal(26, Engine.GuiCalls.Count(c => c.kind == "Box" && c.text == "lock"));
		}
	}

	[Fact]
	public void ClicksPlayTheirSoundUnlessEffectsAreOffAndMusicFollowsItsSetting()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			Assert.True(game.Said("plays music"));
			game.Click("Single player");
			Assert.True(game.Said("plays click"));

			// Lines is cleared so the Said checks below see only what the reloaded scene prints.
			Engine.Lines.Clear();
			// Both prefs at 1 turn effects and music off after relaodAllData, so neither the click
			// sound nor the music plays.
			PlayerPrefs.SetInt("SoundsEffect", 1);
			PlayerPrefs.SetInt("BackgroundMusic", 1);
			Settings.relaodAllData();
			Engine.LoadScene("Menu3DScene");
			game.Frames(2);
			game.Click("Multiplayer");
			Assert.False(game.Said("plays click"));
			Assert.False(game.Said("plays music"));
		}
	}

	[Fact]
	public void StreamBuffersWriteAndReadBackEveryKindOfValue()
	{
		StreamOutputBuffer output = new StreamOutputBuffer();
		output.flush();
		output.addData((byte)200);
		output.addData((short)-1234);
		output.addData(1.5f);
		output.addData(new Vector2(-2, 3.25f));
		output.addData(new Vector3(1, -2, 3));
		output.addData("tank one");
		output.addData((byte)7);
		// convertToHex writes 200 as the two uppercase digits C8.
		Assert.Equal("C8", MathHelper.convertToHex((byte)200));

		StreamInputBuffer input = new StreamInputBuffer();
		input.setInputStreamBufferData(output.getStreamData());
		input.start();
		// Each value is read back with the getter for its written type, in write order; 200 comes
		// back unsigned and -1234 keeps its sign.
		Assert.Equal(200, input.getByte());
		Assert.Equal(-1234, input.getShort());
		Assert.Equal(1.5f, input.getFloat());
		Assert.Equal(new Vector2(-2, 3.25f), input.getVectro2());
		Assert.Equal(new Vector3(1, -2, 3), input.getVectro3());
		Assert.Equal("tank one", input.getString());
		Assert.Equal(7, input.getByte());
	}

	[Fact]
	public void DustDriftsAcrossTheMenu()
	{
		using (Game game = new Game("Menu3DScene"))
		{
			game.Frames(2);
			Rect[] before = Engine.GuiCalls.Where(c => c.text == "dust").Select(c => c.rect).ToArray();
			game.Frames(5);
			Rect[] after = Engine.GuiCalls.Where(c => c.text == "dust").Select(c => c.rect).ToArray();
			Assert.Equal(400, before.Length);
			// After 5 more frames, over 300 of the 400 dust rects must lie further right; the
			// check asks for most of them, not all.
			Assert.True(Enumerable.Range(0, 400).Count(i => after[i].x > before[i].x) > 300);
		}
	}
}
