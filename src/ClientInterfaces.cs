/*
 * Handles the client side of a multiplayer session. Each incoming server signal arrives as a
 * serialized string, is unpacked with a fresh StreamInputBuffer, and is applied to game state such
 * as players, power-ups, gifts, waves and the waiting-room list. Outgoing requests are packed into
 * one shared StreamOutputBuffer and sent through MultiplayersManager.callRemoteServer, whose
 * integer argument picks the remote method. One static instance is reused through
 * getClientInterfaces until destroy clears it. The two public flags are set by the StartGame and
 * StartPlaying signals for other code to poll.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClientInterfaces
{
    /// <summary>
    /// Shared by updateMyData, iAmDead and updateMyGun; each of them flushes it first so a payload
    /// never carries bytes left over from an earlier call.
    /// </summary>
    private StreamOutputBuffer streamOutputBuffer;

    private static ClientInterfaces _clientInterfaces;
    public bool serverStartPlaying = false;
    public bool startGameInitilizing = false;
    /// <summary>
    /// Any construction overwrites the static instance, so the newest object is the one
    /// getClientInterfaces returns.
    /// </summary>
    public ClientInterfaces()
    {
        _clientInterfaces = this;
        streamOutputBuffer = new StreamOutputBuffer();
    }
    private void Awake()
    {
    }

    /// <summary>
    /// Lazily creates the instance; after destroy, a later call builds a new one with a fresh
    /// output buffer and both flags false.
    /// </summary>
    public static ClientInterfaces getClientInterfaces()
    {
        if (_clientInterfaces == null)
        {
            _clientInterfaces = new ClientInterfaces();
        }
        return _clientInterfaces;
    }
    public void updateVariable(string data)
    {

    }

    /// <summary>
    /// Payload is a player id byte, then a name, then a position. It is dropped unless the level
    /// has started or when the payload is empty. A known id only gets its name and position
    /// updated, so a repeated signal does not spawn a second player.
    /// </summary>
    public void addNewPlayer(string data)
    {
        if (Level.gameState != Level.GameState.Started)
        {
            return;
        }
        if (data == string.Empty)
        {
            return;
        }
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int playerId = inputBuffer.getByte();
        string playerName = inputBuffer.getString();
        Vector3 position = inputBuffer.getVectro3();
        PlayerBean playerBean = SharedData.getSharedData().getPlayerBean(playerId);
        if (playerBean != null)
        {
            playerBean.setPlayerName(playerName);
            playerBean.setPosition(position);
        }
        else
        {
            PlayersGenerator.getPlayerGenerator().createPlayer(playerId, playerName, position);
        }
    }
    /// <summary>
    /// Payload is an id byte followed by a position, handed to AdesManager; dropped before the
    /// level starts or when empty.
    /// </summary>
    public void addNewPowerUp(string data)
    {
        if (Level.gameState != Level.GameState.Started)
        {
            return;
        }
        if (data == string.Empty)
        {
            return;
        }
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int id = inputBuffer.getByte();
        Vector3 position = inputBuffer.getVectro3();
        AdesManager.getAdesManager().generatePowerUp(id, position);
    }
    /// <summary>
    /// Same layout and guards as addNewPowerUp, but the entry is generated as a gift.
    /// </summary>
    public void addNewGifts(string data)
    {
        if (Level.gameState != Level.GameState.Started)
        {
            return;
        }
        if (data == string.Empty)
        {
            return;
        }
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int id = inputBuffer.getByte();
        Vector3 position = inputBuffer.getVectro3();
        AdesManager.getAdesManager().generateNewGIFT(id, position);
    }

    /// <summary>
    /// Payload is a count byte followed by that many names. The waiting-room list is replaced as a
    /// whole, and a count of zero leaves the previous list in place.
    /// </summary>
    public void updateJoinedPlayers(string data)
    {
        if (data == string.Empty)
        {
            return;
        }
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int size = inputBuffer.getByte();
        if (size < 1)
        {
            return;
        }
        List<string> players = new List<string>();
        for (int i = 0; i < size; i++)
        {
            string name = inputBuffer.getString();
            players.Add(name);
        }
        WaitingRoomMenuScreen.waitingPlayersNames = players;
    }

    /// <summary>
    /// Parses only the first byte; the effect callers see is startGameInitilizing turning true.
    /// </summary>
    public void startGame(string data)
    {
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int count = inputBuffer.getByte();
        startGameInitilizing = true;
    }

    public void startPlaying(string data)
    {
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int count = inputBuffer.getByte();
        serverStartPlaying = true;
    }
    /// <summary>
    /// The first byte is the wave number; it is written to the static counter before the popup is
    /// shown and the wave generated. With no emitter the signal has no effect.
    /// </summary>
    public void nextWave(string data)
    {
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int waveNumber = inputBuffer.getByte();
        EnemyEmitter enemyEmitter = EnemyEmitter.getEnemyEmitter();
        if (enemyEmitter != null)
        {
            EnemyEmitter.waveCounter = waveNumber;
            enemyEmitter.showNextWavePopUpMessage();
            enemyEmitter.generateWave(waveNumber);
        }
    }
    /// <summary>
    /// Treats the EndGame signal as a server disconnect when a MultiPlayerComunication instance
    /// exists.
    /// </summary>
    public void endGame(string data)
    {
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int count = inputBuffer.getByte();
        MultiPlayerComunication multiPlayerComunication = MultiPlayerComunication.getMultiPlayerCommuniction();
        if (multiPlayerComunication != null)
        {
            multiPlayerComunication.ServerDisconnected();
        }
    }
    /// <summary>
    /// Payload is a player id byte then a gun name. Updates carrying the local player's own id are
    /// skipped; every TankerPlayer object whose Player id matches gets its GunSwitcher switched.
    /// </summary>
    public void updateOtherGuns(string data)
    {
        if (data.Length == 0)
        {
            return;
        }
        StreamInputBuffer inputBuffer = new StreamInputBuffer();
        inputBuffer.setInputStreamBufferData(data);
        inputBuffer.start();
        int playerId = inputBuffer.getByte();
        if (playerId == GameVariables.playerId)
        {
            return;
        }
        string gun = inputBuffer.getString();
        GameObject[] gos = GameObject.FindGameObjectsWithTag("TankerPlayer");
        for (int i = 0; i < gos.Length; i++)
        {
            Player p = gos[i].GetComponent<Player>();
            if (p != null && p.getPlayerId() == playerId)
            {
                GunSwitcher gunSwitcher = gos[i].GetComponentInChildren<GunSwitcher>();
                if (gunSwitcher != null)
                {
                    gunSwitcher.switchGun(gun);
                }
            }
        }
    }

    /// <summary>
    /// Calls method 0 (JoinRoom) with the display name and returns the reply's first byte, or 0
    /// when the reply is empty, as it is with no connected client.
    /// </summary>
    public int joinRoom()
    {
        string reply = MultiplayersManager.getMultiplayerManager().callRemoteServer(0, Settings.playerDisplayName);
        if (reply != string.Empty)
        {
            StreamInputBuffer inputBuffer = new StreamInputBuffer();
            inputBuffer.setInputStreamBufferData(reply);
            inputBuffer.start();
            return inputBuffer.getByte();
        }
        return 0;
    }

    /// <summary>
    /// Calls method 1 (register). Reply layout: assigned id byte, player count byte, then per
    /// player an id byte, name and position; only players missing from SharedData are created.
    /// Returns -1 on an empty reply, so callers can tell failure from id 0.
    /// </summary>
    public int registerInTheGame()
    {
        string reply = MultiplayersManager.getMultiplayerManager().callRemoteServer(1, Settings.playerDisplayName);
        if (reply != string.Empty)
        {
            StreamInputBuffer inputBuffer = new StreamInputBuffer();
            inputBuffer.setInputStreamBufferData(reply);
            inputBuffer.start();
            int id = inputBuffer.getByte();
            int size = inputBuffer.getByte();
            for (int i = 0; i < size; i++)
            {
                int playerId = inputBuffer.getByte();
                string name = inputBuffer.getString();
                Vector3 position = inputBuffer.getVectro3();
                if (SharedData.getSharedData().getPlayerBean(playerId) == null)
                {
                    PlayersGenerator.getPlayerGenerator().createPlayer(playerId, name, position);
                }
            }
            return id;
        }
        return -1;
    }

    /// <summary>
    /// Sends this player's state through method 2 (updatedata) as id byte, position, then two
    /// direction bytes, and returns the server reply; a negative playerId sends nothing and yields
    /// an empty string.
    /// </summary>
    public string updateMyData()
    {
        streamOutputBuffer.flush();
        if (GameVariables.playerId > -1)
        {
            SharedData sharedData = SharedData.getSharedData();
            PlayerBean playerBean = sharedData.getPlayerBean(GameVariables.playerId);
            // Stays the zero vector when no bean exists for this id.
            Vector3 position = new Vector3();
            if (playerBean != null)
            {
                position = playerBean.getPosition();
            }
            Vector2 shootingDirection = GUI_Controls.firingDirection;
            // Maps each axis from -1..1 onto a byte: x = 1 gives 127 + 128 = 255, x = 0 gives 128,
            // x = -1 gives 1, x = 0.5 gives 63 + 128 = 191.
            byte dirX = (byte)((int)(127f * shootingDirection.x) + 128);
            byte dirY = (byte)((int)(127f * shootingDirection.y) + 128);

            streamOutputBuffer.addData((byte)GameVariables.playerId);
            streamOutputBuffer.addData(position);
            streamOutputBuffer.addData(dirX);
            streamOutputBuffer.addData(dirY);
            string reply = MultiplayersManager.getMultiplayerManager().callRemoteServer(2, streamOutputBuffer.getStreamData());
            return reply;
        }
        return string.Empty;
    }

    /// <summary>
    /// Reports this player's death through method 3 with only the id byte; the reply is not used.
    /// </summary>
    public void iAmDead()
    {
        streamOutputBuffer.flush();
        streamOutputBuffer.addData((byte)GameVariables.playerId);
        MultiplayersManager.getMultiplayerManager().callRemoteServer(3, streamOutputBuffer.getStreamData());
    }

    /// <summary>
    /// Reports a gun change through method 4 as id byte plus gun name, the same layout
    /// updateOtherGuns reads.
    /// </summary>
    public void updateMyGun(string gunName)
    {
        streamOutputBuffer.flush();
        streamOutputBuffer.addData((byte)GameVariables.playerId);
        streamOutputBuffer.addData(gunName);
        MultiplayersManager.getMultiplayerManager().callRemoteServer(4, streamOutputBuffer.getStreamData());
    }
    void Update()
    {
    }

    /// <summary>
    /// Only clears the static reference; the next getClientInterfaces call creates a new instance.
    /// </summary>
    public void destroy()
    {
        _clientInterfaces = null;
    }
}
