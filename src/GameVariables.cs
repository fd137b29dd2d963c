/*
 * Holds process-wide static game state: the local player id (-1 until assigned), game mode,
 * selected level, flags and score, plus enums naming the game modes and screens.
 */
using UnityEngine;

public class GameVariables
{
	public static int playerId = -1;
	public static GameMode gameMode = GameMode.SoloGame;
	public static int currentSelectedLevel;
	public static bool isOnRAIT = false;
	public static bool isObserveGame = false;
	public static int playerScore = 0;
    public static bool isDetectGameFeild = false;
	public enum GameMode
	{
		ServerGame,
		ClientGame,
		SoloGame,
        GameObserver,
        Dev,
	}

    public enum ScreenNames
    {
        SoloGame,
        MainMenu,
        Menu3DScene,
        MultiplayerMenu,
        CreateGameMenu,
        JoinGameMenu,
        PlayingScreen
    }
}
