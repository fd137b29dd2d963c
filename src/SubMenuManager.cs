/*
 * Runs the in-game overlay: a repeating "aim at the poster" warning, a queue of timed message
 * windows, and one pop-up at a time for pause, lose, win or disconnection. Update advances timers,
 * opens pop-ups from the level's game state or the Escape key, and switches
 * GUI_Controls.activeController. OnGUI draws whichever layer applies and acts on the button index
 * the pop-up returns. Start must run first, since it sets the static instance that
 * getSubMenuManager and addMessage rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubMenuManager : MonoBehaviour
{
		private Menu currentScreen; //the one who is being displayed (other screens are overlayed)
		public GUIStyle menuFont1;
		public GUIStyle menuFont2;
		/// <summary>
		/// Static so other scripts can turn off Escape handling; Start sets it back to true.
		/// </summary>
		public  static bool allowBack; 
		private Texture2D whiteTex;
		public Texture2D buttonTex;
		public Texture2D redButtonTex;
		public Texture2D[] popUpIConsTex;
		public Texture2D[] subMenuBgTex;
		public Texture2D[] cirecleTex;
		public Texture2D[] brownDotTex;

		private PopUpWindow popUpWindow;

		private MessageWindow loseTargetMessage;

		/// <summary>
		/// Only the head of the queue is updated and drawn, and it is removed once isDone, so
		/// messages show one after another in arrival order.
		/// </summary>
		private Queue messageQueue;

		public AudioClip popUpSound;
		public AudioClip winSound;
		public AudioClip loseSound;

		private static SubMenuManager _subMenuManager;

		public SubMenuManager ()
		{

		}

		public static SubMenuManager getSubMenuManager ()
		{
				return _subMenuManager;
		}

		/// <summary>
		/// iconId indexes popUpIConsTex, so it must fall within that array.
		/// </summary>
		public void addMessage (string content, int iconId, float duration, float heightRatio)
		{
				MessageWindow msg = new MessageWindow (content, duration, heightRatio);
				msg.setGUITex (subMenuBgTex [0], brownDotTex [0], cirecleTex [0], popUpIConsTex [iconId], menuFont1);
				_subMenuManager.messageQueue.Enqueue (msg);


		}

		void Start ()
		{
				_subMenuManager = this;

				messageQueue = new Queue ();
				allowBack = true;
				whiteTex = (Texture2D)Resources.Load ("GUIResources/whiteTexture");
		
				loseTargetMessage = new MessageWindow ("Aim the camera at the poster, return to the battel", 10f, 0.3f);
				loseTargetMessage.setGUITex (subMenuBgTex [0], brownDotTex [0], cirecleTex [0], popUpIConsTex [0], menuFont1);



		}




		void OnGUI ()
		{
		
				// Set when the tracking warning is drawn, so queued messages wait while the poster
				// is lost.
				bool messageTrackingShow = false;

				if (popUpWindow == null) {
						if (!GameVariables.isOnRAIT && !GameVariables.isObserveGame) {
								loseTargetMessage.draw ();
								// Resetting to 10 seconds on every GUI pass keeps the warning from
								// timing out while tracking stays lost.
								loseTargetMessage.setDuration (10f);
								messageTrackingShow = true;
						} else {
								loseTargetMessage.setScale (0f);
						}
						
						if (!messageTrackingShow && messageQueue.Count > 0) {
								Debug.Log ("message Queue");
								MessageWindow msg = (MessageWindow)messageQueue.Peek ();
								msg.draw ();
						}
						
				} else {
						loseTargetMessage.setScale (0f);
						GUI_Controls.activeController = false;
						
						if (popUpWindow.name == "Pause") {
								// draw returns the clicked button's index in setButtonsNames
								// order, so here 0 is Return and 1 is Exit.
								int status = popUpWindow.draw ();
								if (status == 0) {
										//Continue Button Clicked
										Level.resume ();
										popUpWindow = null;
								} else if (status == 1) {
										//Exit Button clicked
										if (GameVariables.gameMode == GameVariables.GameMode.ServerGame) {
												ServerInterfaces.getServerInterfaces ().EndGame ();
										}
										Level.destroy ();
										Application.LoadLevel (GameVariables.ScreenNames.Menu3DScene.ToString ());
								}
						} else if (popUpWindow.name == "Lose") {
								// Lose, Win and Disconnection each have a single Ok button, so
								// status 0 destroys the level and loads the menu scene
								// asynchronously.
								int status = popUpWindow.draw ();
								if (status == 0) {
										Level.destroy ();
										Application.LoadLevelAsync (GameVariables.ScreenNames.Menu3DScene.ToString ());
								}

						} else if (popUpWindow.name == "Win") {
								int status = popUpWindow.draw ();
								if (status == 0) {
										Level.destroy ();
										Application.LoadLevelAsync (GameVariables.ScreenNames.Menu3DScene.ToString ());
								}

						} else if (popUpWindow.name == "Disconnection") {
								int status = popUpWindow.draw ();
								if (status == 0) {
										Level.destroy ();

										Application.LoadLevelAsync (GameVariables.ScreenNames.Menu3DScene.ToString ());
								}
						
						}
				}
		}

		void Update ()
		{
				if (loseTargetMessage != null) {
						loseTargetMessage.update ();
				}

				if (popUpWindow != null) {
						popUpWindow.update ();
						
						// Returning early means Escape can't close these end-of-game windows, the
						// message queue stops advancing, and the game-state checks below are
						// skipped.
						if (popUpWindow.name == "Lose" || popUpWindow.name == "Win" || popUpWindow.name == "Disconnection") {
								
								GUI_Controls.activeController = false;
								return;
						}
				} else {
						// Controls come back only when no pop-up exists; while Pause is open,
						// OnGUI keeps them off.
						GUI_Controls.activeController = true;

				}

				if (messageQueue.Count > 0) {
						MessageWindow msg = (MessageWindow)messageQueue.Peek ();
			
						msg.update ();
			
						if (msg.isDone) {
								messageQueue.Dequeue ();
						}
				}

				if (Level.gameState == Level.GameState.Ended) {
						

						// The null check creates each end-state window, and plays its sound, only
						// once rather than every frame.
						if(popUpWindow == null){

								if(loseSound != null)
								{
									SoundManager.PlaySoundSimultaneously( loseSound);
								}

								popUpWindow = new PopUpWindow ("Lose", "You have been destroyed by zombie toys", true);
								popUpWindow.setButtonsNames (new string[]{"Ok"});
								popUpWindow.setGUITex (subMenuBgTex [0], brownDotTex [0], cirecleTex [0], popUpIConsTex [0], buttonTex, redButtonTex, menuFont1, menuFont2);
						}

				}
				else if(Level.gameState == Level.GameState.Finished){
						if(popUpWindow == null){

							if(winSound != null)
							{
								SoundManager.PlaySoundSimultaneously(winSound);
							}

								popUpWindow = new PopUpWindow ("Win", "Congratulations You destroyed all the zombie toys and now your room is clean", true);
								popUpWindow.setButtonsNames (new string[]{"Ok"});
								// Index 1 of the texture arrays is used only for the win window,
								// and every other window uses index 0.
								popUpWindow.setGUITex (subMenuBgTex [1], brownDotTex [1], cirecleTex [1], popUpIConsTex [1], buttonTex, redButtonTex, menuFont1, menuFont2);
						}
				}
				else if(Level.gameState == Level.GameState.Disconnected){
						if(popUpWindow == null){
               
								popUpWindow = new PopUpWindow ("Disconnection", "Server Disconnected", true);
								popUpWindow.setButtonsNames (new string[]{"Ok"});
								popUpWindow.setGUITex (subMenuBgTex [0], brownDotTex [0], cirecleTex [0], popUpIConsTex [0], buttonTex, redButtonTex, menuFont1, menuFont2);
						}
				}
				else if (allowBack && Input.GetKeyDown (KeyCode.Escape)) {
						if (popUpWindow != null) {
								//Handle Canceling The PopUp window 
								if (popUpWindow.allowCancel) {
										// Closing the pause window with Escape must resume the
										// level, just as the Return button does in OnGUI.
										if (popUpWindow.name == "Pause") {
												Level.resume ();
										}
										popUpWindow = null;
								}
						} else {
								//Show Pause Menu
								if(popUpSound != null)
								{
									SoundManager.PlaySoundSimultaneously (popUpSound);
								}
								popUpWindow = new PopUpWindow ("Pause", "Are You sure you want to leave the game?", true);
								popUpWindow.setButtonsNames (new string[]{"Return", "Exit"});
								popUpWindow.setGUITex (subMenuBgTex [0], brownDotTex [0], cirecleTex [0], popUpIConsTex [0], buttonTex, redButtonTex, menuFont1, menuFont2);
								Level.pause ();

						}
				}
		}

      
}
