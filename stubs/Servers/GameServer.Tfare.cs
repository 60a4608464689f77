// Stand-in for the game's game server: the bounty contest (tfare): its sign-up queue, knockout rounds
// of team fights and the prize.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /*
     * OpenTfare(seconds) (the center's /admin/tfare) opens a sign-up: each second every online player not
     * in a fight gets tfare_queue_notify {in_tfare, totalNum (tfare_mode_maxplayer), curNum, totalTime,
     * leftTime}. get_in_room takes tfare_mode_cost (200; 1 when closed, full or not paid); get_out_room
     * gives it back while the sign-up runs (200, else 1). When the time is up or the queue is full:
     * tfare_activity_close to everyone; the entrants online and not fighting make teams of TeamSize,
     * robot teams fill up to TfareTeams. Each round pairs the teams still in: a pair with players fights
     * in a tfare room (tfare_begin {seat_id}, then as a team fight), a robot pair is decided by dice. A
     * fight's outcome is the is_win its first report gives the reporter's team (the kills, when all its
     * players are offline); each player's tfare_room/result gets code 200, tfare_fight_result {result,
     * leftTeamNum: teams left after the round} and, for the final's winners, tfare_result {money}: the
     * entrants' diamonds at the store's rate in gold, shared by the winning team's players (credited at
     * once). The next round starts TfareBreak after the round's last outcome.
     */
    public partial class GameServer
    {
        // Two teams' worth of entrants (tfare_mode_maxplayer) meet in the final at the earliest.
        private const int TfareTeams = 4;
        // The store's rate: 1000 gold for 10 diamonds.
        private const int GoldPerDiamond = 100;

        private Contest contest;

        public TimeSpan TfareBreak { get; set; } = TimeSpan.FromSeconds(3);

        private class Contest
        {
            public int Seconds, LeftTime = -1, Prize, Share;
            public DateTime EndsAt, NextAt = DateTime.MaxValue;
            public bool Over;
            public readonly List<Account> Entrants = new List<Account>();
            public List<List<Account>> Teams;                           // players by team, once begun
            public List<int> Left;                                      // teams still in
            public readonly List<Fight> Fights = new List<Fight>();     // every round's
        }

        private class Fight
        {
            public int A, B, Pairs;     // its teams (seats 1-5, 6-10); fights in its round
            public Room Room;           // null between robot teams
            public int? Winner;
        }

        // False while another contest runs.
        public bool OpenTfare(int seconds)
        {
            lock (Gate)
            {
                if (contest?.Over == false) return false;
                Contest c = contest = new Contest { Seconds = seconds, EndsAt = DateTime.UtcNow.AddSeconds(seconds) };
                Task.Run(async () =>
                {
                    for (bool on = true; on; await Task.Delay(StepMs))
                    {
                        lock (Gate)
                        {
                            TfareTick(c);
                            on = !c.Over;
                        }
                    }
                });
                return true;
            }
        }

        private void TfareTick(Contest c)
        {
            int max = (int)Table("lanvaza_global")["tfare_mode_maxplayer"];
            int left = Math.Max(0, (int)Math.Ceiling((c.EndsAt - DateTime.UtcNow).TotalSeconds));
            if (c.Teams == null && left != c.LeftTime)
            {
                c.LeftTime = left;
                foreach (Account a in accounts.Values.Where(a => a.Session != null && a.Created && !(RoomOf(a)?.State > RoomState.Waiting)))
                {
                    Push(a.Session, "tfare_room", "tfare_queue_notify", new { in_tfare = c.Entrants.Contains(a), totalNum = max, curNum = c.Entrants.Count, totalTime = c.Seconds, leftTime = left });
                }
                if (left == 0 || c.Entrants.Count >= max) BeginTfare(c);
                return;
            }
            foreach (Fight f in c.Fights.Where(f => f.Winner == null && f.Room != null && !rooms.Contains(f.Room) && f.Room.Humans.All(s => s.Account.Session == null)).ToList())
            {
                int Kills(bool b) => f.Room.Seats.Where(s => s.Id > TeamSize == b).Sum(s => f.Room.KillsOf(s.Id));
                Decide(c, f, Kills(false) >= Kills(true) ? f.A : f.B);
            }
            if (DateTime.UtcNow >= c.NextAt) NextRound(c);
        }

        private void BeginTfare(Contest c)
        {
            Broadcast("tfare_room", "tfare_activity_close", new { code = 200 });
            foreach (Account a in c.Entrants.Where(a => a.Session == null || RoomOf(a)?.State > RoomState.Waiting).ToList())
            {
                c.Entrants.Remove(a);
                RefundTfare(a);
            }
            c.Entrants.ForEach(a => Leave(a));
            c.Prize = c.Entrants.Count * (int)Table("lanvaza_global")["tfare_mode_cost"]["number"] * GoldPerDiamond;
            c.Teams = Enumerable.Range(0, TfareTeams).Select(t => c.Entrants.Skip(t / 2 * TeamSize).Take(t % 2 == 0 ? TeamSize : 0).ToList()).ToList();
            c.Left = Enumerable.Range(0, TfareTeams).ToList();
            c.Over = c.Entrants.Count == 0;
            if (!c.Over) NextRound(c);
        }

        // Pairs the teams still in; players who went offline or into another room are out.
        private void NextRound(Contest c)
        {
            c.NextAt = DateTime.MaxValue;
            int pairs = c.Left.Count / 2;
            List<Fight> round = Enumerable.Range(0, pairs).Select(i => new Fight { A = c.Left[2 * i], B = c.Left[2 * i + 1], Pairs = pairs }).ToList();
            c.Fights.AddRange(round);
            foreach (Fight f in round)
            {
                c.Teams[f.A].RemoveAll(a => a.Session == null || RoomOf(a) != null);
                c.Teams[f.B].RemoveAll(a => a.Session == null || RoomOf(a) != null);
                if (c.Teams[f.A].Count + c.Teams[f.B].Count == 0)
                {
                    Decide(c, f, dice.Next(2) == 0 ? f.A : f.B);
                    continue;
                }
                rooms.Add(f.Room = new TeamRoom(this, "tfare_room", ++lastRoomId, dice.Next()));
                f.Room.Seats.AddRange(c.Teams[f.A].Select((a, k) => new Seat { Id = k + 1, Account = a }));
                f.Room.Seats.AddRange(c.Teams[f.B].Select((a, k) => new Seat { Id = TeamSize + k + 1, Account = a }));
                foreach (Seat s in f.Room.Humans) Push(s.Account.Session, "tfare_room", "tfare_begin", new { seat_id = s.Id });
                Match(f.Room);
            }
            if (battleLoop?.IsCompleted != false) battleLoop = Task.Run(BattleLoop);
        }

        // The round's last outcome schedules the next round, or pays the final's winners.
        private void Decide(Contest c, Fight f, int winner)
        {
            f.Winner = winner;
            List<Fight> round = c.Fights.Where(x => x.Pairs == f.Pairs).ToList();
            if (round.Any(x => x.Winner == null)) return;
            c.Left = round.Select(x => x.Winner.Value).ToList();
            if (c.Left.Count > 1)
            {
                c.NextAt = DateTime.UtcNow + TfareBreak;
                return;
            }
            c.Over = true;
            c.Share = c.Prize / Math.Max(1, c.Teams[winner].Count);
            foreach (Account a in c.Teams[winner])
            {
                Give(a, 1, c.Share);
                PushProfiles(a, "item/profile");
            }
        }

        [Handler("tfare_room", "get_in_room")]
        private object TfareGetIn(Session session, JObject args)
        {
            Account a = session.Account;
            Contest c = contest;
            JToken cost = Table("lanvaza_global")["tfare_mode_cost"];
            if (c?.Teams != null || c?.Over != false) return new { code = 1 };
            if (c.Entrants.Contains(a)) return new { code = 200 };
            if (c.Entrants.Count >= (int)Table("lanvaza_global")["tfare_mode_maxplayer"] || !TrySpend(a, (int)cost["id"], (int)cost["number"])) return new { code = 1 };
            c.Entrants.Add(a);
            PushProfiles(a, "item/profile");
            if ((int)cost["id"] == 2) DiamondsSpent(a);
            return new { code = 200 };
        }

        [Handler("tfare_room", "get_out_room")]
        private object TfareGetOut(Session session, JObject args)
        {
            if (contest?.Teams != null || contest?.Entrants.Remove(session.Account) != true) return new { code = 1 };
            RefundTfare(session.Account);
            return new { code = 200 };
        }

        [Handler("tfare_room", "result")]
        private object TfareResult(Session session, JObject args)
        {
            Account a = session.Account;
            Fight f = contest?.Fights.LastOrDefault(x => x.Room?.Seats.Any(s => s.Account == a) == true);
            if (f == null || !pending.Remove(a, out Pending p)) return new { code = 1 };
            int team = p.Seat > TeamSize ? f.B : f.A;
            if (f.Winner == null) Decide(contest, f, IsWin(args, p) == (team == f.A) ? f.A : f.B);
            bool won = f.Winner == team;
            CountTeamFight(a, "tfare", won, p.Kills);
            Push(session, "tfare_room", "result", new { code = 200 });
            Push(session, "tfare_room", "tfare_fight_result", new { result = won, leftTeamNum = f.Pairs });
            if (won && f.Pairs == 1) Push(session, "tfare_room", "tfare_result", new { money = contest.Share });
            return null;
        }

        // The sign-up cost back, no longer counted as spent.
        private void RefundTfare(Account a)
        {
            JToken cost = Table("lanvaza_global")["tfare_mode_cost"];
            int id = (int)cost["id"], number = (int)cost["number"];
            Give(a, id, number);
            PushProfiles(a, "item/profile");
            if (id != 2) return;
            a.ConsumeDiamond -= number;
            a.DayDiamond.value -= a.DayDiamond.day == Today ? number : 0;
            DiamondsSpent(a);
        }
    }
}
