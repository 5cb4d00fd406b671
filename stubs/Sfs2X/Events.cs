// A working replacement for the game server's client API, own code.
// Events the SmartFox client dispatches: a type name and a dictionary of parameters.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, Dictionary<string, object> args = null)
        {
            Type = type;
            Params = args ?? new Dictionary<string, object>();
        }

        public string Type { get; }

        public Dictionary<string, object> Params { get; }

        public override string ToString() => "[" + Type + "]";
    }

    public class SFSEvent : BaseEvent
    {
        /// <summary>
        /// Only these event types are defined here; SmartFox's SFSEvent has many more, such as
        /// PUBLIC_MESSAGE and USER_ENTER_ROOM.
        /// </summary>
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
        public const string INVITATION = "invitation";
        public const string PING_PONG = "pingPong";

        public SFSEvent(string type, Dictionary<string, object> args = null) : base(type, args)
        {
        }
    }
}
