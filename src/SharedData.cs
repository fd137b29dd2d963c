/*
 * Holds the networked game state as player and enemy beans keyed by id, and moves it between host
 * and clients as a compact byte stream. On the server, update ages idle players, announces new
 * ones and rebuilds the outgoing snapshot with buildSharedDataString every frame. On a client,
 * start launches a background thread that polls the server and hands each reply to setStreamData,
 * which raises a flag; the next update on the main thread then parses it with
 * retriveSharedDataString. Both sides write and read fields in the same order: a player count
 * byte, then per player an id, score, position and two direction bytes, then the same for enemies
 * with type, health and rotation bytes added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

public class SharedData{
	
	//stores PlayerBeans as a hashtabel with the key is the player ID
	public Hashtable playersBeans;
	//stores EnemyBeans as a hashtabel with the key is the enemy ID
	public Hashtable enemiesBeans;
	
	//makes The sharedData as a singleton
	private static SharedData _sharedData;
	
	/// <summary>
	/// Set by the communication thread when a reply is stored and cleared by update after parsing,
	/// so update parses only when a new reply has arrived since the last parse.
	/// </summary>
	private bool sharedDataUpdated;
	
	private StreamInputBuffer streamInputBuffer;
	private StreamOutputBuffer streamOutputBuffer;
	
	/// <summary>
	/// Counts consecutive empty replies from the server; any non-empty reply resets it to zero, and
	/// more than 10 in a row marks the level Disconnected.
	/// </summary>
	private int callingFaildNumber;
	
	/// <summary>
	/// Players queued with only id and name, created later in one batch by releaseWaitingPlayers.
	/// </summary>
	public List<PlayerBean> waitingListPlayerBeans;
	
	/// <summary>
	/// Seconds of idleTime a player may build up on the server before it is dropped from
	/// playersBeans.
	/// </summary>
	public int maxIdlePlayerTime = 2;
	
	bool askForPowerUps;
	
	//to kill the ommunication thread after the game end
	public static bool killComunicationThread;
	
	Thread thread;
	
	/// <summary>
	/// Private so instances come from getSharedData; it also registers itself as the singleton.
	/// </summary>
	private SharedData ()
	{
		waitingListPlayerBeans = new List<PlayerBean>();
		playersBeans = new Hashtable();
		enemiesBeans = new Hashtable();
		
		streamInputBuffer = new StreamInputBuffer();
		streamOutputBuffer = new StreamOutputBuffer();
		
		callingFaildNumber = 0;
		
		_sharedData = this;
	}
	
	public void setStreamData(String data)
	{
		// Locked so that the main thread never starts parsing a half-written snapshot.
		lock(streamInputBuffer) streamInputBuffer.setInputStreamBufferData(data);
		sharedDataUpdated = true;
	}
	
	public String getStreamData()
	{
		return streamOutputBuffer.getStreamData();
	}
	
	public static SharedData getSharedData ()
	{
		if (_sharedData == null)
			_sharedData = new SharedData();
		
		return _sharedData;
	}
	
	public void addPlayerBeanToWaitingList(PlayerBean bean)
	{
		// Stores a fresh bean carrying only the id and name, not the caller's object.
		waitingListPlayerBeans.Add(new PlayerBean(bean.playerId, bean.playerName));
	}
	
	public void releaseWaitingPlayers()
	{
		for(int i = 0; i < waitingListPlayerBeans.Count; i++){
			PlayersGenerator.getPlayerGenerator().createPlayer(waitingListPlayerBeans[i].playerId, waitingListPlayerBeans[i].playerName);
		}
		
		// Emptied after the loop so queued players are not created again on a later call.
		waitingListPlayerBeans.Clear();
	}
	
	public void addPlayerBean(int playerId, String name)
	{
		// Hashtable.Add throws ArgumentException if the id is already present, so a player id can
		// be added only once until it is removed.
		playersBeans.Add(playerId, new PlayerBean(playerId, name));
	}
	
	public void addEnemyBean(int id)
	{
		enemiesBeans.Add(id, new EnemyBean(id));
	}
	
	public PlayerBean getPlayerBean(int playerId)
	{
		// The Hashtable indexer returns null for a missing key, so unknown ids give null rather
		// than an exception.
		PlayerBean pb = (PlayerBean)playersBeans[playerId];
		
		return pb;
	}
	
	public EnemyBean getEnemyBean(int enemyId)
	{
		EnemyBean eb = (EnemyBean)enemiesBeans[enemyId];

		return eb;
	}
	
	public void removeEnemyBean(int enemyId)
	{
		enemiesBeans.Remove(enemyId);
	}
	
	public void removePlayerBean(int playerId)
	{
		playersBeans.Remove(playerId);
	}
	
	public static void destroy()
	{
		if(_sharedData != null){
			// Raising the flag ends the client communication loop at its next check; the tables
			// and waiting list are emptied but the singleton instance is kept.
			killComunicationThread = true;
			_sharedData.playersBeans.Clear();
			_sharedData.enemiesBeans.Clear();
			_sharedData.waitingListPlayerBeans.Clear();
		}
	}
	
	public static void Clear()
	{
		if(_sharedData != null){
			// Performs the same steps as destroy.
			killComunicationThread = true;
			_sharedData.playersBeans.Clear();
			_sharedData.enemiesBeans.Clear();
			_sharedData.waitingListPlayerBeans.Clear();
		}
	}
	
	public void retriveSharedDataString()
	{
		// Returns without consuming anything when no reply has been stored.
		if(!streamInputBuffer.hasData())
			return;
		
		lock(streamInputBuffer) streamInputBuffer.start();
		
		int playersSize = streamInputBuffer.getByte();
		
		// Every remote player is first marked dead and only those present in this snapshot are
		// revived below, so a player missing from one snapshot is treated as gone; the local
		// player is never marked.
		foreach (PlayerBean playerBean in playersBeans.Values) {
			if(playerBean.playerId != GameVariables.playerId)
				playerBean.isDead = true;
		}
		
		for(int i = 0; i < playersSize; i++)
		{
			int playerId = streamInputBuffer.getByte();
			short score = streamInputBuffer.getShort();
			
			Vector3 position = streamInputBuffer.getVectro3();
			
			//get byte which represents the float (x,z) value
			int fx = streamInputBuffer.getByte();
			int fz = streamInputBuffer.getByte();
			
			//convert the byte into float
			float ffx, ffz;
			// Inverse of the encoding in buildSharedDataString: byte 255 gives 1, 128 gives 0 and
			// 1 gives -1.
			ffx = (fx - 128) / 127f;
			ffz = (fz - 128) / 127f;
			
			if(playersBeans[playerId] != null){
				PlayerBean pb = getPlayerBean(playerId);
				pb.setPosition(position);
				pb.setFireDirection(new Vector2(ffx, ffz));
				pb.setScore(score);
				pb.isDead = false;
			}
			else if(playerId != GameVariables.playerId){
				PlayersGenerator pg = PlayersGenerator.getPlayerGenerator();
				pg.createPlayer(playerId, string.Empty, position);
			}
			
		}
		
		//start with enemies
		int enemiesSize = streamInputBuffer.getByte();
		
		// numberOfDeath counts snapshots since the enemy was last seen and is reset to 0 when it
		// appears, so an enemy is marked dead on its fourth missed snapshot in a row.
		foreach (EnemyBean enemyBean in enemiesBeans.Values) {
			enemyBean.numberOfDeath++;
			if(enemyBean.numberOfDeath > 3)
				enemyBean.isDead = true;
		}
		
		for(int i = 0; i < enemiesSize; i++)
		{
			int enemyId = streamInputBuffer.getByte();
			
			int type = streamInputBuffer.getByte();
			
			float heal = streamInputBuffer.getByte();
			// Health byte scaled back to a 0..1 ratio, e.g. 127 gives about 0.498.
			heal = heal / 255f;
			float yRotation = streamInputBuffer.getByte();
			// Rotation byte back to degrees, e.g. 127 gives 127 * 360 / 255, about 179.3.
			yRotation = yRotation * 360 / 255;
			
			Vector3 position = streamInputBuffer.getVectro3();
			
			//get byte which represents the float (x,z) value
			int fx = streamInputBuffer.getByte();
			int fz = streamInputBuffer.getByte();
			
			//convert the byte into float
			float ffx, ffz;
			ffx = (fx - 128) / 127f;
			ffz = (fz - 128) / 127f;
									
			if(enemiesBeans[enemyId] != null){
				EnemyBean eb = getEnemyBean(enemyId);
				eb.setPosition(position);
				eb.setFireDirection(new Vector2(ffx, ffz));
				eb.setHealthRatio(heal);
				eb.setYRotation(yRotation);
				eb.isDead = false;
				eb.numberOfDeath = 0;
			}
			else{
				// Enemies not yet known are created through the generator with the type and id
				// from the stream.
				EnemyGenerator eg = EnemyGenerator.getEnemyGenerator();
				eg.createEnemy(type, enemyId, position, true);
			}
			
		}
		
		streamInputBuffer.flush();
	}
	
	public void buildSharedDataString()
	{
		streamOutputBuffer.flushTempData();
		
		// Counts and ids are each written as a single byte, so only their low eight bits are sent.
		streamOutputBuffer.addDataToTempData( (byte) playersBeans.Count );
		
		foreach (object key in playersBeans.Keys) {
			PlayerBean playerBean = (PlayerBean)playersBeans[key];
			
			Vector2 ff = playerBean.getFireDirection();
			
			//store the float in 1 byte
			byte fx = (byte) ((int)(127 * ff.x) + 128);
			// Maps a direction component in -1..1 to a byte: 1 gives 255, 0 gives 128, -1 gives 1;
			// the int cast truncates toward zero, e.g. 0.5 gives 63 + 128 = 191.
			byte fz = (byte) ((int) (127 * ff.y) + 128);
			
			
			streamOutputBuffer.addDataToTempData( (byte) (int) key );
			streamOutputBuffer.addDataToTempData( playerBean.getScore() );
			streamOutputBuffer.addDataToTempData( playerBean.getPosition() );
			streamOutputBuffer.addDataToTempData( fx );
			streamOutputBuffer.addDataToTempData( fz );
		}
		
		streamOutputBuffer.addDataToTempData( (byte) enemiesBeans.Count );
		
		foreach (object key in enemiesBeans.Keys) {
			EnemyBean enemyBean = (EnemyBean)enemiesBeans[key];
			
			Vector3 position = enemyBean.getPosition();
			Vector2 ff = enemyBean.getFireDirection();
			
			//store the float in 1 byte
			byte fx = (byte) ((int)(127 * ff.x) + 128);
			byte fz = (byte) ((int) (127 * ff.y) + 128);
			
			streamOutputBuffer.addDataToTempData( (byte) (int) key );
			streamOutputBuffer.addDataToTempData( (byte) enemyBean.getType());
			// Health ratio 0..1 to 0..255, e.g. 0.5 gives 127; the next line maps degrees 0..360
			// to 0..255, e.g. 180 gives 127.
			streamOutputBuffer.addDataToTempData( (byte) (int) ((enemyBean.getHealthRatio() * 255f)) );
			streamOutputBuffer.addDataToTempData( (byte) (int) ((enemyBean.getYRotation() * 255f / 360f)) );
			
			streamOutputBuffer.addDataToTempData( enemyBean.getPosition() );
			streamOutputBuffer.addDataToTempData( fx );
			streamOutputBuffer.addDataToTempData( fz );
			
		}
		
		streamOutputBuffer.writeTempData();
	}
	
	public void start()
	{
		// Only clients run the polling thread; a server just builds snapshots in update.
		if(GameVariables.gameMode == GameVariables.GameMode.ClientGame){
			thread = new Thread(comunication);
			thread.Priority = ThreadPriority.Highest;
			// Cleared before starting so a flag left by an earlier destroy or Clear does not stop
			// the new thread at once.
			killComunicationThread = false;
			thread.Start();
		}
	}
	
	//This method should be called with every update in game
	public void update()
	{
		//if the game mode is the server game
		if(GameVariables.gameMode == GameVariables.GameMode.ServerGame)
		{
			try{
				//counting idle time for every user, to kick it when player does not reponse
				foreach(PlayerBean playerBean in new ArrayList(playersBeans.Values))
				{
					if(playerBean.idleTime > maxIdlePlayerTime){
						playersBeans.Remove(playerBean.playerId);
					}
					else{
						playerBean.idleTime += Time.deltaTime;
					}
					
					// Each new player is announced once through ServerInterfaces, then its flag is
					// cleared.
					if(playerBean.justCreated)
					{
						playerBean.justCreated = false;
						
						ServerInterfaces.getServerInterfaces().addNewPlayer(playerBean.playerId, 
							playerBean.getPlayerName(),
							playerBean.getPosition());
					}
				}	
			}
			catch{}
			
			buildSharedDataString();
		}
		else if(GameVariables.gameMode == GameVariables.GameMode.ClientGame)
		{
			if(sharedDataUpdated){
				retriveSharedDataString();
				sharedDataUpdated = false;
			}
		}
		
	}
	
	private void comunication()
	{
		// Waits one second before the first poll.
		Thread.Sleep(1000);
		while(true)
		{
			// The loop ends on the kill flag or when the level is finished, ended or disconnected,
			// including the Disconnected state this loop sets itself.
			if(killComunicationThread || Level.gameState ==  Level.GameState.Finished || Level.gameState ==  Level.GameState.Ended || Level.gameState ==  Level.GameState.Disconnected){
				break;
			}
			
			if(GameVariables.gameMode == GameVariables.GameMode.ClientGame){
				string reply = ClientInterfaces.getClientInterfaces().updateMyData();
				// An empty reply counts as a failed call.
				if(reply != string.Empty){
					setStreamData(reply);
					callingFaildNumber = 0;
				}
				else{
					callingFaildNumber ++;
				}
				
				if(callingFaildNumber > 10){
					Level.gameState =  Level.GameState.Disconnected;
				}
			}
		}
	}
}
