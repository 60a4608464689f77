// Stand-in for the game's game server: task awards, activity awards, world chat and what moves task progress.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /*
     * Battle part: call FightEnded(account, mode, won, kills) once per player seat when a fight ends
     * (mode "chaos", "team" or "tfare", which counts as a team fight). It moves the task progress only (fights, team fights and wins,
     * kills); the fight counts of player/profile stay the battle part's. Nothing is pushed: the client
     * asks task/profile again when it enters the main menu.
     * Logins count on handshake and player/create (LoggedIn); spent diamonds in TrySpend, announced by
     * DiamondsSpent. Task award: 200, or 1 when not claimable. Activity award: 200 with acId/awardId,
     * or 1. Chat: free once per fress_chat_cd seconds, else paid with chat_cost; 200, or 1 (empty or
     * not paid); the message goes to every online player as chat/receive.
     */
    public partial class GameServer
    {
        // When each account last chatted for free.
        private readonly Dictionary<Account, DateTime> freeChatAt = new Dictionary<Account, DateTime>();

        public void FightEnded(Account a, string mode, bool won, int kills)
        {
            lock (Gate)
            {
                AddTaskProgress(a, TaskField.Fight, 1);
                AddTaskProgress(a, mode == "chaos" ? TaskField.ChaosFight : TaskField.TeamFight, 1);
                if (won && mode != "chaos") AddTaskProgress(a, TaskField.TeamWin, 1);
                AddTaskProgress(a, TaskField.Kill, kills);
            }
        }

        // Finished, not yet received, and its preid task (if any) received.
        [Handler("task", "award")]
        private object TaskAward(Session session, JObject args)
        {
            Account a = session.Account;
            JObject task = Row("lanvaza_tasks", (int?)args["task_id"] ?? 0);
            ResetDailyTasks(a);
            if (task == null || a.TasksReceived.Contains((int)task["id"]) || TaskProgressOf(a, task) < (int)task["progress"]
                || (int)task["preid"] != 0 && !a.TasksReceived.Contains((int)task["preid"]))
            {
                return new { code = 1 };
            }
            a.TasksReceived.Add((int)task["id"]);
            foreach (JToken award in task["awards"]) Give(a, (int)award["money_type"], (int)award["money_number"]);
            PushProfiles(a, "item/profile");
            return new { code = 200 };
        }

        [Handler("activity", "get_award")]
        private object ActivityAward(Session session, JObject args)
        {
            Account a = session.Account;
            int acId = (int?)args["acId"] ?? 0, awardId = (int?)args["awardId"] ?? 0;
            JObject ac = Row("lanvaza_activitys", acId);
            JToken data = ac == null ? null : JToken.FromObject(ActivityProfile(a, ac));
            JToken award = data?["awardData"].FirstOrDefault(d => (int)d["id"] == awardId);
            if (award == null || (int)award["status"] != (int)AwardStatus.Claimable) return new { code = 1, acId, awardId };
            a.ActivityReceived.Add(ActivityAwardKey(ac, awardId));
            foreach (JToken item in Row("lanvaza_activity_awards", awardId)["awards"]) Give(a, (int)item["id"], (int)item["number"]);
            PushProfiles(a, "item/profile");
            Push(session, "activity", "update", new { data = ActivityProfile(a, ac) });
            return new { code = 200, acId, awardId };
        }

        // content: the client's ChatMessage JSON; its name, avatar and level are taken from the account.
        [Handler("chat", "world")]
        private object ChatWorld(Session session, JObject args)
        {
            Account a = session.Account;
            JObject message;
            try
            {
                message = JObject.Parse((string)args["content"] ?? "");
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return new { code = 1 };
            }
            if (string.IsNullOrEmpty((string)message["content"])) return new { code = 1 };
            JToken global = Table("lanvaza_global");
            if (DateTime.UtcNow - freeChatAt.GetValueOrDefault(a) >= TimeSpan.FromSeconds((int)global["fress_chat_cd"]))
            {
                freeChatAt[a] = DateTime.UtcNow;
            }
            else
            {
                int money = (int)global["chat_cost"]["id"];
                if (!TrySpend(a, money, (int)global["chat_cost"]["number"])) return new { code = 1 };
                PushProfiles(a, "item/profile");
                if (money == 2) DiamondsSpent(a);
            }
            message["name"] = a.Nickname;
            message["avatar_id"] = a.CurAvatarId;
            message["level"] = JObject.FromObject(PlayerProfile(a))["level"];
            Broadcast("chat", "receive", new { content = message.ToString(Newtonsoft.Json.Formatting.None) });
            return new { code = 200 };
        }
    }
}
