// Stand-in for the AllJoyn library's Unity binding: the bus router and the socket framing.
// The first BusAttachment on this machine to connect finds nobody listening on the connect spec's
// socket and starts this router inside its own process (as AllJoyn's bundled router does); every
// attachment, that one included, then talks to it over the socket. The bus lives as long as the
// hosting process (or until its StopAllJoynProcessing): then the sockets close and the others lose it.
//
// A frame is a 4-byte little-endian length, then a list of strings (an int count, then each string
// as BinaryWriter writes it). The first string names the frame:
//   attachment -> router  req <serial> <op> ...   (op: hello, name, adv, cancel, find, bind, join, call)
//                         answer <id> <status> ... (to an accept or call the router sent)
//                         signal <destination> <sessionId> <path> <iface> <member> <args...>
//   router -> attachment  ret <serial> <status> ...   found|lost <name> <prefix>   owner <name> <old> <new>
//                         accept <id> <port> <joiner>   joined <port> <sessionId> <joiner>   sessionlost <sessionId>
//                         call <id> <sender> <sessionId> <path> <iface> <member> <args...>
//                         signal <sender> <sessionId> <path> <iface> <member> <args...>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AllJoynUnity
{
    public partial class AllJoyn
    {
        /// <summary>
        /// Link frames strings over one socket for attachments and router alike, and Router keeps
        /// the whole bus state under a single lock. Unlike AllJoyn's router, it serves only
        /// attachments on this machine and has no link to routers on other devices.
        /// </summary>
        internal sealed class Link
        {
            readonly Socket socket;
            readonly NetworkStream stream;
            readonly object writeLock = new object();
            int closed;

            internal Link(Socket socket)
            {
                this.socket = socket;
                stream = new NetworkStream(socket, true);
            }

            /// "unix:abstract=NAME" (abstract Unix socket) or "tcp:addr=127.0.0.1,port=N" (loopback
            /// only); null for anything else.
            internal static EndPoint ParseSpec(string spec)
            {
                if (spec.StartsWith("unix:abstract=", StringComparison.Ordinal))
                    return new UnixDomainSocketEndPoint("\0" + spec.Substring("unix:abstract=".Length));
                if (!spec.StartsWith("tcp:", StringComparison.Ordinal)) return null;
                string addr = null, port = null;
                foreach (string part in spec.Substring(4).Split(','))
                {
                    if (part.StartsWith("addr=")) addr = part.Substring(5);
                    if (part.StartsWith("port=")) port = part.Substring(5);
                }
                return addr == "127.0.0.1" && ushort.TryParse(port, out ushort number) ? new IPEndPoint(IPAddress.Loopback, number) : null;
            }

            internal static Socket NewSocket(EndPoint ep)
                => new Socket(ep.AddressFamily, SocketType.Stream, ep is IPEndPoint ? ProtocolType.Tcp : ProtocolType.Unspecified);

            internal bool Send(params string[] fields)
            {
                MemoryStream body = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8);
                writer.Write(0);
                writer.Write(fields.Length);
                foreach (string field in fields) writer.Write(field ?? "");
                writer.Flush();
                byte[] frame = body.ToArray();
                BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), frame.Length - 4);
                try
                {
                    lock (writeLock) stream.Write(frame, 0, frame.Length);
                    return true;
                }
                catch (Exception) { Close(); return false; }
            }

            /// The next frame, or null once the connection is closed or broken.
            internal string[] Receive()
            {
                try
                {
                    byte[] head = new byte[4];
                    stream.ReadExactly(head);
                    int length = BitConverter.ToInt32(head, 0);
                    if (length < 4 || length > (16 << 20)) throw new InvalidDataException();
                    byte[] body = new byte[length];
                    stream.ReadExactly(body);
                    BinaryReader reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
                    string[] fields = new string[reader.ReadInt32()];
                    for (int i = 0; i < fields.Length; i++) fields[i] = reader.ReadString();
                    return fields.Length > 0 ? fields : null;
                }
                catch (Exception) { Close(); return null; }
            }

            internal void Close()
            {
                if (Interlocked.Exchange(ref closed, 1) != 0) return;
                try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
                socket.Close();
            }
        }

        internal sealed class Router
        {
            sealed class Peer
            {
                internal Link link;
                internal string unique;
                internal readonly List<string> finds = new List<string>();
                internal readonly HashSet<ushort> ports = new HashSet<ushort>();
            }

            /// <summary>
            /// In this stub a session always has exactly one host and one joiner, so each join
            /// makes a new two-party session. AllJoyn also offers multipoint sessions that many
            /// joiners share.
            /// </summary>
            sealed class Session { internal Peer host, joiner; }

            // A join or call forwarded to target, waiting for its answer.
            sealed class Pending
            {
                internal Peer caller, target;
                internal string serial;
                internal ushort port; // 0 for a method call
            }

            static readonly List<Router> hosted = new List<Router>();

            readonly Socket listener;
            readonly object sync = new object();
            readonly List<Peer> peers = new List<Peer>();
            readonly Dictionary<string, Peer> owners = new Dictionary<string, Peer>();
            readonly List<KeyValuePair<string, Peer>> adverts = new List<KeyValuePair<string, Peer>>();
            readonly Dictionary<uint, Session> sessions = new Dictionary<uint, Session>();
            readonly Dictionary<string, Pending> pending = new Dictionary<string, Pending>();
            readonly Random random = new Random();
            int counter;

            Router(Socket listener) { this.listener = listener; }

            /// Starts hosting the bus on ep; false when the socket can't be bound (somebody got
            /// there first, or the address is unsupported).
            internal static bool TryHost(EndPoint ep)
            {
                lock (hosted)
                {
                    Socket socket = Link.NewSocket(ep);
                    try
                    {
                        socket.Bind(ep);
                        socket.Listen(64);
                    }
                    catch (Exception) { socket.Close(); return false; }
                    Router router = new Router(socket);
                    hosted.Add(router);
                    new Thread(router.AcceptLoop) { IsBackground = true, Name = "AllJoyn stand-in router" }.Start();
                    return true;
                }
            }

            internal static void StopHosted()
            {
                List<Router> routers;
                lock (hosted)
                {
                    routers = new List<Router>(hosted);
                    hosted.Clear();
                }
                foreach (Router router in routers)
                {
                    router.listener.Close();
                    lock (router.sync) router.peers.ForEach(p => p.link.Close());
                }
            }

            void AcceptLoop()
            {
                while (true)
                {
                    Socket socket;
                    try { socket = listener.Accept(); }
                    catch (Exception) { return; }
                    Peer peer = new Peer { link = new Link(socket) };
                    lock (sync)
                    {
                        peer.unique = ":" + Environment.ProcessId.ToString("x") + "." + (++counter);
                        peers.Add(peer);
                    }
                    new Thread(() => Serve(peer)) { IsBackground = true }.Start();
                }
            }

            // Frames are handled under the lock; what they cause is sent after it, in order.
            void Serve(Peer peer)
            {
                string[] frame;
                List<KeyValuePair<Peer, string[]>> outbox = new List<KeyValuePair<Peer, string[]>>();
                while ((frame = peer.link.Receive()) != null)
                {
                    try
                    {
                        lock (sync) Handle(peer, frame, outbox);
                    }
                    catch (Exception) { } // a malformed frame is dropped
                    Flush(outbox);
                }
                lock (sync) Drop(peer, outbox);
                Flush(outbox);
            }

            static void Flush(List<KeyValuePair<Peer, string[]>> outbox)
            {
                foreach (KeyValuePair<Peer, string[]> item in outbox) item.Key.link.Send(item.Value);
                outbox.Clear();
            }

            static void Tell(List<KeyValuePair<Peer, string[]>> outbox, Peer to, params string[] fields)
                => outbox.Add(new KeyValuePair<Peer, string[]>(to, fields));

            // head followed by frame[tailStart..]
            static string[] Fields(string[] head, string[] frame, int tailStart)
            {
                string[] all = new string[head.Length + Math.Max(0, frame.Length - tailStart)];
                head.CopyTo(all, 0);
                Array.Copy(frame, tailStart, all, head.Length, all.Length - head.Length);
                return all;
            }

            static string[] Ret(string serial, QStatus status, params string[] extra)
                => Fields(new[] { "ret", serial, status.Value.ToString() }, extra, 0);

            Peer Resolve(string name) => owners.TryGetValue(name, out Peer peer) ? peer : peers.Find(p => p.unique == name);

            void TellFinders(List<KeyValuePair<Peer, string[]>> outbox, string what, string name)
            {
                foreach (Peer peer in peers)
                    foreach (string prefix in peer.finds)
                        if (name.StartsWith(prefix, StringComparison.Ordinal)) Tell(outbox, peer, what, name, prefix);
            }

            void Handle(Peer from, string[] m, List<KeyValuePair<Peer, string[]>> outbox)
            {
                if (m[0] == "answer")
                {
                    if (!pending.TryGetValue(m[1], out Pending p) || p.target != from) return;
                    pending.Remove(m[1]);
                    if (p.port == 0)
                        Tell(outbox, p.caller, Fields(new[] { "ret", p.serial, m[2] }, m, 3));
                    else if (m[2] != QStatus.OK.Value.ToString())
                        Tell(outbox, p.caller, Ret(p.serial, QStatus.ALLJOYN_JOINSESSION_REPLY_REJECTED));
                    else
                    {
                        uint id;
                        do { id = (uint)random.Next(1, int.MaxValue); } while (sessions.ContainsKey(id));
                        sessions[id] = new Session { host = from, joiner = p.caller };
                        // The host hears of the session before the joiner can use it.
                        Tell(outbox, from, "joined", p.port.ToString(), id.ToString(), p.caller.unique);
                        Tell(outbox, p.caller, Ret(p.serial, QStatus.OK, id.ToString()));
                    }
                    return;
                }
                if (m[0] == "signal")
                {
                    // To the other side of session m[2] (0: of every session of the sender); only to
                    // destination m[1] when it is given.
                    uint sessionId = uint.Parse(m[2]);
                    Peer destination = m[1].Length > 0 ? Resolve(m[1]) : null;
                    HashSet<Peer> targets = new HashSet<Peer>();
                    foreach (KeyValuePair<uint, Session> s in sessions)
                    {
                        if (sessionId != 0 && s.Key != sessionId) continue;
                        Peer other = s.Value.host == from ? s.Value.joiner : s.Value.joiner == from ? s.Value.host : null;
                        if (other != null && (m[1].Length == 0 || other == destination)) targets.Add(other);
                    }
                    string[] fields = Fields(new[] { "signal", from.unique, m[2] }, m, 3);
                    foreach (Peer target in targets) Tell(outbox, target, fields);
                    return;
                }
                if (m[0] != "req") return;
                string serial = m[1], op = m[2];
                if (op == "hello")
                    Tell(outbox, from, Ret(serial, QStatus.OK, from.unique));
                else if (op == "name")
                {
                    if (owners.TryGetValue(m[3], out Peer owner))
                    {
                        Tell(outbox, from, Ret(serial, owner == from ? QStatus.DBUS_REQUEST_NAME_REPLY_ALREADY_OWNER : QStatus.DBUS_REQUEST_NAME_REPLY_EXISTS));
                        return;
                    }
                    owners[m[3]] = from;
                    Tell(outbox, from, Ret(serial, QStatus.OK));
                    foreach (Peer peer in peers) Tell(outbox, peer, "owner", m[3], "", from.unique);
                }
                else if (op == "adv")
                {
                    KeyValuePair<string, Peer> advert = new KeyValuePair<string, Peer>(m[3], from);
                    if (adverts.Contains(advert))
                    {
                        Tell(outbox, from, Ret(serial, QStatus.ALLJOYN_ADVERTISENAME_REPLY_ALREADY_ADVERTISING));
                        return;
                    }
                    adverts.Add(advert);
                    Tell(outbox, from, Ret(serial, QStatus.OK));
                    // Only attachments connected to this router hear of the advert, whereas
                    // AllJoyn also announces advertised names to other devices.
                    TellFinders(outbox, "found", m[3]);
                }
                else if (op == "cancel")
                {
                    bool removed = adverts.Remove(new KeyValuePair<string, Peer>(m[3], from));
                    Tell(outbox, from, Ret(serial, removed ? QStatus.OK : QStatus.ALLJOYN_CANCELADVERTISENAME_REPLY_FAILED));
                    if (removed) TellFinders(outbox, "lost", m[3]);
                }
                else if (op == "find")
                {
                    if (from.finds.Contains(m[3]))
                    {
                        Tell(outbox, from, Ret(serial, QStatus.ALLJOYN_FINDADVERTISEDNAME_REPLY_ALREADY_DISCOVERING));
                        return;
                    }
                    from.finds.Add(m[3]);
                    Tell(outbox, from, Ret(serial, QStatus.OK));
                    foreach (KeyValuePair<string, Peer> advert in adverts)
                        if (advert.Key.StartsWith(m[3], StringComparison.Ordinal)) Tell(outbox, from, "found", advert.Key, m[3]);
                }
                else if (op == "bind")
                    Tell(outbox, from, Ret(serial, from.ports.Add(ushort.Parse(m[3])) ? QStatus.OK : QStatus.ALLJOYN_BINDSESSIONPORT_REPLY_ALREADY_EXISTS));
                else if (op == "join")
                {
                    // join <name> <port>
                    Peer target = Resolve(m[3]);
                    // The accept frame sent below carries no session options from the joiner,
                    // unlike AllJoyn, which passes the joiner's options to the host's
                    // AcceptSessionJoiner.
                    ushort port = ushort.Parse(m[4]);
                    if (target == null || !target.ports.Contains(port))
                    {
                        Tell(outbox, from, Ret(serial, target == null ? QStatus.ALLJOYN_JOINSESSION_REPLY_UNREACHABLE : QStatus.ALLJOYN_JOINSESSION_REPLY_NO_SESSION));
                        return;
                    }
                    string id = (++counter).ToString();
                    pending[id] = new Pending { caller = from, target = target, serial = serial, port = port };
                    Tell(outbox, target, "accept", id, m[4], from.unique);
                }
                else if (op == "call")
                {
                    // call <dest> <path> <iface> <member> <sessionId> <args...>; a session, when one is
                    // named, must join the caller and the destination.
                    Peer target = Resolve(m[3]);
                    uint sessionId = uint.Parse(m[7]);
                    if (target == null)
                    {
                        Tell(outbox, from, Ret(serial, QStatus.BUS_NO_ROUTE));
                        return;
                    }
                    if (sessionId != 0 && !(sessions.TryGetValue(sessionId, out Session s)
                        && ((s.host == from && s.joiner == target) || (s.joiner == from && s.host == target))))
                    {
                        Tell(outbox, from, Ret(serial, QStatus.BUS_NO_SESSION));
                        return;
                    }
                    string id = (++counter).ToString();
                    pending[id] = new Pending { caller = from, target = target, serial = serial };
                    Tell(outbox, target, Fields(new[] { "call", id, from.unique, m[7], m[4], m[5], m[6] }, m, 8));
                }
            }

            /// Forgets a departed attachment: its adverts, names, sessions and pending work.
            void Drop(Peer peer, List<KeyValuePair<Peer, string[]>> outbox)
            {
                peers.Remove(peer);
                peer.link.Close();
                foreach (KeyValuePair<string, Peer> advert in adverts.FindAll(a => a.Value == peer))
                {
                    adverts.Remove(advert);
                    TellFinders(outbox, "lost", advert.Key);
                }
                foreach (KeyValuePair<string, Peer> owner in new List<KeyValuePair<string, Peer>>(owners))
                {
                    if (owner.Value != peer) continue;
                    owners.Remove(owner.Key);
                    foreach (Peer other in peers) Tell(outbox, other, "owner", owner.Key, peer.unique, "");
                }
                foreach (KeyValuePair<uint, Session> s in new List<KeyValuePair<uint, Session>>(sessions))
                {
                    if (s.Value.host != peer && s.Value.joiner != peer) continue;
                    sessions.Remove(s.Key);
                    Tell(outbox, s.Value.host == peer ? s.Value.joiner : s.Value.host, "sessionlost", s.Key.ToString());
                }
                foreach (KeyValuePair<string, Pending> p in new List<KeyValuePair<string, Pending>>(pending))
                {
                    if (p.Value.caller != peer && p.Value.target != peer) continue;
                    pending.Remove(p.Key);
                    if (p.Value.caller != peer)
                        Tell(outbox, p.Value.caller, Ret(p.Value.serial, p.Value.port == 0 ? QStatus.BUS_NO_ROUTE : QStatus.ALLJOYN_JOINSESSION_REPLY_UNREACHABLE));
                }
            }
        }
    }
}
