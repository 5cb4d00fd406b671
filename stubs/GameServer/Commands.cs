// The stand-in game server: the extension commands the client sends, each answered under the same
// command name with {err_code: 0, data} or {err_code, err_msg}. Error codes the client acts on:
// 19 not enough money for the table, 20 not enough money for any table, 25 room full.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class StandInServer
    {
        private void Extension(Session s, string cmd, ISFSObject p)
        {
            PlayerState me = s.Player;
            switch (cmd)
            {
                case "getProfiler": Ok(s, cmd, Profile(me)); break;
                case "getReqBuddy": Ok(s, cmd, Obj("list", new SFSArray())); break;
                case "topVip": Ok(s, cmd, Obj("lVip", Arr(players.OrderByDescending(x => x.Money).Take((int)config["topVipCount"])
                    .Select(x => Obj("fullName", x.FullName, "money", (long)x.Money, "avatar", x.Avatar, "avatarType", x.AvatarType))))); break;
                case "getListGame": Ok(s, cmd, Obj("games", Arr(config["games"].AsArray().Select(g => (string)g)))); break;
                case "getListBomMauChannelV2": Ok(s, cmd, Obj("ret", Channels.Count(), "paymentCateArr", Arr(Channels.Select(ChannelObject)))); break;
                case "getRecvChipDailyInfo": Ok(s, cmd, DailyInfo(me)); break;
                case "recvChipDaily": ReceiveDaily(s, cmd); break;
                case "getIntermissionInfo": Ok(s, cmd, HourlyInfo(me)); break;
                case "recvChipByIntermission": ReceiveHourly(s, cmd); break;
                case "receiveGiftCode": GiftCode(s, cmd, (p.GetUtfString("code") ?? string.Empty).Trim()); break;
                case "getSafeFromFriend": Ok(s, cmd, Obj("listSafe", Arr(Enumerable.Reverse(me.Inbox).Select(m => Obj("safeId", m.SafeId,
                    "fromUser", m.FromUser, "money", m.Money, "note", m.Note, "time", m.Time.ToString("yyyy-MM-dd HH:mm")))))); break;
                case "receiveSafe": ReceiveMail(s, cmd, p.GetInt("safeId")); break;
                case "changeAvartar": ChangeAvatar(s, cmd, p.GetInt("avatarType")); break;
                case "changeName": ChangeName(s, cmd, (p.GetUtfString("name") ?? string.Empty).Trim()); break;
                case "getListTableBet": TableBets(s, cmd); break;
                case "autoJR": AutoJoin(s, cmd); break;
                case "autoJRWithTableBet": QuickPlay(s, cmd, p.GetLong("tableBet")); break;
                case "joinRoom": JoinById(s, cmd, p.GetInt("roomId")); break;
                case "createRoom": CreateRoom(s, cmd, p.GetInt("money"), p.GetInt("maxUser")); break;
                case "suggestPivot": Ok(s, cmd, Obj("pivots", Arr(Bets.Where(b => CanAfford(me, b)).DefaultIfEmpty(Bets[0])))); break;
                case "subcribeGroup": Subscribe(s, cmd, p, true); break;
                case "unSubcribeGroup": Subscribe(s, cmd, p, false); break;
                case "getUserSuggest": SuggestUsers(s, cmd, p.GetInt("money")); break;
                default: Fail(s, cmd, 1, "Unknown command " + cmd); break;
            }
        }

        private SFSObject Profile(PlayerState me)
        {
            return Obj("userId", me.Id, "userName", me.Name, "fullName", me.FullName, "avatar", me.Avatar,
                "avatarType", me.AvatarType, "vip", me.Vip, "isFreeUpdateName", me.IsFreeUpdateName, "money", (long)me.Money,
                "vipPoint", me.VipPoint, "nextPoint", (me.Vip + 1) * (long)config["vipPointsPerLevel"],
                "totalAvailableRewards", Rewards(me), "totalAvailableInboxs", me.Inbox.Count,
                "lastLoginDay", me.LastLogin.ToString("yyyy-MM-dd"), "lastPayDay", string.Empty, "totalMoneyBought", 0L);
        }

        private IEnumerable<JsonNode> Channels => shop["channels"].AsArray();

        private static SFSObject ChannelObject(JsonNode c)
        {
            return Obj("id", (int)c["id"], "name", (string)c["name"], "displayName", (string)c["displayName"], "pm", Arr(c["pm"].AsArray()
                .Select(pm => Obj("itemidAndroid", (string)pm["itemidAndroid"], "itemidIos", (string)pm["itemidIos"], "title", (string)pm["title"],
                    "amount", (double)pm["amount"], "chip", (long)pm["chip"], "oldchip", (long)pm["oldchip"], "plus", (long)pm["plus"],
                    "usd", (double)pm["usd"], "currency", (string)pm["currency"]))));
        }

        // ---- free chips ----

        // Today's place (1..7) in the player's run of daily gifts; a missed day starts it again.
        private static int DailyDay(PlayerState me, out bool received)
        {
            received = me.LastDailyDate == DateTime.Today;
            if (received)
            {
                return me.DailyDay;
            }
            return me.LastDailyDate == DateTime.Today.AddDays(-1) ? me.DailyDay % 7 + 1 : 1;
        }

        private int DailyChips(PlayerState me, int day, bool bonus)
        {
            int chips = (int)config["dailyChips"][day - 1];
            return bonus ? chips * me.Vip * (int)config["dailyBonusPercentPerVip"] / 100 : chips;
        }

        private SFSObject DailyInfo(PlayerState me)
        {
            int today = DailyDay(me, out bool received);
            return Obj("today", today, "ret", Arr(Enumerable.Range(1, 7).Select(day => Obj("numDay", day, "chip", DailyChips(me, day, false),
                "chipBonus", DailyChips(me, day, true), "isRecv", day < today || (day == today && received)))));
        }

        private void ReceiveDaily(Session s, string cmd)
        {
            PlayerState me = s.Player;
            int today = DailyDay(me, out bool received);
            if (received)
            {
                Fail(s, cmd, 1, "Today's gift is already received");
                return;
            }
            long chips = DailyChips(me, today, false) + DailyChips(me, today, true);
            me.DailyDay = today;
            me.LastDailyDate = DateTime.Today;
            me.Money += chips;
            UpdateVars(me, "money", "totalAvailableRewards");
            Ok(s, cmd, Obj("numDay", today, "moneyRecv", chips, "curMoney", (long)me.Money));
        }

        private static int HourlyLeft(PlayerState me) => Math.Max(0, (int)Math.Ceiling((me.NextHourly - DateTime.Now).TotalSeconds));

        // Gifts ready to take: today's daily gift and the hourly chips.
        private int Rewards(PlayerState me)
        {
            DailyDay(me, out bool received);
            return (received ? 0 : 1) + (HourlyLeft(me) == 0 ? 1 : 0);
        }

        private SFSObject HourlyInfo(PlayerState me)
        {
            return Obj("money", (int)config["hourlyChips"], "active", HourlyLeft(me) == 0, "countdown", HourlyLeft(me));
        }

        private void ReceiveHourly(Session s, string cmd)
        {
            PlayerState me = s.Player;
            if (HourlyLeft(me) > 0)
            {
                Fail(s, cmd, 1, "Next chips in " + HourlyLeft(me) + " seconds");
                return;
            }
            me.Money += (int)config["hourlyChips"];
            me.NextHourly = DateTime.Now.AddSeconds((int)config["hourlySeconds"]);
            UpdateVars(me, "money", "totalAvailableRewards");
            Ok(s, cmd, HourlyInfo(me));
        }

        // A known code, once per player, sends its chips to the inbox as a mail.
        private void GiftCode(Session s, string cmd, string code)
        {
            PlayerState me = s.Player;
            string known = config["giftCodes"].AsObject().Select(c => c.Key).FirstOrDefault(k => string.Equals(k, code, StringComparison.OrdinalIgnoreCase));
            if (known == null)
            {
                Fail(s, cmd, 2, "Gift code " + code + " does not exist");
            }
            else if (!me.UsedGiftCodes.Add(known))
            {
                Fail(s, cmd, 3, "Gift code " + known + " is already used");
            }
            else
            {
                long chips = (long)config["giftCodes"][known];
                AddMail(me, "Gift code", chips, "Gift code " + known + ": " + chips.ToString("n0") + " chips");
                UpdateVars(me, "totalAvailableInboxs");
                Ok(s, cmd, Obj("code", known, "money", chips));
            }
        }

        private void ReceiveMail(Session s, string cmd, int safeId)
        {
            PlayerState me = s.Player;
            Mail mail = me.Inbox.Find(m => m.SafeId == safeId);
            if (mail == null)
            {
                Fail(s, cmd, 1, "Mail " + safeId + " not found");
                return;
            }
            me.Inbox.Remove(mail);
            me.Money += mail.Money;
            UpdateVars(me, "money", "totalAvailableInboxs");
            Ok(s, cmd, Obj("safeId", safeId, "moneySafe", mail.Money));
        }

        // ---- profile ----

        private void ChangeAvatar(Session s, string cmd, int avatarType)
        {
            PlayerState me = s.Player;
            if (avatarType < 0)
            {
                Fail(s, cmd, 1, "Unknown avatar " + avatarType);
                return;
            }
            me.AvatarType = avatarType;
            me.Avatar = string.Empty;
            UpdateVars(me, "avatarType", "avatar");
            Ok(s, cmd, Obj("avatarType", me.AvatarType, "avatar", me.Avatar));
        }

        private void ChangeName(Session s, string cmd, string name)
        {
            PlayerState me = s.Player;
            if (name.Length == 0)
            {
                Fail(s, cmd, 1, "The name must not be empty");
            }
            else if (!me.IsFreeUpdateName)
            {
                Fail(s, cmd, 3, "No free name change left");
            }
            else if (players.Any(p => p != me && (string.Equals(p.FullName, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))))
            {
                Fail(s, cmd, 2, "The name " + name + " is already taken");
            }
            else
            {
                me.FullName = name;
                me.IsFreeUpdateName = false;
                UpdateVars(me, "fullName", "isFreeUpdateName");
                Ok(s, cmd, Obj("name", name));
            }
        }

        // ---- rooms ----

        private List<int> Bets => config["tableBets"].AsObject().SelectMany(level => level.Value.AsArray().Select(b => (int)b)).OrderBy(b => b).ToList();

        private long MinMoney(long bet) => bet * (long)config["joinMoneyFactor"];

        private bool CanAfford(PlayerState me, long bet) => me.Money >= MinMoney(bet);

        private IEnumerable<RoomState> Tables(long bet) => rooms.Values.Where(r => r.IsGame && r.Bet == bet);

        // Bets by level ("1".."3") with the number of players at tables of each bet. Opening the
        // table list also follows the room group again and refreshes the client's rooms.
        private void TableBets(Session s, string cmd)
        {
            SFSObject levels = new SFSObject();
            foreach (KeyValuePair<string, JsonNode> level in config["tableBets"].AsObject())
            {
                levels.PutSFSArray(level.Key, Arr(level.Value.AsArray().Select(b => Obj("tableRank", int.Parse(level.Key),
                    "ccu", Tables((int)b).Sum(r => r.Users.Count), "tabletBet", (long)b))));
            }
            s.Subscribed = true;
            SendRooms(s, rooms.Values);
            Ok(s, cmd, Obj("listTableBetByRanking", levels));
        }

        // Play now: the highest bet the player can afford.
        private void AutoJoin(Session s, string cmd)
        {
            int bet = Bets.LastOrDefault(b => CanAfford(s.Player, b));
            if (bet == 0)
            {
                Fail(s, cmd, 20, "You need at least " + MinMoney(Bets[0]).ToString("n0") + " chips to play");
                return;
            }
            QuickPlay(s, cmd, bet);
        }

        // A table of this bet with a free seat (the fullest first), or a new one.
        private void QuickPlay(Session s, string cmd, long bet)
        {
            if (MaySit(s, cmd, bet, null))
            {
                RoomState room = Tables(bet).Where(r => r.Users.Count < r.MaxUsers).OrderByDescending(r => r.Users.Count).FirstOrDefault();
                if (room == null && Tables(bet).Count() >= (int)config["maxTablesPerBet"])
                {
                    Fail(s, cmd, 25, "All tables with this bet are full");
                    return;
                }
                EnterTable(s, cmd, room ?? NewTable((int)bet, 0));
            }
        }

        private void JoinById(Session s, string cmd, int roomId)
        {
            rooms.TryGetValue(roomId, out RoomState room);
            if (room == null || !room.IsGame)
            {
                Fail(s, cmd, 1, "Table " + roomId + " not found");
            }
            else if (MaySit(s, cmd, room.Bet, room))
            {
                EnterTable(s, cmd, room);
            }
        }

        private void CreateRoom(Session s, string cmd, long bet, int maxUsers)
        {
            if (MaySit(s, cmd, bet, null))
            {
                EnterTable(s, cmd, NewTable((int)bet, maxUsers));
            }
        }

        // Whether the player may sit at a table of this bet (and in this room); else answers why not.
        private bool MaySit(Session s, string cmd, long bet, RoomState room)
        {
            if (!Bets.Contains((int)bet))
            {
                Fail(s, cmd, 1, "No tables with bet " + bet);
            }
            else if (room != null && room.Users.Count >= room.MaxUsers && !room.Users.Contains(s.Player))
            {
                Fail(s, cmd, 25, "The table is full");
            }
            else if (!CanAfford(s.Player, bet))
            {
                Fail(s, cmd, 19, "You need at least " + MinMoney(bet).ToString("n0") + " chips for this table");
            }
            else
            {
                return true;
            }
            return false;
        }

        // A new table; a size not in config.json gets the largest.
        private RoomState NewTable(int bet, int maxUsers)
        {
            List<int> sizes = config["tableSizes"].AsArray().Select(n => (int)n).ToList();
            RoomState room = AddRoom(null, true, bet, sizes.Contains(maxUsers) ? maxUsers : sizes.Max());
            room.Name = "Table " + room.Id;
            return room;
        }

        // Seats the player and tells the other clients the table (new or with one more player).
        private void EnterTable(Session s, string cmd, RoomState room)
        {
            Ok(s, cmd, Obj("roomId", room.Id));
            JoinRoom(s, room);
            foreach (Session other in sessions.Where(x => x != s))
            {
                SendRooms(other, new[] { room });
            }
        }

        private void Subscribe(Session s, string cmd, ISFSObject p, bool on)
        {
            string group = p.GetUtfString("groupId") ?? lobby.GroupId;
            if (group != (string)config["group"])
            {
                Fail(s, cmd, 1, "Unknown group " + group);
                return;
            }
            s.Subscribed = on;
            SendRooms(s, rooms.Values);
            Ok(s, cmd, Obj("groupId", group));
        }

        // Players in the lobby who could sit at a table of this bet.
        private void SuggestUsers(Session s, string cmd, long bet)
        {
            Ok(s, cmd, Obj("users", Arr(lobby.Users.Where(x => x != s.Player && CanAfford(x, bet)).Take((int)config["suggestCount"])
                .Select(x => Obj("userId", x.Id, "accountName", x.Name, "fullName", x.FullName, "money", (long)x.Money, "vip", x.Vip)))));
        }

        private static void Ok(Session s, string cmd, ISFSObject data)
        {
            Send(s, Obj("c", "ext", "cmd", cmd, "p", Obj("err_code", 0, "data", data)));
        }

        private static void Fail(Session s, string cmd, int code, string msg)
        {
            Send(s, Obj("c", "ext", "cmd", cmd, "p", Obj("err_code", code, "err_msg", msg)));
        }
    }
}
