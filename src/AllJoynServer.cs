/*
 * Hosts a game service on an AllJoyn bus. Callers first fill the method and signal slots sized by
 * the constructor, using addInterfaces and addSignal. start then builds one interface from those
 * slots, registers a bus object that answers each method through its InterfaceHandeler, connects
 * over the first transport that works, and takes, binds and advertises the service name. The
 * session listener records every joined client's session id, and sendBroadcastMesssage sends a
 * signal into each recorded session. Each step appends a status line to the static serverText.
 */
using UnityEngine;
using System.Collections.Generic;
using AllJoynUnity;
using System;


public class AllJoynServer  {

    /// <summary>
    /// start replaces this value with the game-specific name.
    /// </summary>
    private string INTERFACE_NAME = "org.alljoyn.Bus.method_sample";
    public string SERVICE_NAME;
    public string SERVICE_PATH;
    /// <summary>
    /// AcceptSessionJoiner rejects every other port, and start checks that binding returned this
    /// same port.
    /// </summary>
    private ushort SERVICE_PORT = 25;

    private AllJoyn.BusAttachment sMsgBus;
    /// <summary>
    /// start tries these transports in order, and the first that connects is remembered for
    /// disconnect.
    /// </summary>
    private static readonly string[] connectArgs = new string[] {
            "unix:abstract=alljoyn",
            "tcp:addr=127.0.0.1,port=9955",
            "launchd:"
            };

    private string connectedArg = string.Empty;
    private MySessionPortListener sSessionPortListener;
    private GameBusObject sBusObject;
    private AllJoyn.InterfaceDescription testIntf;
    /// <summary>
    /// This is static, so every server and nested class appends to one log. Each constructor
    /// empties it.
    /// </summary>
    public static string serverText;
    private bool sStartComplete = false;
    public string gameKey = "QUAVETO2013";
    public string[] interfacesNames;
    public InterfaceHandeler.PerformRequest[] performRequests;
    public string[] signalsNames;
    private List<uint> joinedSessions; //one session for every joined client

    /// <summary>
    /// The arrays are sized by the counts. A slot that is never filled stays null and is still
    /// passed to the interface in start.
    /// </summary>
    public AllJoynServer(string gameKey, int numberOfInterfaces, int numberOfSignals)
    {
        interfacesNames = new string[numberOfInterfaces];
        performRequests = new InterfaceHandeler.PerformRequest[numberOfInterfaces];
        signalsNames = new string[numberOfSignals];
        this.gameKey = gameKey;
        serverText = string.Empty;
        joinedSessions = new List<uint>();
    }

    /// <summary>
    /// The id must lie from 0 to count minus one, or the array index throws. Using the same id
    /// again overwrites the slot. This always returns true.
    /// </summary>
    public bool addInterfaces(InterfaceHandeler.PerformRequest performRequest, string name, int interfaceId)
    {
        interfacesNames[interfaceId] = name;
        performRequests[interfaceId] = performRequest;
        return true;
    }

    public bool addSignal(string name, int signalId)
    {
        signalsNames[signalId] = name;
        return true;
    }

    public bool Connected
    {
        get { return sStartComplete; }
    }

    #region Server Logic
    /// <summary>
    /// Each step runs only if the one before it succeeded. A key "K" and a game "G" give the
    /// service "org.alljoyn.Bus.KG" and the path "/KG". Only a failure to create the interface
    /// returns early; otherwise the last status becomes Connected.
    /// </summary>
    public bool start(string gameName)
    {
        SERVICE_NAME = "org.alljoyn.Bus." + gameKey + gameName;
        INTERFACE_NAME = "org.alljoyn.Bus." + gameKey + gameName;
        SERVICE_PATH = "/" + gameKey + gameName;

        sMsgBus = new AllJoyn.BusAttachment("myApp", true);

        AllJoyn.QStatus status = sMsgBus.CreateInterface(INTERFACE_NAME, false, out testIntf);
        if (status)
        {
            for (int i = 0; i < interfacesNames.Length; i++)
            {
                // Every method takes one string and replies with one string.
                testIntf.AddMember(AllJoyn.Message.Type.MethodCall, interfacesNames[i], "s", "s", string.Empty);
            }

            for (int i = 0; i < signalsNames.Length; i++)
            {
                testIntf.AddSignal(signalsNames[i], "s", string.Empty, AllJoyn.InterfaceDescription.AnnotationFlags.Default);
            }

            // The interface is activated only after all members are added.
            testIntf.Activate();
            serverText += "Server Interface Created.\n";
        }
        else
        {
            serverText += "Server Failed to create interface " + INTERFACE_NAME + "\n";
            return false;
        }

        // The bus object reads interfacesNames and performRequests in its constructor, so every
        // slot must be filled before start.
        sBusObject = new GameBusObject(this, sMsgBus, SERVICE_PATH, testIntf);

        status = sMsgBus.Start();
        if (status)
        {
            serverText += "Server BusAttachment started.\n";
            sMsgBus.RegisterBusObject(sBusObject);

            for (int i = 0; i < connectArgs.Length; i++)
            {
                // If no transport connects, status stays failed and every later step is skipped.
                status = sMsgBus.Connect(connectArgs[i]);
                if (status)
                {
                    connectedArg = connectArgs[i];
                    serverText += "Server BusAttachment connected to " + connectArgs[i] + "\n";
                    break;
                }
                else
                {
                    serverText += "Server BusAttachment.Connect(" + connectArgs[i] + ") failed.\n";
                }
            }
        }
        else
        {
            serverText += "Server BusAttachment.Start failed.\n";
        }

        if (status)
        {
            // DoNotQueue makes the request fail instead of waiting when another owner holds the
            // name.
            status = sMsgBus.RequestName(SERVICE_NAME,
                AllJoyn.DBus.NameFlags.ReplaceExisting | AllJoyn.DBus.NameFlags.DoNotQueue);
            if (!status)
            {
                serverText += "Server RequestName(" + SERVICE_NAME + ") failed (status=" + status.ToString() + ")\n";
            }
        }

        // These options are used both to bind the port and to choose the advertising transports.
        AllJoyn.SessionOpts opts = new AllJoyn.SessionOpts(AllJoyn.SessionOpts.TrafficType.Messages, false, AllJoyn.SessionOpts.ProximityType.Any, AllJoyn.TransportMask.Any);
        if (status)
        {
            ushort sessionPort = SERVICE_PORT;
            sSessionPortListener = new MySessionPortListener(this);
            status = sMsgBus.BindSessionPort(ref sessionPort, opts, sSessionPortListener);
            if (!status || sessionPort != SERVICE_PORT)
            {
                serverText += "Server BindSessionPort failed (" + status.ToString() + ")\n";
            }
        }

        if (status)
        {
            status = sMsgBus.AdvertiseName(SERVICE_NAME, opts.Transports);
            if (!status)
            {
                serverText += "Server Failed to advertise name " + SERVICE_NAME + " (" + status.ToString() + ")\n";
            }
        }

        sStartComplete = status;
        return sStartComplete;
    }
    #endregion

    public bool sendBroadcastMesssage(string name, string data)
    {
        if (!sStartComplete)
        {
            return false;
        }
        AllJoyn.InterfaceDescription.Member member = testIntf.GetMember(name);
        if (member == null)
        {
            return false;
        }
        return sBusObject.sendSignal(member, data);
    }

    /// <summary>
    /// Clearing the flag first makes broadcasts return false at once. Errors from the bus during
    /// cancel or disconnect are swallowed.
    /// </summary>
    public void disconnect()
    {
        sStartComplete = false;
        try
        {
            sMsgBus.CancelAdvertiseName(SERVICE_NAME, AllJoyn.TransportMask.Any);
            sMsgBus.Disconnect(connectedArg);
        }
        catch
        {
        }
        lock (joinedSessions)
        {
            joinedSessions.Clear();
        }
    }

    /// <summary>
    /// The listener calls this when a session is joined. Every access to the list takes its lock.
    /// </summary>
    void addSession(uint sessionId)
    {
        lock (joinedSessions)
        {
            joinedSessions.Add(sessionId);
        }
    }

    #region BusObject
    /// <summary>
    /// The constructor adds the interface and then registers one reply handler for each method
    /// name.
    /// </summary>
    class GameBusObject : AllJoyn.BusObject
    {
        AllJoynServer basicServer;

        public GameBusObject(AllJoynServer basicServer, AllJoyn.BusAttachment bus, string path, AllJoyn.InterfaceDescription intf) : base(bus, path, false)
        {
            this.basicServer = basicServer;
            AllJoyn.QStatus status = AddInterface(intf);
            if (!status)
            {
                serverText += "Server Failed to add interface " + status.ToString() + "\n";
            }

            for (int i = 0; i < basicServer.interfacesNames.Length; i++)
            {
                // The handler is declared inside the loop, so each delegate captures its own and
                // calls the request for its own method.
                InterfaceHandeler interfaceHandeler = new InterfaceHandeler(basicServer.performRequests[i]);
                AllJoyn.InterfaceDescription.Member member = intf.GetMember(basicServer.interfacesNames[i]);
                status = AddMethodHandler(member, delegate(AllJoyn.InterfaceDescription.Member mbr, AllJoyn.Message message)
                {
                    using (AllJoyn.MsgArgs outArgs = new AllJoyn.MsgArgs(1))
                    {
                        outArgs[0] = interfaceHandeler.handelRequest(message);
                        AllJoyn.QStatus replyStatus = MethodReply(message, outArgs);
                        if (!replyStatus)
                        {
                            serverText += "Server Error sending reply " + replyStatus.ToString() + "\n";
                        }
                    }
                });
                if (!status)
                {
                    serverText += "Server Failed to add method handler " + status.ToString() + "\n";
                }
            }
        }

        // Every client has its own session, so the signal is sent into each of them.
        public bool sendSignal(AllJoyn.InterfaceDescription.Member member, string data)
        {
            List<uint> sessions;
            lock (basicServer.joinedSessions)
            {
                sessions = new List<uint>(basicServer.joinedSessions);
            }
            bool sent = false;
            for (int i = 0; i < sessions.Count; i++)
            {
                AllJoyn.QStatus status;
                using (AllJoyn.MsgArgs args = new AllJoyn.MsgArgs(1))
                {
                    args[0].Set(data);
                    // With a null destination, the session id alone decides which client receives
                    // the signal.
                    status = Signal(null, sessions[i], member, args);
                }
                if (status)
                {
                    sent = true;
                }
                else if (status == AllJoyn.QStatus.BUS_NO_SESSION)
                {
                    // that client is gone
                    lock (basicServer.joinedSessions)
                    {
                        basicServer.joinedSessions.Remove(sessions[i]);
                    }
                }
            }
            // This is false when there are no sessions or every send failed.
            return sent;
        }
    }
    #endregion

    #region SessionPortListener
    class MySessionPortListener : AllJoyn.SessionPortListener
    {
        AllJoynServer basicServer;
        public MySessionPortListener(AllJoynServer basicServer)
        {
            this.basicServer = basicServer;
        }

        /// <summary>
        /// Joins are accepted only on SERVICE_PORT.
        /// </summary>
        protected override bool AcceptSessionJoiner(ushort sessionPort, string joiner, AllJoyn.SessionOpts opts)
        {
            if (sessionPort != basicServer.SERVICE_PORT)
            {
                serverText += "Server Rejecting join attempt on unexpected session port " + sessionPort + "\n";
                return false;
            }
            serverText += "Server Accepting join session request from " + joiner + "\n";
            return true;
        }

        protected override void SessionJoined(ushort sessionPort, uint sessionId, string joiner)
        {
            // The session id is recorded only after the join completes.
            basicServer.addSession(sessionId);
        }
    }
    #endregion

    /// <summary>
    /// An empty request slot answers with an empty string. A request that throws is logged, and the
    /// caller also gets an empty string.
    /// </summary>
    public class InterfaceHandeler
    {
        public InterfaceHandeler(PerformRequest _performRequest)
        {
            performRequest = _performRequest;
        }

        public PerformRequest performRequest;

        public string handelRequest(AllJoynUnity.AllJoyn.Message message)
        {
            if (performRequest == null)
                return string.Empty;
            try
            {
                // The first argument is read as a string, matching the "s" input signature given
                // in start.
                return performRequest((string)message[0]);
            }
            catch (Exception e)
            {
                serverText += "Server request failed " + e.Message + "\n";
                return string.Empty;
            }
        }

        public delegate string PerformRequest(string input);
    }
}
