// Drives the game as the example host does: the same scenes, frames, clicks, keys and touches,
// with a fresh PlayerPrefs file and fresh game state for each test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	public readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

	public Game(string scene = null)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Engine.Print = null;
		Engine.Reset();
		TrackableBehaviour.CameraSeesPoster(false);
		ResetGameState();
		Scenes.Register();
		if (scene != null) Engine.LoadScene(scene);
	}

	/// <summary>The game's statics as a fresh launch has them.</summary>
	static void ResetGameState()
	{
		Settings.relaodAllData();
		GameVariables.playerId = -1;
		GameVariables.gameMode = GameVariables.GameMode.SoloGame;
		GameVariables.isOnRAIT = false;
		GameVariables.isDetectGameFeild = false;
		GameVariables.isObserveGame = false;
		GameVariables.playerScore = 0;
		EnemyEmitter.waveCounter = 0;
		EnemyGenerator.enemiesValues = 0;
		MainGUI.healtRatio = 0;
		MainGUI.mainEnemyRatio = 0;
		MainGUI.enemyIcon = null;
		Level.gameState = Level.GameState.NotRunning;
		Level.playerState = Level.PlayerState.Playing;
		SharedData.destroy();
		MultiplayersManager.getMultiplayerManager().disconnect();
	}

	public void Frames(int n) { for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame(); }

	/// <summary>Clicks the middle of the last control drawn with that text, as `click TEXT` does.</summary>
	public void Click(string text)
	{
		GuiCall control = Engine.GuiCalls.LastOrDefault(c => c.text == text);
		Assert.True(control != null, "no control " + text + " in: " + string.Join(" | ", Engine.GuiCalls.Select(c => c.text).Distinct()));
		Click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
	}

	public void Click(float x, float y)
	{
		Engine.Click = new Vector2(x, y);
		Engine.Frame();
	}

	public void Type(string text)
	{
		Engine.Typed = text;
		Engine.Frame();
	}

	public void Key(KeyCode key)
	{
		Engine.Keys.Add(key);
		Engine.Frame();
	}

	public void Touch(float x, float y) { Engine.Touch = new Vector2(x, y); }
	public void Release() { Engine.Touch = null; }

	public bool Shows(string text) { return Engine.GuiCalls.Any(c => c.text == text); }
	public GuiCall Control(string text) { return Engine.GuiCalls.LastOrDefault(c => c.text == text); }
	public bool Said(string line) { lock (Engine.Lines) return Engine.Lines.Contains(line); }

	/// <summary>Runs frames until the condition holds; false if it never does.</summary>
	public bool Until(Func<bool> condition, int maxFrames = 1000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			Engine.Frame();
		}
		return condition();
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
	}
}
