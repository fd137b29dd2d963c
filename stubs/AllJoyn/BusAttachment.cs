// Stand-in for the AllJoyn library's Unity binding: the BusAttachment, one connection to the bus.
// Connect hosts the bus (see Router.cs) when nobody serves the spec yet. Callbacks (listeners,
// method and signal handlers) run on this attachment's own reader thread, one at a time and in the
// order the bus delivered them; a blocking bus call made from inside one fails at once with
// BUS_BLOCKING_CALL_NOT_ALLOWED, as in the real library. They hold the engine stand-in's frame lock
// (UnityEngine.Engine.Sync) so that they never run in the middle of a frame; a thread that holds it
// lets it go while it waits on the bus.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace AllJoynUnity
{
    public partial class AllJoyn
    {
        public class BusAttachment
        {
            const int RequestTimeout = 10000;
            static readonly List<BusAttachment> live = new List<BusAttachment>();

            sealed class SignalEntry
            {
                internal SignalHandler handler;
                internal InterfaceDescription.Member member;
                internal string srcPath;
            }

            readonly object sync = new object();
            bool started;
            Link link;
            Thread reader;
            int serial;
            readonly Dictionary<string, TaskCompletionSource<string[]>> waiting = new Dictionary<string, TaskCompletionSource<string[]>>();
            readonly List<BusListener> listeners = new List<BusListener>();
            readonly Dictionary<string, InterfaceDescription> interfaces = new Dictionary<string, InterfaceDescription>();
            readonly Dictionary<string, BusObject> objects = new Dictionary<string, BusObject>();
            readonly List<SignalEntry> signalHandlers = new List<SignalEntry>();
            readonly Dictionary<ushort, KeyValuePair<SessionOpts, SessionPortListener>> ports = new Dictionary<ushort, KeyValuePair<SessionOpts, SessionPortListener>>();
            readonly Dictionary<uint, SessionListener> sessions = new Dictionary<uint, SessionListener>();
            readonly List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>(); // (name, prefix)

            /// <summary>
            /// This stub ignores both arguments; in the real library the name identifies the
            /// application and allowRemoteMessages decides whether messages from other devices are
            /// accepted.
            /// </summary>
            public BusAttachment(string applicationName, bool allowRemoteMessages) { }

            internal static List<BusAttachment> LiveAttachments()
            {
                lock (live) return new List<BusAttachment>(live);
            }

            public string UniqueName { get; private set; }

            public bool IsConnected
            {
                get { lock (sync) return link != null; }
            }

            /// <summary>
            /// This stub only sets a flag, and the reader thread starts in Connect; the real Start
            /// launches the bus's own message threads.
            /// </summary>
            public QStatus Start()
            {
                if (started) return QStatus.BUS_BUS_ALREADY_STARTED;
                started = true;
                return QStatus.OK;
            }

            /// unix:abstract=NAME, or tcp:addr=127.0.0.1,port=N (loopback only: any other address
            /// gives BUS_BAD_TRANSPORT_ARGS); other transports, launchd: among them, are not
            /// available. When nobody serves the socket yet, this process starts hosting the bus.
            public QStatus Connect(string connectSpec)
            {
                if (!started) return QStatus.BUS_BUS_NOT_STARTED;
                if (IsConnected) return QStatus.BUS_ALREADY_CONNECTED;
                if (connectSpec == null || !(connectSpec.StartsWith("unix:") || connectSpec.StartsWith("tcp:")))
                    return QStatus.BUS_TRANSPORT_NOT_AVAILABLE;
                EndPoint ep;
                try { ep = Link.ParseSpec(connectSpec); }
                catch (Exception) { ep = null; } // abstract socket names unsupported on this OS
                if (ep == null) return QStatus.BUS_BAD_TRANSPORT_ARGS;
                Socket socket = TryConnect(ep);
                if (socket == null && Router.TryHost(ep)) socket = TryConnect(ep);
                if (socket == null) socket = TryConnect(ep); // another process won the race to host
                if (socket == null) return QStatus.BUS_CONNECT_FAILED;
                Link l = new Link(socket);
                lock (sync)
                {
                    link = l;
                    reader = new Thread(() => ReadLoop(l)) { IsBackground = true, Name = "AllJoyn stand-in bus reader" };
                }
                reader.Start();
                string[] hello = Request(RequestTimeout, out QStatus status, "hello");
                if (!status)
                {
                    lock (sync) { if (link == l) link = null; }
                    l.Close();
                    return QStatus.BUS_CONNECT_FAILED;
                }
                UniqueName = hello[0];
                lock (live) live.Add(this);
                return QStatus.OK;
            }

            static Socket TryConnect(EndPoint ep)
            {
                Socket socket = null;
                try
                {
                    socket = Link.NewSocket(ep);
                    socket.Connect(ep);
                    return socket;
                }
                catch (Exception)
                {
                    socket?.Close();
                    return null;
                }
            }

            /// Leaves the bus; the router drops this attachment's names, adverts, ports and sessions.
            public QStatus Disconnect(string connectSpec)
            {
                Link l;
                Thread t;
                lock (sync) { l = link; t = reader; }
                if (l == null) return QStatus.BUS_NOT_CONNECTED;
                l.Close();
                if (t != null && t != Thread.CurrentThread) WaitFor(() => !t.IsAlive, 2000);
                return QStatus.OK;
            }

            public void RegisterBusListener(BusListener listener)
            {
                lock (sync) listeners.Add(listener);
            }

            /// <summary>
            /// This stub ignores secure; the real library marks such an interface as needing
            /// authentication and encryption before its members are used.
            /// </summary>
            public QStatus CreateInterface(string interfaceName, bool secure, out InterfaceDescription iface)
            {
                lock (sync)
                {
                    iface = null;
                    if (interfaces.ContainsKey(interfaceName)) return QStatus.BUS_IFACE_ALREADY_EXISTS;
                    iface = interfaces[interfaceName] = new InterfaceDescription(interfaceName);
                    return QStatus.OK;
                }
            }

            public InterfaceDescription GetInterface(string interfaceName)
            {
                lock (sync) return interfaceName != null && interfaces.TryGetValue(interfaceName, out InterfaceDescription i) ? i : null;
            }

            public QStatus RegisterBusObject(BusObject obj)
            {
                lock (sync)
                {
                    if (objects.ContainsKey(obj.Path)) return QStatus.BUS_OBJ_ALREADY_EXISTS;
                    objects[obj.Path] = obj;
                    return QStatus.OK;
                }
            }

            /// handler gets every such signal reaching this attachment (only from sessions it is
            /// in) from the object at srcPath, or from any object when srcPath is null.
            public QStatus RegisterSignalHandler(SignalHandler handler, InterfaceDescription.Member member, string srcPath)
            {
                if (handler == null || member == null || member.MemberType != Message.Type.Signal) return QStatus.FAIL;
                lock (sync) signalHandlers.Add(new SignalEntry { handler = handler, member = member, srcPath = srcPath });
                return QStatus.OK;
            }

            /// <summary>
            /// This stub ignores flags, so AllowReplacement, ReplaceExisting and DoNotQueue change
            /// nothing; the real library passes them to the bus and answers according to them.
            /// </summary>
            public QStatus RequestName(string requestedName, DBus.NameFlags flags) => Simple("name", requestedName);

            /// <summary>
            /// This stub ignores transports, so the name is advertised the same way for every mask;
            /// the real library advertises only over the transports given.
            /// </summary>
            public QStatus AdvertiseName(string name, TransportMask transports) => Simple("adv", name);

            /// <summary>
            /// This stub ignores transports here too, where the real library cancels the
            /// advertisement only on the transports given.
            /// </summary>
            public QStatus CancelAdvertiseName(string name, TransportMask transports) => Simple("cancel", name);

            /// The BusListeners hear FoundAdvertisedName for every name starting with namePrefix
            /// ("" = all) advertised now or later, and LostAdvertisedName when it goes away.
            public QStatus FindAdvertisedName(string namePrefix) => Simple("find", namePrefix ?? "");

            QStatus Simple(params string[] fields)
            {
                Request(RequestTimeout, out QStatus status, fields);
                return status;
            }

            /// <summary>
            /// This stub never writes to sessionPort, so passing 0 binds port 0; the real library
            /// treats 0 as "any port", picks a free one and returns it through the ref argument.
            /// The opts are stored locally but not sent to the router.
            /// </summary>
            public QStatus BindSessionPort(ref ushort sessionPort, SessionOpts opts, SessionPortListener listener)
            {
                QStatus status = Simple("bind", sessionPort.ToString());
                if (status)
                {
                    lock (sync) ports[sessionPort] = new KeyValuePair<SessionOpts, SessionPortListener>(opts, listener);
                }
                return status;
            }

            /// A point-to-point session with whoever owns sessionHost and bound sessionPort, if its
            /// SessionPortListener accepts; fails when nobody serves it or the joiner is refused.
            public QStatus JoinSession(string sessionHost, ushort sessionPort, SessionListener listener, out uint sessionId, SessionOpts opts)
            {
                string[] reply = Request(RequestTimeout, out QStatus status, "join", sessionHost, sessionPort.ToString());
                sessionId = status ? uint.Parse(reply[0]) : 0;
                if (status)
                {
                    lock (sync) sessions[sessionId] = listener;
                }
                return status;
            }

            /// Sends a request to the router and waits for its "ret": the fields after the status,
            /// or null with a failing status (TIMEOUT, BUS_NOT_CONNECTED, ...).
            internal string[] Request(int timeoutMs, out QStatus status, params string[] fields)
            {
                Link l;
                string id;
                TaskCompletionSource<string[]> answer = new TaskCompletionSource<string[]>(TaskCreationOptions.RunContinuationsAsynchronously);
                lock (sync)
                {
                    l = link;
                    if (l != null && Thread.CurrentThread == reader)
                    {
                        status = QStatus.BUS_BLOCKING_CALL_NOT_ALLOWED;
                        return null;
                    }
                    id = (++serial).ToString();
                    if (l != null) waiting[id] = answer;
                }
                string[] frame = new string[fields.Length + 2];
                frame[0] = "req";
                frame[1] = id;
                fields.CopyTo(frame, 2);
                bool sent = l != null && l.Send(frame);
                bool answered = sent && WaitFor(() => answer.Task.IsCompleted, timeoutMs);
                lock (sync) waiting.Remove(id);
                string[] ret = answered ? answer.Task.Result : null;
                if (ret == null)
                {
                    status = sent && !answered ? QStatus.TIMEOUT : QStatus.BUS_NOT_CONNECTED;
                    return null;
                }
                status = QStatus.FromValue(int.Parse(ret[2]));
                return ret[3..];
            }

            internal QStatus Answer(string replyId, QStatus status, string[] args)
            {
                string[] frame = new string[args.Length + 3];
                frame[0] = "answer";
                frame[1] = replyId;
                frame[2] = status.Value.ToString();
                args.CopyTo(frame, 3);
                Link l;
                lock (sync) l = link;
                return l != null && l.Send(frame) ? QStatus.OK : QStatus.BUS_NOT_CONNECTED;
            }

            internal QStatus SendSignal(string destination, uint sessionId, string path, InterfaceDescription.Member signal, string[] args)
            {
                Link l;
                lock (sync)
                {
                    l = link;
                    if (l != null && sessionId != 0 && !sessions.ContainsKey(sessionId)) return QStatus.BUS_NO_SESSION;
                }
                string[] head = { "signal", destination ?? "", sessionId.ToString(), path, signal.Iface.Name, signal.Name };
                string[] frame = new string[head.Length + args.Length];
                head.CopyTo(frame, 0);
                args.CopyTo(frame, head.Length);
                return l != null && l.Send(frame) ? QStatus.OK : QStatus.BUS_NOT_CONNECTED;
            }

            void ReadLoop(Link l)
            {
                string[] m;
                while ((m = l.Receive()) != null)
                {
                    if (m[0] == "ret") Try(() => Dispatch(m));
                    else lock (UnityEngine.Engine.Sync) Try(() => Dispatch(m));
                }
                lock (UnityEngine.Engine.Sync) LinkLost(l);
            }

            /// Waits up to timeoutMs for done; a thread holding the engine's frame lock lets it go
            /// meanwhile, so that this process's own callbacks can run and answer.
            static bool WaitFor(Func<bool> done, int timeoutMs)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                bool held = Monitor.IsEntered(UnityEngine.Engine.Sync);
                while (!done())
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return false;
                    if (held) Monitor.Wait(UnityEngine.Engine.Sync, Math.Min(left, 5));
                    else Thread.Sleep(Math.Min(left, 1));
                }
                return true;
            }

            void Dispatch(string[] m)
            {
                List<BusListener> ls;
                lock (sync) ls = new List<BusListener>(listeners);
                switch (m[0])
                {
                    case "ret":
                    {
                        TaskCompletionSource<string[]> answer;
                        lock (sync) waiting.TryGetValue(m[1], out answer);
                        answer?.TrySetResult(m);
                        break;
                    }
                    case "found":
                        lock (sync) found.Add(new KeyValuePair<string, string>(m[1], m[2]));
                        foreach (BusListener bl in ls) bl.OnFound(m[1], m[2]);
                        break;
                    case "lost":
                        lock (sync) found.Remove(new KeyValuePair<string, string>(m[1], m[2]));
                        foreach (BusListener bl in ls) bl.OnLost(m[1], m[2]);
                        break;
                    case "owner":
                        foreach (BusListener bl in ls) bl.OnOwnerChanged(m[1], m[2].Length > 0 ? m[2] : null, m[3].Length > 0 ? m[3] : null);
                        break;
                    case "accept": // accept <id> <port> <joiner>
                    {
                        KeyValuePair<SessionOpts, SessionPortListener> port;
                        bool bound;
                        lock (sync) bound = ports.TryGetValue(ushort.Parse(m[2]), out port);
                        bool yes = false;
                        try { yes = bound && port.Value != null && port.Value.OnAccept(ushort.Parse(m[2]), m[3], port.Key); }
                        finally { Answer(m[1], yes ? QStatus.OK : QStatus.ALLJOYN_JOINSESSION_REPLY_REJECTED, new string[0]); }
                        break;
                    }
                    case "joined": // joined <port> <sessionId> <joiner>
                    {
                        KeyValuePair<SessionOpts, SessionPortListener> port;
                        bool bound;
                        lock (sync)
                        {
                            sessions[uint.Parse(m[2])] = null;
                            bound = ports.TryGetValue(ushort.Parse(m[1]), out port);
                        }
                        if (bound) port.Value?.OnJoined(ushort.Parse(m[1]), uint.Parse(m[2]), m[3]);
                        break;
                    }
                    case "sessionlost":
                    {
                        uint id = uint.Parse(m[1]);
                        SessionListener sl;
                        lock (sync)
                        {
                            sessions.TryGetValue(id, out sl);
                            sessions.Remove(id);
                        }
                        sl?.OnLost(id);
                        break;
                    }
                    case "call": // call <id> <sender> <sessionId> <path> <iface> <member> <args...>
                    {
                        BusObject obj;
                        lock (sync) objects.TryGetValue(m[4], out obj);
                        Message message = new Message(m[2], uint.Parse(m[3]), m[7..], m[1]);
                        QStatus status = QStatus.FAIL;
                        try { status = obj == null ? QStatus.BUS_NO_SUCH_OBJECT : obj.Dispatch(m[5], m[6], message); }
                        finally
                        {
                            // A call with no handler, or whose handler threw, still gets its answer.
                            if (!status && message.replyId != null) Answer(m[1], status, new string[0]);
                        }
                        break;
                    }
                    case "signal": // signal <sender> <sessionId> <path> <iface> <member> <args...>
                    {
                        List<SignalEntry> matches;
                        lock (sync)
                        {
                            matches = signalHandlers.FindAll(e => e.member.Iface.Name == m[4] && e.member.Name == m[5]
                                && (string.IsNullOrEmpty(e.srcPath) || e.srcPath == m[3]));
                        }
                        foreach (SignalEntry e in matches) e.handler(e.member, m[3], new Message(m[1], uint.Parse(m[2]), m[6..], null));
                        break;
                    }
                }
            }

            /// The bus went away (our Disconnect, the hosting process ended, StopAllJoynProcessing):
            /// pending calls fail, found names are lost, sessions end.
            void LinkLost(Link l)
            {
                List<TaskCompletionSource<string[]>> answers;
                List<KeyValuePair<string, string>> names;
                List<KeyValuePair<uint, SessionListener>> ended;
                List<BusListener> ls;
                lock (sync)
                {
                    if (link != l) return;
                    link = null;
                    answers = new List<TaskCompletionSource<string[]>>(waiting.Values);
                    names = new List<KeyValuePair<string, string>>(found);
                    ended = new List<KeyValuePair<uint, SessionListener>>(sessions);
                    ls = new List<BusListener>(listeners);
                    waiting.Clear();
                    found.Clear();
                    sessions.Clear();
                    ports.Clear();
                }
                lock (live) live.Remove(this);
                UniqueName = null;
                foreach (TaskCompletionSource<string[]> answer in answers) answer.TrySetResult(null);
                foreach (BusListener bl in ls)
                {
                    foreach (KeyValuePair<string, string> name in names) Try(() => bl.OnLost(name.Key, name.Value));
                    Try(bl.OnDisconnected);
                }
                foreach (KeyValuePair<uint, SessionListener> s in ended)
                    if (s.Value != null) Try(() => s.Value.OnLost(s.Key));
            }

            static void Try(Action callback)
            {
                try { callback(); }
                catch (Exception e) { Console.Error.WriteLine("AllJoyn stand-in: a callback failed: " + e); }
            }
        }
    }
}
