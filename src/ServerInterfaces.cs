/*
 * Builds and handles the network messages of a multiplayer room. Each outgoing method packs its
 * arguments into a hex stream with StreamOutputBuffer and broadcasts it through
 * MultiplayersManager under its own signal id, from 0 to 8. The methods that take a data string
 * decode requests with StreamInputBuffer and update the shared player data or the waiting list.
 * They then return a reply stream or an empty string. getServerInterfaces reaches the single
 * instance, and destroy drops it so the next call builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerInterfaces  {
	/// <summary>
	/// The constructor sets this field, so the most recently built instance is the one
	/// getServerInterfaces returns.
	/// </summary>
	private static ServerInterfaces _serverInterfaces;
	public bool isTheGameStarted;
	/// <summary>
	/// Holds the names accepted by joinRoom. UpdateJoinedPlayers hands this same list object to the
	/// waiting-room screen, so later joins appear there without another copy.
	/// </summary>
	private List<string> waitingPlayersInTheRoom;

	public ServerInterfaces ( ) {
				waitingPlayersInTheRoom = new List<string> ();
				_serverInterfaces = this;
		}

		void Awake () {
				
		}
		
		public static ServerInterfaces getServerInterfaces ( ) {
				if (_serverInterfaces == null) {
						_serverInterfaces = new ServerInterfaces();
				}
				return _serverInterfaces;
		}
		
		
		public void addNewPlayer (int id, string name, Vector3 position) {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				// The cast keeps only the low 8 bits, so in C#'s default unchecked context an id
				// above 255 wraps; 300 becomes 44.
				buffer.addData ((byte)id);
				buffer.addData (name);
				buffer.addData (position); 
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (0, buffer.getStreamData()); 
		}
	
		public void addPowerUp (int id, Vector3 position) {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)id);
				buffer.addData (position); 
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (1, buffer.getStreamData());
		}
	
		public void UpdateJoinedPlayers () {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				// Sends the count as one byte followed by each name, so receivers read the count
				// first. More than 255 names would wrap the count.
				buffer.addData ((byte)waitingPlayersInTheRoom.Count);
				for (int i = 0; i < waitingPlayersInTheRoom.Count; i++) {
						buffer.addData (waitingPlayersInTheRoom [i]);
				}
				WaitingRoomMenuScreen.waitingPlayersNames = waitingPlayersInTheRoom;
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (2, buffer.getStreamData());
		}
	
		public void StartGame () {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)1);
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (3, buffer.getStreamData());
				// This flag is set after the broadcast; from then on, joinRoom answers 2 and adds
				// no more names.
				isTheGameStarted = true;
		}

		public void StartPlaying () {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)1);
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (4, buffer.getStreamData ());
		}

		public void NextWave (int waveCounter) {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)waveCounter);
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (5, buffer.getStreamData ());
		}		

		public void EndGame () {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)1);
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (6, buffer.getStreamData ());
		}	
	
		public void addGift (int id, Vector3 position) {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)id);
				buffer.addData (position); 
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (7, buffer.getStreamData());
		}
	
		public void updateOthersGun (int playerId, string gunName) {
				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)playerId);
				buffer.addData (gunName);
				MultiplayersManager.getMultiplayerManager ().broadcastSignal (8, buffer.getStreamData());
		}
	
		public string joinRoom (string data) {
				int reply = 1;
				// Reply 1 accepts the player and adds the name; 2 refuses because the game has
				// started; 3 refuses because the room is full. Example with a limit of 4 and 3
				// players waiting: the join gets 1 and count 4, and the next join gets 3 and count
				// 4. If the limit read from PlayerPrefs is 0, every join gets 3.
				if (isTheGameStarted == true) {
						reply = 2;
		    } else if (waitingPlayersInTheRoom.Count >= Settings.maxMultiPlayerNamber) {
						reply = 3;
		    } else {
						string name = data;
						waitingPlayersInTheRoom.Add (name);
				}

				StreamOutputBuffer buffer = new StreamOutputBuffer ();
				buffer.addData ((byte)reply);
				buffer.addData ((byte)waitingPlayersInTheRoom.Count);

				return buffer.getStreamData();
		}
	
		public string register (string data) {
				PlayersGenerator playerGenerator = PlayersGenerator.getPlayerGenerator ();
				int playerId = playerGenerator.createPlayer (data);
				if (playerId != -1 ) {
						StreamOutputBuffer tempBuffer = new StreamOutputBuffer ();
						tempBuffer.addData ((byte)playerId);
						// The count assumes the new player is already in playersBeans, so it
						// equals the number of other entries the loop writes. Each entry is
						// written as id, name and position.
						tempBuffer.addData ((byte)(SharedData.getSharedData ().playersBeans.Count - 1));
						foreach (int key in SharedData.getSharedData ().playersBeans.Keys) {
								if (key == playerId) {
										continue;
								}
								PlayerBean currentPb = (PlayerBean)SharedData.getSharedData ().playersBeans [key];
								tempBuffer.addData ((byte)key);
								tempBuffer.addData (currentPb.getPlayerName());
								tempBuffer.addData (currentPb.getPosition());
						}
						return tempBuffer.getStreamData ();
				}
				return string.Empty;
		}
	
		public string updatePlayerData (string data) {
				if (data == string.Empty) {
						return string.Empty;
				}

				StreamInputBuffer tempBuffer = new StreamInputBuffer ();
				tempBuffer.setInputStreamBufferData (data);
				tempBuffer.start ();

				// The expected layout is an id byte, three 4-byte floats for position, then two
				// direction bytes.
				int id = tempBuffer.getByte ();
				Vector3 position = tempBuffer.getVectro3 ();
				int dirx = tempBuffer.getByte ();
				int diry = tempBuffer.getByte ();

				// Maps each direction byte from 0..255 to roughly -1..1 around 128: 255 gives 1,
				// 128 gives 0, 1 gives -1, and 0 gives about -1.008.
				float xd = ((float)(dirx - 128)) / 127;
				float yd = ((float)(diry - 128)) / 127;

				SharedData sharedData = SharedData.getSharedData ();
				PlayerBean pb = sharedData.getPlayerBean (id);
				// An unknown id is ignored, but the full shared-data stream is still returned
				// below.
				if (pb != null) {
						pb.idleTime = 0;
							pb.setPosition (position);
							pb.setFireDirection (new Vector2 (xd, yd));

				}		

				return SharedData.getSharedData ().getStreamData ();
		}

		public string joinRoomPinging (string data) {
				if (data.Length == 0) {
						return string.Empty;
				}

				StreamInputBuffer tempBuffer = new StreamInputBuffer ();
				tempBuffer.setInputStreamBufferData (data);
				tempBuffer.start ();

				int gameState = tempBuffer.getByte ();
				return string.Empty;
		}
	
		public string iAmDead  (string data) {
				if (data.Length == 0) {
						return string.Empty;
				}

				StreamInputBuffer tempBuffer = new StreamInputBuffer ();
				tempBuffer.setInputStreamBufferData (data);
				tempBuffer.start ();

				int playerId = tempBuffer.getByte ();
				if (SharedData.getSharedData ().playersBeans.ContainsKey (playerId)) {
						SharedData.getSharedData ().playersBeans.Remove (playerId);
				}
				return string.Empty;
		}
	
		public string switchGuns  (string data) {
				if (data.Length == 0) {
						return string.Empty;
				}

				StreamInputBuffer tempBuffer = new StreamInputBuffer ();
				tempBuffer.setInputStreamBufferData (data);
				tempBuffer.start ();

				int playerId = tempBuffer.getByte ();
				string gunName = tempBuffer.getString ();

				// Every tagged object whose Player id matches gets the switch; if none matches,
				// nothing changes.
				GameObject[] playersGO = GameObject.FindGameObjectsWithTag ("TankerPlayer");
				for (int i = 0; i < playersGO.Length; i++) {
					Player player = playersGO [i].GetComponent<Player> ();
					if (player != null && player.getPlayerId () == playerId) {
							GunSwitcher gunSwitcher = playersGO [i].GetComponentInChildren<GunSwitcher> ();
							if (gunSwitcher != null) {
									gunSwitcher.switchGun (gunName);
							}
					}
				}
				return string.Empty;
		}

	
		public void destroy () {
				_serverInterfaces = null;
		}
}
