// The stand-in game server: its players, mails and rooms, and the data files it starts from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    // One player, online or not. Tests may read (and, to set up a case, change) these fields.
    public class PlayerState
    {
        public int Id;
        public string Name;
        public string FullName;
        public double Money;
        public string Avatar = string.Empty;
        public int AvatarType;
        public int Vip;
        public long VipPoint;
        public int VAP;
        public bool IsFreeUpdateName = true;
        public bool IsMau;
        public bool IsKMMau;
        public List<Mail> Inbox = new List<Mail>();
        public HashSet<string> UsedGiftCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public int DailyDay;
        public DateTime LastDailyDate = DateTime.MinValue;
        public DateTime NextHourly = DateTime.MinValue;
        public DateTime LastLogin;
        public bool Online;
        public int RoomId;
    }

    public class Mail
    {
        public int SafeId;
        public string FromUser;
        public long Money;
        public string Note;
        public DateTime Time;
    }

    public class RoomState
    {
        public int Id;
        public string Name;
        public string GroupId;
        public bool IsGame;
        public int MaxUsers;
        public int Bet;
        public List<PlayerState> Users = new List<PlayerState>();
    }

    // The data files under data/ beside the server's assembly.
    public static class GameData
    {
        public static string Text(string file)
        {
            string dir = Path.GetDirectoryName(typeof(GameData).Assembly.Location);
            return File.ReadAllText(Path.Combine(dir, "data", file));
        }

        public static JsonNode Load(string file) => JsonNode.Parse(Text(file));
    }
}
