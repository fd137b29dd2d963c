// Stand-in for the AllJoyn library's Unity binding: messages, their arguments and interface
// descriptions. Only string arguments are carried.
using System.Collections.Generic;

namespace AllJoynUnity
{
    public partial class AllJoyn
    {
        /// <summary>
        /// Messages, argument lists and interface descriptions are plain managed objects here, and
        /// their Dispose methods release nothing, unlike AllJoyn's native-backed ones.
        /// </summary>
        public class MsgArg
        {
            internal string value;

            public QStatus Set(string s)
            {
                value = s;
                return QStatus.OK;
            }

            public static implicit operator MsgArg(string s) => new MsgArg { value = s };
            public static explicit operator string(MsgArg arg) => arg?.value;
        }

        public class MsgArgs : System.IDisposable
        {
            readonly MsgArg[] args;

            public MsgArgs(uint numArgs)
            {
                args = new MsgArg[numArgs];
                for (int i = 0; i < args.Length; i++) args[i] = new MsgArg();
            }

            public MsgArg this[int i]
            {
                get => args[i];
                set => args[i] = value ?? new MsgArg();
            }

            public int Length => args.Length;

            internal string[] Values() => System.Array.ConvertAll(args, a => a.value);

            public void Dispose() { }
        }

        public class Message : System.IDisposable
        {
            public enum Type : byte { Invalid = 0, MethodCall = 1, MethodReturn = 2, Error = 3, Signal = 4 }

            internal string[] args = new string[0];
            internal string replyId; // an incoming method call's id, until it is answered

            public Message(BusAttachment bus) { }

            internal Message(string sender, uint sessionId, string[] args, string replyId)
            {
                Sender = sender;
                SessionId = sessionId;
                this.args = args;
                this.replyId = replyId;
            }

            /// The argument at index i; out of range gives an empty one (which casts to null).
            public MsgArg this[int i] => i >= 0 && i < args.Length ? (MsgArg)args[i] : new MsgArg();

            public string Sender { get; }
            public uint SessionId { get; }

            public void Dispose() { }
        }

        public class InterfaceDescription
        {
            [System.Flags]
            public enum AnnotationFlags : byte { Default = 0, NoReply = 1, Deprecated = 2 }

            public class Member
            {
                internal Member(InterfaceDescription iface, Message.Type type, string name, string signature, string returnSignature)
                {
                    Iface = iface;
                    MemberType = type;
                    Name = name;
                    Signature = signature;
                    ReturnSignature = returnSignature;
                }

                public InterfaceDescription Iface { get; }
                public Message.Type MemberType { get; }
                public string Name { get; }
                public string Signature { get; }
                public string ReturnSignature { get; }
            }

            readonly Dictionary<string, Member> members = new Dictionary<string, Member>();
            bool activated;

            internal InterfaceDescription(string name) { Name = name; }

            public string Name { get; }

            public QStatus AddMember(Message.Type type, string name, string inputSignature, string outputSignature, string argNames)
            {
                if (activated) return QStatus.FAIL;
                members[name] = new Member(this, type, name, inputSignature, outputSignature);
                return QStatus.OK;
            }

            /// <summary>
            /// In this stub the annotation and argNames are dropped, so NoReply and Deprecated have
            /// no effect, while AllJoyn records them on the member.
            /// </summary>
            public QStatus AddSignal(string name, string signature, string argNames, AnnotationFlags annotation)
                => AddMember(Message.Type.Signal, name, signature, null, argNames);

            public void Activate() { activated = true; }

            public Member GetMember(string name) => name != null && members.TryGetValue(name, out Member m) ? m : null;
        }
    }
}
