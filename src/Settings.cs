/*
 * Holds game-wide settings in static fields and loads them from PlayerPrefs. This component's
 * Start forces landscape full screen and then calls relaodAllData, which overwrites the field
 * defaults with the stored values.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
		//this class holds the settings and the shared data
		//for example the score, the highscore and so on
	    public static int graphicsLevelOption = 0;
	    public static int maxMultiPlayerNamber;
		public static int topScore;
		public static string playerDisplayName = "Server";
		public static bool enableBackgroundMusic = false; 
		public static string posterURL = "http://zombietoyattack.com/Resources/zombieToyAttackPoster.jpeg";
		public static string moreAppsURL = "http://www.more-apps.example/index.html";
		public static string currentWeapon = "FlameFire";
		public static int currentRank = 1;
		public static int levelNumber = 1;
		public static bool enableSoundsEffects = true;
		public static float generalSpeed = 70f;
		public static void relaodAllData () {
				// A stored 1 means switched off. A missing key reads as 0, so sounds and music
				// default to on.
				if (PlayerPrefs.GetInt ("SoundsEffect") == 1) {
						Settings.enableSoundsEffects = false;
				} else {
						Settings.enableSoundsEffects = true;
				}
				if (PlayerPrefs.GetInt ("BackgroundMusic") == 1) {
						Settings.enableBackgroundMusic = false;
				} else {
						Settings.enableBackgroundMusic = true;
				}
				
				Settings.playerDisplayName = PlayerPrefs.GetString ("MultiplayerName");
				// A missing or empty stored name becomes "no name".
				if (Settings.playerDisplayName == string.Empty) {
						Settings.playerDisplayName = "no name";
				}
				// Missing keys read as 0, so currentRank drops from its initial 1 to 0 when
				// nothing is stored, while levelNumber is raised back to 1.
				Settings.currentRank = PlayerPrefs.GetInt ("PlayerRank");
				Settings.levelNumber = PlayerPrefs.GetInt ("levelNumber");
				if (Settings.levelNumber == 0) { 
						Settings.levelNumber = 1;
				}
				Settings.topScore = PlayerPrefs.GetInt ("TopScore");
				Settings.graphicsLevelOption = PlayerPrefs.GetInt ("GraphicsLevelOption");
				Settings.maxMultiPlayerNamber = PlayerPrefs.GetInt ("MaxMultiPlayerNamber");		
		}
	
		void Start ()
		{
				Screen.orientation   = ScreenOrientation.LandscapeLeft;
				Screen.fullScreen = true;
				Settings.relaodAllData ();
		}

		void Update ()
		{
			
		}	
}
