/*
 * Owns the connection objects for both the host and client roles and maps numeric ids onto the
 * method and signal names both sides share. Host mode binds a ServerInterfaces handler to each
 * method and declares every signal. Client mode declares every method and binds a ClientInterfaces
 * handler to each signal at the same index. callRemoteServer sends by method index and
 * broadcastSignal by signal index. Setup and teardown happen only on Android; elsewhere the init
 * and disconnect methods just return true.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayersManager
{
    private AllJoynServer alljoynServer;
    private AlljoynClient alljoynClient;

    public static MultiplayersManager _multiplayerManager = null;

    /// <summary>
    /// Passed as the first constructor argument to both the server and the client object.
    /// </summary>
    private string gameKey = "F15";
    /// <summary>
    /// Array position is the method id given to callRemoteServer and used at server registration,
    /// so id 2 means updatedata; reordering breaks both sides.
    /// </summary>
    private string[] interfacesNames = new string[] { "JoinRoom", "register", "updatedata", "iAmDead", "UpdateMyGun" };
    /// <summary>
    /// Array position is the signal id given to broadcastSignal; the client binds handler i to
    /// entry i, so id 5 (NextWave) reaches ClientInterfaces.nextWave.
    /// </summary>
    private string[] signalsNames = new string[] { "addNewPlayer", "addNewPowerUp", "UpdateJoinedPlayers", "StartGame", "StartPlaying", "NextWave", "EndGame", "AddGift", "UpdateOthersGun" };

    private MultiplayersManager() { }

    public static MultiplayersManager getMultiplayerManager()
    {
        if (_multiplayerManager == null)
        {
            _multiplayerManager = new MultiplayersManager();
        }
        return _multiplayerManager;
    }

    /// <summary>
    /// Keeps only letters and digits of the advertised name, so "My Game!" becomes "MyGame".
    /// Returns false only when no ServerInterfaces instance is available.
    /// </summary>
    public bool initilizeServerMode(string gameName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string cleanName = string.Empty;
            for (int i = 0; i < gameName.Length; i++)
            {
                if (char.IsLetterOrDigit(gameName[i]))
                {
                    cleanName += gameName[i];
                }
            }
            gameName = cleanName;
            ServerInterfaces serverInterfaces = ServerInterfaces.getServerInterfaces();
            if (serverInterfaces == null)
            {
                return false;
            }
            // Any earlier server is disconnected before a new one replaces it.
            if (alljoynServer != null)
            {
                alljoynServer.disconnect();
            }
            alljoynServer = new AllJoynServer(gameKey, interfacesNames.Length, signalsNames.Length);
            alljoynServer.addInterfaces(serverInterfaces.joinRoom, interfacesNames[0], 0);
            alljoynServer.addInterfaces(serverInterfaces.register, interfacesNames[1], 1);
            alljoynServer.addInterfaces(serverInterfaces.updatePlayerData, interfacesNames[2], 2);
            alljoynServer.addInterfaces(serverInterfaces.iAmDead, interfacesNames[3], 3);
            alljoynServer.addInterfaces(serverInterfaces.switchGuns, interfacesNames[4], 4);
            // Signals get no server-side handler; only their names and ids are declared.
            for (int i = 0; i < signalsNames.Length; i++)
            {
                alljoynServer.addSignal(signalsNames[i], i);
            }
            alljoynServer.start(gameName);
        }
        return true;
    }

    /// <summary>
    /// Any earlier client is disconnected and replaced, and the ClientInterfaces instance whose
    /// methods are bound below is created if needed.
    /// </summary>
    public bool initilizeClientMode()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            ClientInterfaces clientInterfaces = ClientInterfaces.getClientInterfaces();
            if (alljoynClient != null)
            {
                alljoynClient.disconnect();
            }
            alljoynClient = new AlljoynClient(gameKey, interfacesNames.Length, signalsNames.Length);
            for (int i = 0; i < interfacesNames.Length; i++)
            {
                alljoynClient.addInterfaces(interfacesNames[i], i);
            }
            alljoynClient.addSignal(clientInterfaces.addNewPlayer, signalsNames[0], 0);
            alljoynClient.addSignal(clientInterfaces.addNewPowerUp, signalsNames[1], 1);
            alljoynClient.addSignal(clientInterfaces.updateJoinedPlayers, signalsNames[2], 2);
            alljoynClient.addSignal(clientInterfaces.startGame, signalsNames[3], 3);
            alljoynClient.addSignal(clientInterfaces.startPlaying, signalsNames[4], 4);
            alljoynClient.addSignal(clientInterfaces.nextWave, signalsNames[5], 5);
            alljoynClient.addSignal(clientInterfaces.endGame, signalsNames[6], 6);
            alljoynClient.addSignal(clientInterfaces.addNewGifts, signalsNames[7], 7);
            alljoynClient.addSignal(clientInterfaces.updateOtherGuns, signalsNames[8], 8);
            alljoynClient.start();
        }
        return true;
    }
    /// <summary>
    /// Returns a new empty list before client mode has been set up.
    /// </summary>
    public List<string> getAvailableGames()
    {
        if (alljoynClient == null)
        {
            return new List<string>();
        }
        return alljoynClient.listOfGames;
    }

    /// <summary>
    /// Succeeds only when a client exists and ConnectToFoundName returns exactly 1.
    /// </summary>
    public bool connectToGame(string gameName)
    {
        if (alljoynClient == null)
        {
            return false;
        }
        if (alljoynClient.ConnectToFoundName(gameName) != 1)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns an empty string without a connected client, which ClientInterfaces treats as no
    /// reply; an interfaceId outside 0..4 throws on the array index.
    /// </summary>
    public string callRemoteServer(int interfaceId, string data)
    {
        if (alljoynClient != null && alljoynClient.Connected)
        {
            return alljoynClient.callRemoteServer(interfacesNames[interfaceId], data);
        }
        return string.Empty;
    }

    /// <summary>
    /// Does nothing unless a server exists and reports Connected.
    /// </summary>
    public void broadcastSignal(int signalId, string data)
    {
        if (alljoynServer != null && alljoynServer.Connected)
        {
            alljoynServer.sendBroadcastMesssage(signalsNames[signalId], data);
        }
    }
    /// <summary>
    /// Disconnects both roles, destroys both interface singletons and drops this manager, so the
    /// next getMultiplayerManager call starts with no client or server.
    /// </summary>
    public bool disconnect()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (alljoynClient != null)
            {
                alljoynClient.disconnect();
            }
            if (alljoynServer != null)
            {
                alljoynServer.disconnect();
            }
            ClientInterfaces clientInterfaces = ClientInterfaces.getClientInterfaces();
            ServerInterfaces serverInterfaces = ServerInterfaces.getServerInterfaces();
            if (clientInterfaces != null)
            {
                clientInterfaces.destroy();
            }
            if (serverInterfaces != null)
            {
                serverInterfaces.destroy();
            }
            _multiplayerManager = null;
        }
        return true;
    }
}
