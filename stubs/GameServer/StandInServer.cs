// The stand-in game server: sockets, sessions, login, rooms, invitations and ping. One lock (gate)
// guards all state; every message is handled under it. Commands.cs answers the extension
// commands, WebSide.cs the web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class StandInServer : IDisposable
    {
        private class Session
        {
            public TcpClient Client;
            public Stream Stream;
            public PlayerState Player;
            public bool Subscribed = true;
        }

        private readonly object gate = new object();
        private readonly JsonNode config = GameData.Load("config.json");
        private readonly JsonNode shop = GameData.Load("shop.json");
        private readonly List<PlayerState> players = new List<PlayerState>();
        private readonly SortedDictionary<int, RoomState> rooms = new SortedDictionary<int, RoomState>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly RoomState lobby;
        private TcpListener tcpListener;
        private TcpListener httpListener;
        private int nextPlayerId = 1000001;
        private int nextRoomId = 1;
        private int nextMailId = 1;

        public bool AnswerPings { get; set; } = true;
        public int TcpPort { get; private set; }
        public int HttpPort { get; private set; }
        public string WebBase => "http://127.0.0.1:" + HttpPort;

        public StandInServer(int tcpPort = 0, int httpPort = 0)
        {
            TcpPort = tcpPort;
            HttpPort = httpPort;
            lobby = AddRoom((string)config["lobbyName"], false, 0, 1000);
            foreach (JsonNode seed in GameData.Load("players.json")["players"].AsArray())
            {
                PlayerState p = NewPlayer((string)seed["name"]);
                p.FullName = (string)seed["fullName"];
                p.Money = (double)seed["money"];
                p.Vip = (int)seed["vip"];
                p.AvatarType = (int)seed["avatarType"];
            }
        }

        public void Start()
        {
            tcpListener = new TcpListener(IPAddress.Loopback, TcpPort);
            tcpListener.Start();
            TcpPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            httpListener = new TcpListener(IPAddress.Loopback, HttpPort);
            httpListener.Start();
            HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
            StartThread(() => AcceptLoop(tcpListener, RunSession));
            StartThread(() => AcceptLoop(httpListener, ServeHttp));
        }

        // The player with this login name, or null.
        public PlayerState FindPlayer(string name)
        {
            lock (gate)
            {
                return players.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        // Closes every client connection; the clients see their connection lost.
        public void DropAll()
        {
            lock (gate)
            {
                foreach (Session s in sessions)
                {
                    Close(s.Client);
                }
            }
        }

        // Sends the player (when online) these user variables as changed, as after a server-side change.
        public void SendVars(string name, params string[] changed)
        {
            lock (gate)
            {
                UpdateVars(players.Find(p => p.Name == name), changed);
            }
        }

        public void Dispose()
        {
            tcpListener?.Stop();
            httpListener?.Stop();
            DropAll();
        }

        private static void StartThread(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        private static void Close(TcpClient client)
        {
            try
            {
                client.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            client.Close();
        }

        private void AcceptLoop(TcpListener listener, Action<TcpClient> handler)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                StartThread(() => handler(client));
            }
        }

        private void RunSession(TcpClient client)
        {
            Session s = new Session { Client = client, Stream = client.GetStream() };
            lock (gate)
            {
                sessions.Add(s);
            }
            try
            {
                ISFSObject msg;
                while ((msg = PacketIO.Read(s.Stream)) != null)
                {
                    lock (gate)
                    {
                        try
                        {
                            Handle(s, msg);
                        }
                        catch (Exception e) when (e is InvalidCastException || e is NullReferenceException)
                        {
                            Console.Error.WriteLine("GameServer: bad message " + msg.ToJson() + ": " + e.Message);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The connection broke or was closed.
            }
            lock (gate)
            {
                Leave(s);
                sessions.Remove(s);
            }
            Close(client);
        }

        private void Handle(Session s, ISFSObject msg)
        {
            string c = msg.GetUtfString("c");
            if (c == "ping")
            {
                if (AnswerPings)
                {
                    Send(s, Obj("c", "pong"));
                }
            }
            else if (c == "login")
            {
                Login(s, msg);
            }
            else if (s.Player == null)
            {
                return;
            }
            else if (c == "logout")
            {
                Leave(s);
                Send(s, Obj("c", "logout"));
            }
            else if (c == "ext")
            {
                Extension(s, msg.GetUtfString("cmd"), msg.GetSFSObject("p") ?? new SFSObject());
            }
            else if (c == "invite")
            {
                Invite(s, msg.GetSFSArray("users"), msg.GetSFSObject("p") ?? new SFSObject());
            }
        }

        private void Login(Session s, ISFSObject msg)
        {
            string name = (msg.GetUtfString("user") ?? string.Empty).Trim();
            PlayerState p = players.Find(x => name.Length > 0 && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (s.Player != null || (p != null && p.Online))
            {
                Send(s, Obj("c", "loginError", "msg", "User " + name + " is already logged in", "code", 1));
                return;
            }
            p = p ?? NewPlayer(name);
            p.Online = true;
            p.LastLogin = DateTime.Now;
            s.Player = p;
            s.Subscribed = true;
            Send(s, Obj("c", "login", "user", UserObject(p), "zone", msg.GetUtfString("zone") ?? string.Empty,
                "rooms", Arr(rooms.Values.Select(RoomObject))));
            JoinRoom(s, lobby);
        }

        // A new player with the starting values of config.json; an empty name makes a guest.
        private PlayerState NewPlayer(string name)
        {
            JsonNode start = config["newPlayer"];
            PlayerState p = new PlayerState { Id = nextPlayerId++ };
            p.Name = name.Length > 0 ? name : "guest" + p.Id;
            p.FullName = name.Length > 0 ? name : "Guest" + p.Id;
            p.Money = (double)start["money"];
            p.Vip = (int)start["vip"];
            p.AvatarType = (int)start["avatarType"];
            p.VAP = (int)start["vAP"];
            p.IsMau = (bool)start["isMau"];
            p.IsKMMau = (bool)start["isKMMau"];
            JsonNode welcome = config["welcomeMail"];
            if (welcome != null)
            {
                AddMail(p, (string)welcome["fromUser"], (long)welcome["money"], (string)welcome["note"]);
            }
            players.Add(p);
            return p;
        }

        private void AddMail(PlayerState p, string from, long money, string note)
        {
            p.Inbox.Add(new Mail { SafeId = nextMailId++, FromUser = from, Money = money, Note = note, Time = DateTime.Now });
        }

        // Takes the session's player out of its room and offline.
        private void Leave(Session s)
        {
            if (s.Player != null)
            {
                LeaveRoom(s.Player);
                s.Player.Online = false;
                s.Player = null;
            }
        }

        private void LeaveRoom(PlayerState p)
        {
            if (rooms.TryGetValue(p.RoomId, out RoomState old))
            {
                old.Users.Remove(p);
            }
            p.RoomId = 0;
        }

        private RoomState AddRoom(string name, bool isGame, int bet, int maxUsers)
        {
            RoomState room = new RoomState { Id = nextRoomId++, Name = name, GroupId = (string)config["group"],
                IsGame = isGame, Bet = bet, MaxUsers = maxUsers };
            rooms.Add(room.Id, room);
            return room;
        }

        private void JoinRoom(Session s, RoomState room)
        {
            LeaveRoom(s.Player);
            room.Users.Add(s.Player);
            s.Player.RoomId = room.Id;
            Send(s, Obj("c", "join", "room", RoomObject(room)));
        }

        // Sends "rooms" with these rooms to the client when it is logged in and follows the room group.
        private void SendRooms(Session s, IEnumerable<RoomState> list)
        {
            if (s.Player != null && s.Subscribed)
            {
                Send(s, Obj("c", "rooms", "rooms", Arr(list.Select(RoomObject))));
            }
        }

        private void Invite(Session from, ISFSArray users, ISFSObject p)
        {
            for (int i = 0; users != null && i < users.Size(); i++)
            {
                object u = users.GetElementAt(i);
                Session to = sessions.Find(x => x.Player != null && x != from
                    && (u is int id ? x.Player.Id == id : string.Equals(x.Player.Name, u as string, StringComparison.OrdinalIgnoreCase)));
                if (to != null)
                {
                    Send(to, Obj("c", "invitation", "p", p));
                }
            }
        }

        // Sends the player (when online) its user variables with the names that changed.
        private void UpdateVars(PlayerState p, params string[] changed)
        {
            Session s = sessions.Find(x => x.Player == p);
            if (s != null)
            {
                Send(s, Obj("c", "uvars", "user", UserObject(p), "changed", Arr(changed)));
            }
        }

        private SFSObject UserObject(PlayerState p)
        {
            return Obj("id", p.Id, "name", p.Name, "vars", Obj("userId", p.Id, "fullName", p.FullName, "money", p.Money,
                "avatar", p.Avatar, "avatarType", p.AvatarType, "vip", p.Vip, "vAP", p.VAP, "totalAvailableInboxs", p.Inbox.Count,
                "totalAvailableRewards", Rewards(p), "isFreeUpdateName", p.IsFreeUpdateName, "isMau", p.IsMau, "isKMMau", p.IsKMMau));
        }

        private static SFSObject RoomObject(RoomState r)
        {
            SFSObject vars = r.IsGame ? Obj("moneyReq", r.Bet) : new SFSObject();
            return Obj("id", r.Id, "name", r.Name, "groupId", r.GroupId, "isGame", r.IsGame, "maxUsers", r.MaxUsers, "vars", vars);
        }

        // An SFSObject from key, value pairs; each value keeps the type it has here.
        private static SFSObject Obj(params object[] pairs)
        {
            SFSObject o = new SFSObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                string key = (string)pairs[i];
                switch (pairs[i + 1])
                {
                    case int v: o.PutInt(key, v); break;
                    case long v: o.PutLong(key, v); break;
                    case double v: o.PutDouble(key, v); break;
                    case bool v: o.PutBool(key, v); break;
                    case string v: o.PutUtfString(key, v); break;
                    case ISFSObject v: o.PutSFSObject(key, v); break;
                    case ISFSArray v: o.PutSFSArray(key, v); break;
                }
            }
            return o;
        }

        private static SFSArray Arr<T>(IEnumerable<T> items)
        {
            SFSArray a = new SFSArray();
            foreach (object item in items)
            {
                switch (item)
                {
                    case int v: a.AddInt(v); break;
                    case string v: a.AddUtfString(v); break;
                    case ISFSObject v: a.AddSFSObject(v); break;
                }
            }
            return a;
        }

        private static void Send(Session s, ISFSObject msg)
        {
            try
            {
                PacketIO.Write(s.Stream, msg);
            }
            catch (Exception)
            {
                // The reading side notices the broken connection and cleans up.
            }
        }
    }
}
