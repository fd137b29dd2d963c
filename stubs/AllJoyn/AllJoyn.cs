// Stand-in for the AllJoyn library's Unity binding (namespace AllJoynUnity, class AllJoyn): the
// version calls, status codes and small value types. The bus itself is in BusAttachment.cs and
// Router.cs; it carries messages between processes of this machine only.
using System;
using System.Collections.Generic;

namespace AllJoynUnity
{
    public partial class AllJoyn
    {
        /// <summary>
        /// This stub gives a fixed string; the real binding reports the version of the native
        /// AllJoyn library it has loaded.
        /// </summary>
        public static string GetVersion() => "v0.0.0 (stand-in for the AllJoyn Unity binding)";

        /// <summary>
        /// This stub also gives a fixed string, where the real binding reports the build details of
        /// the native library.
        /// </summary>
        public static string GetBuildInfo() => "AllJoyn stand-in: managed bus over a local socket, no native library";

        /// Closes every BusAttachment of this process and the bus this process hosts, if any.
        public static void StopAllJoynProcessing()
        {
            foreach (BusAttachment bus in BusAttachment.LiveAttachments()) bus.Disconnect(null);
            Router.StopHosted();
        }

        public delegate void SignalHandler(InterfaceDescription.Member member, string srcPath, Message message);

        [Flags]
        public enum TransportMask : ushort { None = 0x0000, Any = 0xFFFF, Local = 0x0001 }

        public class DBus
        {
            [Flags]
            public enum NameFlags : uint { AllowReplacement = 0x01, ReplaceExisting = 0x02, DoNotQueue = 0x04 }
        }

        public class SessionOpts
        {
            public enum TrafficType : byte { Messages = 0x01, RawUnreliable = 0x02, RawReliable = 0x04 }
            public enum ProximityType : byte { Any = 0xFF, Physical = 0x01, Network = 0x02 }

            public SessionOpts(TrafficType trafficType, bool isMultipoint, ProximityType proximity, TransportMask transports)
            {
                Traffic = trafficType;
                IsMultipoint = isMultipoint;
                Proximity = proximity;
                Transports = transports;
            }

            public TrafficType Traffic { get; set; }
            public bool IsMultipoint { get; set; } // not honoured: every session is point-to-point
            public ProximityType Proximity { get; set; }
            public TransportMask Transports { get; set; }
        }

        /// Status of a bus operation; converts to true when it is OK. The values are the real ones.
        public struct QStatus
        {
            static readonly Dictionary<int, string> names = new Dictionary<int, string>();
            readonly int value;

            QStatus(int value) { this.value = value; }

            static QStatus Code(int value, string name)
            {
                names[value] = "ER_" + name;
                return new QStatus(value);
            }

            internal static QStatus FromValue(int value) => new QStatus(value);
            internal int Value => value;

            public static implicit operator bool(QStatus status) => status.value == 0;
            public static bool operator ==(QStatus x, QStatus y) => x.value == y.value;
            public static bool operator !=(QStatus x, QStatus y) => x.value != y.value;
            public override bool Equals(object o) => o is QStatus && ((QStatus)o).value == value;
            public override int GetHashCode() => value;
            public override string ToString() => names.TryGetValue(value, out string name) ? name : "ER_0x" + value.ToString("x4");

            public static readonly QStatus OK = Code(0x0, "OK");
            public static readonly QStatus FAIL = Code(0x1, "FAIL");
            public static readonly QStatus TIMEOUT = Code(0xa, "TIMEOUT");
            public static readonly QStatus BUS_INTERFACE_NO_SUCH_MEMBER = Code(0x901b, "BUS_INTERFACE_NO_SUCH_MEMBER");
            public static readonly QStatus BUS_NO_SUCH_OBJECT = Code(0x901c, "BUS_NO_SUCH_OBJECT");
            public static readonly QStatus BUS_OBJECT_NO_SUCH_MEMBER = Code(0x901d, "BUS_OBJECT_NO_SUCH_MEMBER");
            public static readonly QStatus BUS_OBJECT_NO_SUCH_INTERFACE = Code(0x901e, "BUS_OBJECT_NO_SUCH_INTERFACE");
            public static readonly QStatus BUS_BAD_TRANSPORT_ARGS = Code(0x9027, "BUS_BAD_TRANSPORT_ARGS");
            public static readonly QStatus BUS_NO_ROUTE = Code(0x9028, "BUS_NO_ROUTE");
            public static readonly QStatus BUS_CONNECT_FAILED = Code(0x9031, "BUS_CONNECT_FAILED");
            public static readonly QStatus BUS_IFACE_ALREADY_EXISTS = Code(0x903c, "BUS_IFACE_ALREADY_EXISTS");
            public static readonly QStatus BUS_OBJ_ALREADY_EXISTS = Code(0x9040, "BUS_OBJ_ALREADY_EXISTS");
            public static readonly QStatus BUS_ALREADY_CONNECTED = Code(0x9044, "BUS_ALREADY_CONNECTED");
            public static readonly QStatus BUS_NOT_CONNECTED = Code(0x9045, "BUS_NOT_CONNECTED");
            public static readonly QStatus BUS_BUS_ALREADY_STARTED = Code(0x904b, "BUS_BUS_ALREADY_STARTED");
            public static readonly QStatus BUS_BUS_NOT_STARTED = Code(0x904c, "BUS_BUS_NOT_STARTED");
            public static readonly QStatus BUS_NO_CALL_FOR_REPLY = Code(0x9059, "BUS_NO_CALL_FOR_REPLY");
            public static readonly QStatus BUS_TRANSPORT_NOT_AVAILABLE = Code(0x905d, "BUS_TRANSPORT_NOT_AVAILABLE");
            public static readonly QStatus BUS_BLOCKING_CALL_NOT_ALLOWED = Code(0x9060, "BUS_BLOCKING_CALL_NOT_ALLOWED");
            public static readonly QStatus BUS_NO_SESSION = Code(0x906f, "BUS_NO_SESSION");
            public static readonly QStatus DBUS_REQUEST_NAME_REPLY_EXISTS = Code(0x9078, "DBUS_REQUEST_NAME_REPLY_EXISTS");
            public static readonly QStatus DBUS_REQUEST_NAME_REPLY_ALREADY_OWNER = Code(0x9079, "DBUS_REQUEST_NAME_REPLY_ALREADY_OWNER");
            public static readonly QStatus ALLJOYN_BINDSESSIONPORT_REPLY_ALREADY_EXISTS = Code(0x9080, "ALLJOYN_BINDSESSIONPORT_REPLY_ALREADY_EXISTS");
            public static readonly QStatus ALLJOYN_JOINSESSION_REPLY_NO_SESSION = Code(0x9083, "ALLJOYN_JOINSESSION_REPLY_NO_SESSION");
            public static readonly QStatus ALLJOYN_JOINSESSION_REPLY_UNREACHABLE = Code(0x9084, "ALLJOYN_JOINSESSION_REPLY_UNREACHABLE");
            public static readonly QStatus ALLJOYN_JOINSESSION_REPLY_REJECTED = Code(0x9086, "ALLJOYN_JOINSESSION_REPLY_REJECTED");
            public static readonly QStatus ALLJOYN_ADVERTISENAME_REPLY_ALREADY_ADVERTISING = Code(0x908d, "ALLJOYN_ADVERTISENAME_REPLY_ALREADY_ADVERTISING");
            public static readonly QStatus ALLJOYN_CANCELADVERTISENAME_REPLY_FAILED = Code(0x9090, "ALLJOYN_CANCELADVERTISENAME_REPLY_FAILED");
            public static readonly QStatus ALLJOYN_FINDADVERTISEDNAME_REPLY_ALREADY_DISCOVERING = Code(0x9092, "ALLJOYN_FINDADVERTISEDNAME_REPLY_ALREADY_DISCOVERING");
        }
    }
}
