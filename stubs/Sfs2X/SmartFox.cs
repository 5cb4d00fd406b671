// A working replacement for the game server's client API, own code.
//
// WIRE PROTOCOL (shared with stubs/GameServer). Each message is one SFSObject framed by PacketIO;
// key "c" (utf) names it.
// Client -> server: "login" {zone, user, pass, p (SFSObject, optional)}; "logout";
//   "ext" {cmd, p (SFSObject), r (int room id, optional)}; "ping";
//   "invite" {r (room id), users (SFSArray of int user ids, or utf user names when the caller
//   passes names, as InviteController does), p (SFSObject)}.
// Server -> client:
//   "login" {user (user object), zone, rooms (SFSArray of room objects)} -> MySelf, LOGIN {user}
//   "loginError" {msg, code (int)} -> LOGIN_ERROR {errorMessage, errorCode (int)}
//   "logout" -> LOGOUT {} (MySelf, LastJoinedRoom and the rooms cleared)
//   "join" {room} -> room added/replaced, LastJoinedRoom set, ROOM_JOIN {room (Room)}
//   "rooms" {rooms} -> rooms added/replaced in the room list (GetRoomById); no event
//   "ext" {cmd, p, r optional} -> EXTENSION_RESPONSE {cmd, params (SFSObject), room (if r)}
//   "uvars" {user, changed (SFSArray of utf)} -> the user's variables set (MySelf when the id
//     matches), USER_VARIABLES_UPDATE {user (User), changedVars (List<string>)}
//   "invitation" {p (SFSObject)}
//     -> INVITATION {invitation (SFSInvitation)}
//   "pong" -> PING_PONG {lagValue (int ms, mean round trip of the last pings)}
// User object: {id (int), name (utf), vars (SFSObject: variable name -> typed value)}.
// Room object: {id (int), name, groupId (utf), isGame (bool), maxUsers (int), vars (SFSObject)}.
// Connect: CONNECTION {success (bool), errorMessage (on failure)}. The server closing the socket
// -> CONNECTION_LOST {reason: "unknown"}; Disconnect() -> CONNECTION_LOST {reason: "manual"}.
// With ThreadSafeMode true, events wait until ProcessEvents() on the caller's thread; otherwise
// they are dispatched at once on the network thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private const int ConnectTimeoutMs = 5000;

        private readonly object sync = new object();
        private readonly object writeLock = new object();
        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly ConcurrentDictionary<int, Room> rooms = new ConcurrentDictionary<int, Room>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Queue<int> lagValues = new Queue<int>();
        private volatile TcpClient client;
        private bool connecting;
        private Timer lagTimer;
        private int lagQueueSize = 10;
        private long pingSentAt = -1;

        public bool ThreadSafeMode { get; set; }
        public ConfigData Config { get; private set; }
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }
        public bool IsConnected => client != null;

        public Room GetRoomById(int id) => rooms.TryGetValue(id, out Room room) ? room : null;

        // A listener is kept once per event type; adding it again changes nothing.
        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out List<EventListenerDelegate> list))
                {
                    listeners[eventType] = list = new List<EventListenerDelegate>();
                }
                if (!list.Contains(listener))
                {
                    list.Add(listener);
                }
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        public void ProcessEvents()
        {
            while (queue.TryDequeue(out Action action))
            {
                action();
            }
        }

        private void Enqueue(Action action)
        {
            if (ThreadSafeMode)
            {
                queue.Enqueue(action);
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SmartFox: event listener failed: " + e);
            }
        }

        // keyValues: name1, value1, name2, value2, ...
        private void Dispatch(string type, params object[] keyValues)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                args[(string)keyValues[i]] = keyValues[i + 1];
            }
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                if (!listeners.TryGetValue(type, out List<EventListenerDelegate> list))
                {
                    return;
                }
                targets = list.ToArray();
            }
            SFSEvent evt = new SFSEvent(type, args);
            foreach (EventListenerDelegate listener in targets)
            {
                listener(evt);
            }
        }

        public void Connect(ConfigData config)
        {
            lock (sync)
            {
                if (client != null || connecting)
                {
                    return;
                }
                connecting = true;
            }
            Config = config;
            Task.Run(() => ConnectAsync(config));
        }

        private async Task ConnectAsync(ConfigData config)
        {
            TcpClient tcp = new TcpClient { NoDelay = true };
            string error = null;
            try
            {
                using (CancellationTokenSource cts = new CancellationTokenSource(ConnectTimeoutMs))
                {
                    await tcp.ConnectAsync(config.Host, config.Port, cts.Token);
                }
            }
            catch (Exception e)
            {
                tcp.Dispose();
                error = e is OperationCanceledException ? "Connection timed out" : e.Message;
            }
            lock (sync)
            {
                connecting = false;
                client = error == null ? tcp : null;
            }
            if (error != null)
            {
                Enqueue(() => Dispatch(SFSEvent.CONNECTION, "success", false, "errorMessage", error));
                return;
            }
            Enqueue(() => Dispatch(SFSEvent.CONNECTION, "success", true));
            new Thread(() => ReadLoop(tcp)) { IsBackground = true, Name = "SmartFox reader" }.Start();
        }

        public void Disconnect()
        {
            if (Drop(client))
            {
                Enqueue(() => Dispatch(SFSEvent.CONNECTION_LOST, "reason", ClientDisconnectionReason.MANUAL));
            }
        }

        // Closes tcp if it is still the current connection; false when it was already dropped.
        private bool Drop(TcpClient tcp)
        {
            lock (sync)
            {
                if (tcp == null || client != tcp)
                {
                    return false;
                }
                client = null;
                lagTimer?.Dispose();
                lagTimer = null;
            }
            tcp.Close();
            return true;
        }

        private void ReadLoop(TcpClient tcp)
        {
            try
            {
                ISFSObject msg;
                while ((msg = PacketIO.Read(tcp.GetStream())) != null)
                {
                    ISFSObject current = msg;
                    long receivedAt = clock.ElapsedMilliseconds;
                    Enqueue(() => Handle(current, receivedAt));
                }
            }
            catch (Exception)
            {
                // A closed or broken socket: the connection is lost.
            }
            if (Drop(tcp))
            {
                Enqueue(() => Dispatch(SFSEvent.CONNECTION_LOST, "reason", ClientDisconnectionReason.UNKNOWN));
            }
        }

        // Drops the request when not connected; a failed write shows up as a lost connection.
        public void Send(IRequest request)
        {
            Write(request.ToMessage(this));
        }

        private void Write(ISFSObject msg)
        {
            TcpClient tcp = client;
            if (tcp == null)
            {
                return;
            }
            try
            {
                lock (writeLock)
                {
                    PacketIO.Write(tcp.GetStream(), msg);
                }
            }
            catch (Exception)
            {
                // The reader sees the broken socket and reports the lost connection.
            }
        }

        internal static SFSObject NewMessage(string name)
        {
            SFSObject msg = new SFSObject();
            msg.PutUtfString("c", name);
            return msg;
        }

        // Sends "ping" every interval seconds while connected; each "pong" gives PING_PONG with
        // the mean round-trip time of the last queueSize pings.
        public void EnableLagMonitor(bool enabled, int interval = 4, int queueSize = 10)
        {
            lock (sync)
            {
                lagTimer?.Dispose();
                lagTimer = null;
                if (enabled && client != null)
                {
                    lagQueueSize = Math.Max(1, queueSize);
                    int ms = Math.Max(1, interval) * 1000;
                    lagTimer = new Timer(_ => SendPing(), null, ms, ms);
                }
            }
        }

        private void SendPing()
        {
            Interlocked.Exchange(ref pingSentAt, clock.ElapsedMilliseconds);
            Write(NewMessage("ping"));
        }

        private int MeasureLag(long receivedAt)
        {
            long sentAt = Interlocked.Exchange(ref pingSentAt, -1);
            lagValues.Enqueue(sentAt < 0 ? 0 : (int)(receivedAt - sentAt));
            while (lagValues.Count > lagQueueSize)
            {
                lagValues.Dequeue();
            }
            return (int)Math.Round(lagValues.Average());
        }

        private void Handle(ISFSObject msg, long receivedAt)
        {
            switch (msg.GetUtfString("c"))
            {
                case "login":
                    MySelf = User.FromWire(msg.GetSFSObject("user"), true);
                    PutRooms(msg.GetSFSArray("rooms"));
                    Dispatch(SFSEvent.LOGIN, "user", MySelf);
                    break;
                case "loginError":
                    Dispatch(SFSEvent.LOGIN_ERROR, "errorMessage", msg.GetUtfString("msg"), "errorCode", msg.GetInt("code"));
                    break;
                case "logout":
                    MySelf = null;
                    LastJoinedRoom = null;
                    rooms.Clear();
                    Dispatch(SFSEvent.LOGOUT);
                    break;
                case "join":
                    Room room = Room.FromWire(msg.GetSFSObject("room"));
                    rooms[room.Id] = room;
                    LastJoinedRoom = room;
                    Dispatch(SFSEvent.ROOM_JOIN, "room", room);
                    break;
                case "rooms":
                    PutRooms(msg.GetSFSArray("rooms"));
                    break;
                case "ext":
                    if (msg.ContainsKey("r"))
                    {
                        Dispatch(SFSEvent.EXTENSION_RESPONSE, "cmd", msg.GetUtfString("cmd"), "params", msg.GetSFSObject("p"),
                            "room", GetRoomById(msg.GetInt("r")));
                    }
                    else
                    {
                        Dispatch(SFSEvent.EXTENSION_RESPONSE, "cmd", msg.GetUtfString("cmd"), "params", msg.GetSFSObject("p"));
                    }
                    break;
                case "uvars":
                    HandleUserVariables(msg);
                    break;
                case "invitation":
                    SFSInvitation invitation = new SFSInvitation { Params = msg.GetSFSObject("p") };
                    Dispatch(SFSEvent.INVITATION, "invitation", invitation);
                    break;
                case "pong":
                    Dispatch(SFSEvent.PING_PONG, "lagValue", MeasureLag(receivedAt));
                    break;
            }
        }

        private void HandleUserVariables(ISFSObject msg)
        {
            ISFSObject data = msg.GetSFSObject("user");
            User user;
            if (MySelf != null && MySelf.Id == data.GetInt("id"))
            {
                MySelf.SetVariables(data.GetSFSObject("vars"));
                user = MySelf;
            }
            else
            {
                user = User.FromWire(data, false);
            }
            List<string> changed = new List<string>();
            ISFSArray names = msg.GetSFSArray("changed");
            for (int i = 0; names != null && i < names.Size(); i++)
            {
                changed.Add(names.GetUtfString(i));
            }
            Dispatch(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", changed);
        }

        private void PutRooms(ISFSArray list)
        {
            for (int i = 0; list != null && i < list.Size(); i++)
            {
                Room room = Room.FromWire(list.GetSFSObject(i));
                rooms[room.Id] = room;
                if (LastJoinedRoom != null && LastJoinedRoom.Id == room.Id)
                {
                    LastJoinedRoom = room;
                }
            }
        }
    }
}
