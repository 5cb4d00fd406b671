// A working replacement for the game server's client API, own code.
// Requests the client sends; each is one protocol message (see SmartFox.cs).
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        // The message to send; sfs supplies defaults such as the configured zone.
        ISFSObject ToMessage(SmartFox sfs);
    }

    public class BaseRequest : IRequest
    {
        protected readonly SFSObject msg;

        /// <summary>
        /// SmartFox's request classes check their arguments before sending and throw on bad ones.
        /// These classes build the message with no check, so a null extension command, for example,
        /// goes out as it is.
        /// </summary>
        protected BaseRequest(string name)
        {
            msg = SmartFox.NewMessage(name);
        }

        public virtual ISFSObject ToMessage(SmartFox sfs) => msg;
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null) : base("login")
        {
            msg.PutUtfString("zone", zoneName);
            msg.PutUtfString("user", userName ?? "");
            msg.PutUtfString("pass", password ?? "");
            if (parameters != null)
            {
                msg.PutSFSObject("p", parameters);
            }
        }

        public override ISFSObject ToMessage(SmartFox sfs)
        {
            if (string.IsNullOrEmpty(msg.GetUtfString("zone")))
            {
                msg.PutUtfString("zone", sfs.Config?.Zone ?? "");
            }
            return msg;
        }
    }

    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("logout")
        {
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters = null, Room room = null) : base("ext")
        {
            msg.PutUtfString("cmd", extCmd);
            msg.PutSFSObject("p", parameters ?? new SFSObject());
            if (room != null)
            {
                msg.PutInt("r", room.Id);
            }
        }
    }
}

namespace Sfs2X.Requests.Game
{
    // invitedUsers holds User objects or int user ids (sent as ints) or user names (sent as utf).
    public class JoinRoomInvitationRequest : BaseRequest
    {
        public JoinRoomInvitationRequest(Room targetRoom, IEnumerable<object> invitedUsers, ISFSObject parameters = null) : base("invite")
        {
            SFSArray users = new SFSArray();
            foreach (object u in invitedUsers)
            {
                if (u is User user)
                {
                    users.AddInt(user.Id);
                }
                else if (u is int id)
                {
                    users.AddInt(id);
                }
                else
                {
                    users.AddUtfString(u.ToString());
                }
            }
            msg.PutInt("r", targetRoom.Id);
            msg.PutSFSArray("users", users);
            msg.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }
}
