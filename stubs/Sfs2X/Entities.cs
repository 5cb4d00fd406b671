// A working replacement for the game server's client API, own code.
// Users, rooms and invitations as the client knows them, read from the server's messages:
// user {id, name, vars}, room {id, name, groupId, isGame, maxUsers, vars},
// invitation {p}; vars is an SFSObject of variable name -> typed value.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class User
    {
        private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

        public User(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        public UserVariable GetVariable(string name) => variables.TryGetValue(name, out UserVariable v) ? v : null;
        public bool ContainsVariable(string name) => variables.ContainsKey(name);

        // Sets each variable in vars; a null value removes it.
        internal void SetVariables(ISFSObject vars)
        {
            SFSObject o = (SFSObject)vars;
            foreach (string key in o?.GetKeys() ?? new string[0])
            {
                object value = o.GetRaw(key);
                if (value == null)
                {
                    variables.Remove(key);
                }
                else
                {
                    variables[key] = new UserVariable(key, value);
                }
            }
        }

        internal static User FromWire(ISFSObject o, bool isItMe)
        {
            User user = new User(o.GetInt("id"), o.GetUtfString("name"), isItMe);
            user.SetVariables(o.GetSFSObject("vars"));
            return user;
        }
    }

    public class Room
    {
        private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string GroupId { get; private set; }
        public bool IsGame { get; private set; }
        public int MaxUsers { get; private set; }

        public RoomVariable GetVariable(string name) => variables.TryGetValue(name, out RoomVariable v) ? v : null;
        public bool ContainsVariable(string name) => variables.ContainsKey(name);

        internal static Room FromWire(ISFSObject o)
        {
            Room room = new Room
            {
                Id = o.GetInt("id"),
                Name = o.GetUtfString("name"),
                GroupId = o.GetUtfString("groupId"),
                IsGame = o.GetBool("isGame"),
                MaxUsers = o.GetInt("maxUsers")
            };
            SFSObject vars = (SFSObject)o.GetSFSObject("vars");
            foreach (string key in vars?.GetKeys() ?? new string[0])
            {
                if (vars.GetRaw(key) != null)
                {
                    room.variables[key] = new RoomVariable(key, vars.GetRaw(key));
                }
            }
            return room;
        }
    }
}

namespace Sfs2X.Entities.Invitation
{
    // A room invitation from another user; Params is what the inviter sent along.
    public class SFSInvitation
    {
        public ISFSObject Params { get; internal set; }
    }
}
