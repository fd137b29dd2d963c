// Stand-in for the AllJoyn library's Unity binding: listeners, bus objects (the service side of
// method calls and signals) and proxy bus objects (the calling side).
using System;
using System.Collections.Generic;

namespace AllJoynUnity
{
    public partial class AllJoyn
    {
        /// <summary>
        /// The listener, bus object and proxy classes here pass everything through the socket
        /// router in Router.cs instead of AllJoyn's native library, so several arguments that
        /// AllJoyn acts on are accepted here and then ignored.
        /// </summary>
        public class BusListener
        {
            protected virtual void FoundAdvertisedName(string name, TransportMask transport, string namePrefix) { }
            protected virtual void LostAdvertisedName(string name, TransportMask transport, string namePrefix) { }
            protected virtual void NameOwnerChanged(string busName, string previousOwner, string newOwner) { }
            protected virtual void BusDisconnected() { }

            /// <summary>
            /// In this stub the transport is always reported as Local, whereas AllJoyn passes the
            /// transport over which the name was found or lost.
            /// </summary>
            internal void OnFound(string name, string prefix) => FoundAdvertisedName(name, TransportMask.Local, prefix);
            internal void OnLost(string name, string prefix) => LostAdvertisedName(name, TransportMask.Local, prefix);
            internal void OnOwnerChanged(string name, string from, string to) => NameOwnerChanged(name, from, to);
            internal void OnDisconnected() => BusDisconnected();
        }

        public class SessionPortListener
        {
            protected virtual bool AcceptSessionJoiner(ushort sessionPort, string joiner, SessionOpts opts) => false;
            protected virtual void SessionJoined(ushort sessionPort, uint sessionId, string joiner) { }

            internal bool OnAccept(ushort port, string joiner, SessionOpts opts) => AcceptSessionJoiner(port, joiner, opts);
            internal void OnJoined(ushort port, uint id, string joiner) => SessionJoined(port, id, joiner);
        }

        public class SessionListener
        {
            protected virtual void SessionLost(uint sessionId) { }

            internal void OnLost(uint sessionId) => SessionLost(sessionId);
        }

        public class BusObject
        {
            public delegate void MethodHandler(InterfaceDescription.Member member, Message message);

            readonly BusAttachment bus;
            readonly List<InterfaceDescription> interfaces = new List<InterfaceDescription>();
            readonly Dictionary<string, MethodHandler> handlers = new Dictionary<string, MethodHandler>();

            /// <summary>
            /// isPlaceholder is ignored in this stub, unlike AllJoyn, which uses it.
            /// </summary>
            public BusObject(BusAttachment bus, string path, bool isPlaceholder)
            {
                this.bus = bus;
                Path = path;
            }

            public string Path { get; }

            public QStatus AddInterface(InterfaceDescription iface)
            {
                if (iface == null) return QStatus.FAIL;
                lock (interfaces) interfaces.Add(iface);
                return QStatus.OK;
            }

            public QStatus AddMethodHandler(InterfaceDescription.Member member, MethodHandler handler)
            {
                if (member == null || handler == null || member.MemberType != Message.Type.MethodCall) return QStatus.FAIL;
                lock (interfaces)
                {
                    if (!interfaces.Contains(member.Iface)) return QStatus.BUS_OBJECT_NO_SUCH_INTERFACE;
                    handlers[member.Iface.Name + "\n" + member.Name] = handler;
                }
                return QStatus.OK;
            }

            /// Answers an incoming method call (once).
            protected QStatus MethodReply(Message message, MsgArgs args)
            {
                string replyId = message?.replyId;
                if (replyId == null) return QStatus.BUS_NO_CALL_FOR_REPLY;
                message.replyId = null;
                return bus.Answer(replyId, QStatus.OK, args == null ? new string[0] : args.Values());
            }

            /// Emits a signal into session sessionId (0: every session of this attachment), only to
            /// destination when that is given.
            protected QStatus Signal(string destination, uint sessionId, InterfaceDescription.Member signal, MsgArgs args)
            {
                if (signal == null || signal.MemberType != Message.Type.Signal) return QStatus.FAIL;
                lock (interfaces)
                {
                    if (!interfaces.Contains(signal.Iface)) return QStatus.BUS_OBJECT_NO_SUCH_INTERFACE;
                }
                return bus.SendSignal(destination, sessionId, Path, signal, args == null ? new string[0] : args.Values());
            }

            /// Runs the handler registered for an incoming call.
            internal QStatus Dispatch(string ifaceName, string memberName, Message message)
            {
                MethodHandler handler;
                InterfaceDescription iface;
                lock (interfaces)
                {
                    iface = interfaces.Find(i => i.Name == ifaceName);
                    if (iface == null) return QStatus.BUS_OBJECT_NO_SUCH_INTERFACE;
                    if (!handlers.TryGetValue(ifaceName + "\n" + memberName, out handler)) return QStatus.BUS_OBJECT_NO_SUCH_MEMBER;
                }
                handler(iface.GetMember(memberName), message);
                return QStatus.OK;
            }
        }

        public class ProxyBusObject : IDisposable
        {
            readonly BusAttachment bus;
            readonly string service, path;
            readonly uint sessionId;
            readonly Dictionary<string, InterfaceDescription> interfaces = new Dictionary<string, InterfaceDescription>();

            public ProxyBusObject(BusAttachment bus, string service, string path, uint sessionId)
            {
                this.bus = bus;
                this.service = service;
                this.path = path;
                this.sessionId = sessionId;
            }

            public QStatus AddInterface(InterfaceDescription iface)
            {
                if (iface == null) return QStatus.FAIL;
                interfaces[iface.Name] = iface;
                return QStatus.OK;
            }

            /// Calls methodName on the remote object and waits up to timeout ms for its answer, which
            /// fills replyMsg. Fails when nobody serves it, on timeout, or when the bus is lost.
            public QStatus MethodCallSynch(string ifaceName, string methodName, MsgArgs args, Message replyMsg, int timeout, byte flags)
            {
                // In this stub the flags argument is ignored, while AllJoyn honours call flags
                // such as no-reply-expected or encrypted.
                if (ifaceName == null || !interfaces.TryGetValue(ifaceName, out InterfaceDescription iface))
                    return QStatus.BUS_OBJECT_NO_SUCH_INTERFACE;
                InterfaceDescription.Member member = iface.GetMember(methodName);
                if (member == null || member.MemberType != Message.Type.MethodCall) return QStatus.BUS_INTERFACE_NO_SUCH_MEMBER;
                List<string> fields = new List<string> { "call", service, path, ifaceName, methodName, sessionId.ToString() };
                if (args != null) fields.AddRange(args.Values());
                string[] reply = bus.Request(timeout, out QStatus status, fields.ToArray());
                if (status && replyMsg != null) replyMsg.args = reply;
                return status;
            }

            /// <summary>
            /// Dispose does nothing in this stub, whereas AllJoyn's releases the native proxy
            /// object.
            /// </summary>
            public void Dispose() { }
        }
    }
}
