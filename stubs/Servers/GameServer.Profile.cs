// Stand-in for the game's game server: account state, the profiles built from it and the tables, shared helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public partial class GameServer
    {
        // What a lanvaza_tasks row counts (its field), as the rows' texts say.
        public enum TaskField { ChaosFight = 1, TeamFight = 2, TeamWin = 3, Kill = 4, Login = 5, Fight = 6, OwnAircraft = 7 }

        // The client's AcitivyAwardStatus values (NotAchie, Recevied, Normal = claimable, AbleRecevied = shown as out of time).
        private enum AwardStatus { NotAchieved = 1, Received = 2, Claimable = 3, OutOfTime = 4 }

        // Wire records (field names as the client's classes).
        public class OwnedAircraft
        {
            public int id;
            public int skin_id;
            public int bullet_id;
        }

        public class WingPlane
        {
            public int id;
            public int level;
        }

        public class DayMoney
        {
            public int day;     // yyyyMMdd
            public int value;
        }

        // One center account; the player fields stay empty until player/create.
        public class Account
        {
            public string Name;
            public string Uuid;
            public Session Session;                 // live connection, null when offline or kicked
            public string Nickname;                 // null until the player exists
            public bool Created => Nickname != null;
            public int VipLevel, Score, CurAircraftId, CurAvatarId;
            public int TeamFights, TeamWins, TotalFights;
            public int TotalRecharge, ConsumeDiamond;
            public DayMoney DayRecharge = new DayMoney(), DayDiamond = new DayMoney();
            public List<int> Avatars = new List<int>();
            public Dictionary<int, int> Items = new Dictionary<int, int>();     // item id → number (1 gold, 2 diamond)
            public List<OwnedAircraft> Aircrafts = new List<OwnedAircraft>();
            public List<int> Skins = new List<int>(), Bullets = new List<int>();
            public List<WingPlane> WingPlanes = new List<WingPlane>(), CurWingPlanes = new List<WingPlane>();
            public Dictionary<int, int> TaskProgress = new Dictionary<int, int>();  // task id → progress
            public HashSet<int> TasksReceived = new HashSet<int>();
            public int TaskDay;                     // the day the daily tasks (type 1) count for
            public HashSet<string> ActivityReceived = new HashSet<string>();     // ActivityAwardKey values
            public SortedSet<int> LoginDays = new SortedSet<int>();             // yyyyMMdd
            public DateTime ReduceAwardUntil;       // UTC; chaos fights give no gold until then
        }

        private static int Today => int.Parse(DateTime.Now.ToString("yyyyMMdd"));

        // The reply or push args of every profile message, by name/action: the one place they are built.
        // (Push wing_plane/* only after the client has player/profile: it writes into that profile.)
        private object Profile(Account a, string name, string action)
        {
            switch (name + "/" + action)
            {
                case "player/profile": return new { player = PlayerProfile(a) };
                case "item/profile": return a.Items.Select(i => new { id = i.Key, number = i.Value }).ToArray();
                case "aircraft/profile": return a.Aircrafts.ToArray();
                case "aircraft/skin": return a.Skins.ToArray();
                case "aircraft/bullet": return a.Bullets.ToArray();
                case "wing_plane/profile": return a.WingPlanes.ToArray();
                case "wing_plane/cur_wing_plane": return a.CurWingPlanes.ToArray();
                case "task/profile": return TaskProfile(a);
                case "activity/profile": return new { aclist = Table("lanvaza_activitys").Select(ac => ActivityProfile(a, (JObject)ac)).ToArray() };
                case "activity/diamond": return new { day_diamond = TodayMoney(a.DayDiamond), consume_diamond = a.ConsumeDiamond };
                case "activity/recharge": return new { day_recharge = TodayMoney(a.DayRecharge), total_recharge = a.TotalRecharge };
                case "player/coin_rule": return new { reduce_award_time = Math.Max(0, (int)(a.ReduceAwardUntil - DateTime.UtcNow).TotalSeconds) };
            }
            throw new ArgumentException("no profile " + name + "/" + action);
        }

        // Pushes profiles ("item/profile", "aircraft/skin", ...) to the account's live session.
        private void PushProfiles(Account a, params string[] keys)
        {
            foreach (string key in keys)
            {
                string[] parts = key.Split('/');
                Push(a.Session, parts[0], parts[1], Profile(a, parts[0], parts[1]));
            }
        }

        private object PlayerProfile(Account a)
        {
            JToken levels = Table("lanvaza_global")["role_levels"];
            JToken level = levels.FirstOrDefault(l => (int)l["exp"] > a.TotalFights) ?? levels.Last();
            return new
            {
                nickname = a.Nickname,
                vip_level = a.VipLevel,
                a_score = a.Score,
                avatar = a.Avatars.ToArray(),
                level = (int)level["level"],
                cur_aircraft_id = a.CurAircraftId,
                cur_avatar_id = a.CurAvatarId,
                a_team_fight_count = a.TeamFights,
                a_team_fight_win_count = a.TeamWins,
                a_total_fight_count = a.TotalFights,
                total_recharge = a.TotalRecharge,
                day_recharge = TodayMoney(a.DayRecharge),
                consume_diamond = a.ConsumeDiamond,
                day_diamond = TodayMoney(a.DayDiamond),
                wing_plane = a.WingPlanes.ToArray(),
                cur_wing_plane = a.CurWingPlanes.ToArray()
            };
        }

        private static DayMoney TodayMoney(DayMoney m)
        {
            return new DayMoney { day = Today, value = m.day == Today ? m.value : 0 };
        }

        // A new player from the lanvaza_global init values.
        private void CreatePlayer(Account a, string nickname, int aircraftId)
        {
            JToken global = Table("lanvaza_global");
            a.Nickname = nickname;
            foreach (int id in global["init_aircrafts"].Values<int>()) AddAircraft(a, id);
            a.CurAircraftId = aircraftId;
            foreach (JToken item in global["init_items"]) Give(a, (int)item["id"], (int)item["number"]);
            a.Avatars.AddRange(global["init_avatars"].Select(v => (int)v["id"]));
            a.CurAvatarId = a.Avatars.FirstOrDefault();
        }

        private bool NicknameTaken(string nickname, Account self)
        {
            return accounts.Values.Any(a => a != self && a.Nickname == nickname)
                || Table("lanvaza_aircraft_ai_robots").Any(r => (string)r["name"] == nickname);
        }

        // Adds an aircraft with its default skin and bullet (which become owned too).
        private void AddAircraft(Account a, int id)
        {
            if (a.Aircrafts.Any(x => x.id == id)) return;
            JObject row = Row("lanvaza_aircrafts", id);
            var owned = new OwnedAircraft { id = id, skin_id = (int)row["default_skin_id"], bullet_id = (int)row["default_bullet_id"] };
            a.Aircrafts.Add(owned);
            if (!a.Skins.Contains(owned.skin_id)) a.Skins.Add(owned.skin_id);
            if (!a.Bullets.Contains(owned.bullet_id)) a.Bullets.Add(owned.bullet_id);
        }

        private static void Give(Account a, int itemId, int number)
        {
            a.Items[itemId] = a.Items.GetValueOrDefault(itemId) + number;
        }

        // Takes number of item itemId if the account has that many; diamonds (2) count as consumed
        // (consume_diamond, day_diamond). Push item/profile (and activity/diamond) afterwards.
        private static bool TrySpend(Account a, int itemId, int number)
        {
            if (a.Items.GetValueOrDefault(itemId) < number) return false;
            a.Items[itemId] -= number;
            if (itemId == 2)
            {
                a.ConsumeDiamond += number;
                a.DayDiamond = new DayMoney { day = Today, value = TodayMoney(a.DayDiamond).value + number };
            }
            return true;
        }

        // Counts a login day (activities) and the daily login task.
        private void LoggedIn(Account a)
        {
            if (a.LoginDays.Add(Today)) AddTaskProgress(a, TaskField.Login, 1);
        }

        private object TaskProfile(Account a)
        {
            ResetDailyTasks(a);
            return Table("lanvaza_tasks").Select(t => new
            {
                id = (int)t["id"],
                progress = TaskProgressOf(a, (JObject)t),
                is_received = a.TasksReceived.Contains((int)t["id"])
            }).ToArray();
        }

        private int TaskProgressOf(Account a, JObject task)
        {
            int done = (int)task["field"] == (int)TaskField.OwnAircraft ? a.Aircrafts.Count : a.TaskProgress.GetValueOrDefault((int)task["id"]);
            return Math.Min(done, (int)task["progress"]);
        }

        private void AddTaskProgress(Account a, TaskField field, int amount)
        {
            ResetDailyTasks(a);
            foreach (JToken t in Table("lanvaza_tasks").Where(t => (int)t["field"] == (int)field))
            {
                int id = (int)t["id"];
                a.TaskProgress[id] = a.TaskProgress.GetValueOrDefault(id) + amount;
            }
        }

        // Daily tasks (type 1) start again each day.
        private void ResetDailyTasks(Account a)
        {
            if (a.TaskDay == Today) return;
            a.TaskDay = Today;
            foreach (JToken t in Table("lanvaza_tasks").Where(t => (int)t["type"] == 1))
            {
                a.TaskProgress.Remove((int)t["id"]);
                a.TasksReceived.Remove((int)t["id"]);
            }
        }

        // One lanvaza_activitys row as the client's ActivityProfile (also the args data of activity/update).
        private object ActivityProfile(Account a, JObject ac)
        {
            bool open = DateTime.Now >= Time(ac["start_time"]) && DateTime.Now <= Time(ac["end_time"]);
            int progress = ActivityProgress(a, (int)ac["type"]);
            return new
            {
                id = (int)ac["id"],
                type = (int)ac["type"],
                open,
                month = DateTime.Now.Month,
                multiAward = (bool)ac["multi_award"],
                awardData = ac["awards"].Values<int>().Select(id =>
                {
                    int condition = (int)Row("lanvaza_activity_awards", id)["condition"];
                    AwardStatus status = a.ActivityReceived.Contains(ActivityAwardKey(ac, id)) ? AwardStatus.Received
                        : !open ? AwardStatus.OutOfTime
                        : progress >= condition ? AwardStatus.Claimable : AwardStatus.NotAchieved;
                    return new { status = (int)status, id, condition, invalid = !open };
                }).ToArray()
            };
        }

        // Activity type (the client's ActivityType + 1) → what its award conditions compare with.
        private static int ActivityProgress(Account a, int type)
        {
            switch (type)
            {
                case 1: return a.LoginDays.Count;
                case 2: return a.LoginDays.Count(d => d / 100 == Today / 100);
                case 3: return TodayMoney(a.DayRecharge).value;
                case 4:
                case 5: return a.TotalRecharge;
                case 7: return a.ConsumeDiamond;
                case 8: return TodayMoney(a.DayDiamond).value;
            }
            return 0;
        }

        // What ActivityReceived holds for a claimed award: daily activities per day, monthly per month.
        private static string ActivityAwardKey(JObject ac, int awardId)
        {
            int type = (int)ac["type"];
            string period = type == 3 || type == 8 ? "/" + Today : type == 2 ? "/" + Today / 100 : "";
            return $"{ac["id"]}/{awardId}{period}";
        }

        private static DateTime Time(JToken t)
        {
            return new DateTime((int)t["year"], (int)t["month"], (int)t["day"], (int)t["hour"], (int)t["min"], (int)t["sec"]);
        }
    }
}
