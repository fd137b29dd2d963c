/*
 * Finds AllJoyn game sessions whose advertised names contain the game key, joins one, and
 * exchanges one-string messages with it. The order of calls is: construct with the array sizes,
 * then fill the slots with addInterfaces and addSignal. Next, start connects the bus and begins
 * discovery, and the listener fills listOfGames and sFoundName. ConnectToFoundName then builds the
 * interface, registers the signal handlers and joins the session. After that, callRemoteServer
 * makes synchronous method calls, and incoming signals are forwarded to the PerformRequest
 * delegates. The bus, listener, session id, join flag and clientText log are static, so all
 * instances share them.
 */
using UnityEngine;
using System.Collections.Generic;
using AllJoynUnity;
using System;


public class AlljoynClient  {

	private string INTERFACE_NAME = "org.alljoyn.Bus.method_sample";
	public string SERVICE_NAME;
	public string SERVICE_PATH;
	private ushort SERVICE_PORT = 25;

    private bool sJoinCalled = false;
    private static AllJoynUnity.AllJoyn.BusAttachment sMsgBus;
    /// <summary>
    /// start tries these transports in order and stops at the first one that connects.
    /// </summary>
    private static readonly string[] connectArgs = new string[] {
            "unix:abstract=alljoyn",
            "tcp:addr=127.0.0.1,port=9955",
            "launchd:"
            };

    private static MyBusListener sBusListener;
    private static uint sSessionId;
    public static string clientText;
    public static bool sJoinComplete = false;
    private AllJoyn.SessionOpts opts;
    /// <summary>
    /// The constructor replaces this value. An advertised name belongs to this game only when its
    /// last dotted segment contains this key.
    /// </summary>
    public string gameKey = "QUAVETO2013";
    public bool isRegisterInGame = false;
    /// <summary>
    /// The listener sets this to the full advertised name of the most recent match.
    /// FoundAdvertisedName reports it until a join is attempted.
    /// </summary>
    string sFoundName = null;
    /// <summary>
    /// Holds game names with the key stripped. For example, with key "KEY", a last segment of
    /// "KEYRoom1" becomes "Room1".
    /// </summary>
    public List<string> listOfGames; //all games name
    public string[] interfacesNames;
    public InterfaceHandeler.PerformRequest[] performRequests;
    public string[] signalsNames;

    /// <summary>
    /// The three arrays are sized here. The ids later passed to addInterfaces and addSignal must be
    /// below these sizes, and every slot should be filled, because ConnectToFoundName loops over
    /// each whole array.
    /// </summary>
    public AlljoynClient(string gameKey, int numberOfInterfaces, int numberOfSignals)
    {
        interfacesNames = new string[numberOfInterfaces];
        // This array is sized by the signal count because its slots pair index for index with
        // signalsNames.
        performRequests = new InterfaceHandeler.PerformRequest[numberOfSignals];
        signalsNames = new string[numberOfSignals];
        this.gameKey = gameKey;
        clientText = string.Empty;
        listOfGames = new List<string>();
    }

    public bool addInterfaces(string name, int interfaceId)
    {
        interfacesNames[interfaceId] = name;
        return true;
    }

    public bool addSignal(InterfaceHandeler.PerformRequest performRequest, string name, int signalId)
    {
        signalsNames[signalId] = name;
        performRequests[signalId] = performRequest;
        return true;
    }

    /// <summary>
    /// Takes a game name from listOfGames and rebuilds the advertised names from it. With key "KEY"
    /// and "Room1", the service and interface are "org.alljoyn.Bus.KEYRoom1" and the path is
    /// "/KEYRoom1". Returns 1 when the session is joined and 0 on failure.
    /// </summary>
    public int ConnectToFoundName(string foundName)
    {
        SERVICE_NAME = "org.alljoyn.Bus." + gameKey + foundName;
        INTERFACE_NAME = "org.alljoyn.Bus." + gameKey + foundName;
        SERVICE_PATH = "/" + gameKey + foundName;

        AllJoyn.InterfaceDescription testIntf;
        // The status is tested as a bool. If the interface cannot be created, for example because
        // it already exists on the bus, nothing is joined.
        AllJoyn.QStatus status = sMsgBus.CreateInterface(INTERFACE_NAME, false, out testIntf);

        if (status)
        {
            for (int i = 0; i < interfacesNames.Length; i++)
            {
                // Each method takes one string and returns one string, which matches the single
                // argument and reply[0] used in callRemoteServer.
                testIntf.AddMember(AllJoyn.Message.Type.MethodCall, interfacesNames[i], "s", "s", string.Empty);
            }

            for (int i = 0; i < signalsNames.Length; i++)
            {
                // Each signal carries one string, which InterfaceHandeler.handelRequest reads as
                // message[0].
                testIntf.AddSignal(signalsNames[i], "s", string.Empty, AllJoyn.InterfaceDescription.AnnotationFlags.Default);
            }

            testIntf.Activate();
        }
        else
        {
            return 0;
        }

        // Each signal gets its own InterfaceHandeler, wrapping the delegate stored at the same
        // index. A failed registration is only logged, and the join still goes ahead.
        for (int i = 0; i < signalsNames.Length; i++)
        {
            InterfaceHandeler interfaceHandeler = new InterfaceHandeler(performRequests[i]);
            AllJoynUnity.AllJoyn.InterfaceDescription.Member mbr = testIntf.GetMember(signalsNames[i]);
            status = sMsgBus.RegisterSignalHandler(interfaceHandeler.handelRequest, mbr, null);
            if (!status)
            {
                clientText += "Server Failed to add method handler " + (status.ToString() + "\n");
            }
        }

        // This is set before joining, so FoundAdvertisedName turns false even if the join below
        // fails.
        sJoinCalled = true;
        AllJoyn.SessionOpts opts = new AllJoyn.SessionOpts(AllJoyn.SessionOpts.TrafficType.Messages, false, AllJoyn.SessionOpts.ProximityType.Any, AllJoyn.TransportMask.Any);

        // The session host is addressed by INTERFACE_NAME, which equals SERVICE_NAME here. The
        // port must match the one the host binds. The session id is stored for later calls to
        // callRemoteServer.
        status = sMsgBus.JoinSession(INTERFACE_NAME,
          SERVICE_PORT, null, out sSessionId, opts);
        if (status)
        {
            sJoinComplete = true;
        }
        else
        {
            return 0;
        }  
        return 1;
    }

    public bool Connected
    {
        get { return sJoinComplete; }
    }


    #region Client Logic
    /// <summary>
    /// Returns 0 if the bus cannot start or connect. Otherwise it returns 2 after registering the
    /// listener and starting discovery, and the discovery status is not checked.
    /// </summary>
    public int start()
    {

        sMsgBus = new AllJoyn.BusAttachment("myApp", true);
        AllJoyn.QStatus status = sMsgBus.Start();

        if (status)
        {
            clientText += "Client BusAttachment started.\n";
        }
        else
        {
            clientText += "Client BusAttachment.Start failed.\n";
        }

        if (status)
        {
            // After this loop, status holds the result of the last attempt, so it is true only if
            // one of the transports connected.
            for (int i = 0; i < connectArgs.Length; i++)
            {
                status = sMsgBus.Connect(connectArgs[i]);
                if (status)
                {
                    break;
                }
                else
                {
                    clientText += "BusAttachment.Connect(" + connectArgs[i] + ") failed.\n";
                }
            }

            if (!status)
            {
                clientText += "BusAttachment.Connect failed.\n";
            }
        }

        sBusListener = new MyBusListener(this);
        if (status)
        {
            sMsgBus.RegisterBusListener(sBusListener);
            clientText += "Client BusListener Registered.\n";
        }
        else
        {
            return 0;
        }

        // An empty prefix asks for every advertised name. MyBusListener does the filtering by game
        // key.
        status = sMsgBus.FindAdvertisedName(string.Empty);
        return 2;
    }

    /// <summary>
    /// True once a matching name has been seen and until ConnectToFoundName is called.
    /// </summary>
    public bool FoundAdvertisedName
    {
        get
        {
            return sFoundName != null && !sJoinCalled;
        }
    }
    #endregion

    public void disconnect()
    {
        // If start was never called, sMsgBus is null. The exception from that call, or from a
        // failed disconnect, is swallowed.
        try
        {
            sMsgBus.Disconnect(string.Empty);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Invokes the remote method called name with one string argument, through a proxy created for
    /// this call only. It waits up to 5000 ms for the reply. It returns "" when the interface was
    /// never created or the call fails, so an empty reply looks the same as a failure.
    /// </summary>
    public string callRemoteServer(string name, string data)
    {
        using (AllJoyn.ProxyBusObject proxyBus = new AllJoyn.ProxyBusObject(sMsgBus, SERVICE_NAME, SERVICE_PATH, sSessionId))
        {

            AllJoyn.InterfaceDescription testIntf = sMsgBus.GetInterface(INTERFACE_NAME);
            if (testIntf == null)
            {
                return string.Empty;
            }
            proxyBus.AddInterface(testIntf);
            //Method Call
            using (AllJoyn.Message reply = new AllJoyn.Message(sMsgBus))
            using (AllJoyn.MsgArgs args = new AllJoyn.MsgArgs(1))
            {
                args[0].Set(data);
                AllJoyn.QStatus status = proxyBus.MethodCallSynch(SERVICE_NAME, name, args, reply, 5000, 0);
                if (status)
                {
                    string msg = (string)reply[0];
                    return msg;
                }
            }
        }

        return string.Empty;
    }
    #region BusListner
    /// <summary>
    /// Receives discovery callbacks from the bus. It keeps the owning client's listOfGames and
    /// sFoundName up to date.
    /// </summary>
    class MyBusListener : AllJoyn.BusListener
        {
            AlljoynClient basicClient;
            public MyBusListener(AlljoynClient basicClient)
            {
                this.basicClient = basicClient;
            }

            protected override void FoundAdvertisedName(string name, AllJoyn.TransportMask transport, string namePrefix)
            {
                // Only the last dotted segment of the advertised name is checked for the game key.
                string[] spliteStr = name.Split('.');
                if (spliteStr.Length == 0)
                    return;
                string gameNameWithKey = spliteStr[spliteStr.Length - 1];
                if(gameNameWithKey.Contains(basicClient.gameKey))
                {
                    string gameName = gameNameWithKey.Substring(basicClient.gameKey.Length);
                    if(!basicClient.listOfGames.Contains(gameName))
                    {
                        basicClient.listOfGames.Add(gameName);
                    }
                    // Set again on every match, even when the game was already listed, so it
                    // always holds the newest match.
                    basicClient.sFoundName = name;
                }
                // Every found name is logged, including names that do not match the game key.
                clientText += "Client FoundAdvertisedName(name=" + name + ", prefix=" + namePrefix + ")\n";
                
            }
            /// <summary>
            /// Drops the game from listOfGames but leaves sFoundName unchanged, so
            /// FoundAdvertisedName can still report a name that is no longer advertised.
            /// </summary>
            protected override void LostAdvertisedName(string name, AllJoyn.TransportMask transport, string namePrefix)
            {
                string[] spliteStr = name.Split('.');
                if (spliteStr.Length == 0)
                    return;
                string gameNameWithKey = spliteStr[spliteStr.Length - 1];
                if (gameNameWithKey.Contains(basicClient.gameKey))
                {
                    string gameName = gameNameWithKey.Substring(basicClient.gameKey.Length);
                    if (basicClient.listOfGames.Contains(gameName))
                    {
                        basicClient.listOfGames.Remove(gameName);
                    }
                }
            }
            protected override void NameOwnerChanged(string busName, string previousOwner, string newOwner)
            {
            }
        }
        #endregion

    /// <summary>
    /// Adapts an AllJoyn signal callback to a PerformRequest delegate, passing it the signal's
    /// single string argument. A null delegate makes the signal be ignored.
    /// </summary>
    public class InterfaceHandeler
    {
        public InterfaceHandeler(PerformRequest _performRequest)
        {
            performRequest = _performRequest;
        }

        public PerformRequest performRequest;

        public void handelRequest(AllJoynUnity.AllJoyn.InterfaceDescription.Member member, string srcPath, AllJoynUnity.AllJoyn.Message message)
        {
            if (performRequest != null)
                performRequest((string)message[0]);
        }

        public delegate void PerformRequest(string input);
    }
}
