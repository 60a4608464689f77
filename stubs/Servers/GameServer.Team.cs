// Stand-in for the game's game server: team fights (five against five) with their ready check, the
// loading shared with bounty fights, team results, and the way back into a running fight (any mode).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /*
     * get_in_wait_room seats the player in a waiting team room (200; 1 when in another room). At MatchAt
     * robots take the free seats and each human gets matching_success {seat_id}; each acceptance (comfirm
     * {is_comfirm}) goes to every human as comfirm {seat_id, is_comfirm}; robots accept within a quarter
     * of ReadyCheck. All accepted: fight_info {team1 (seats 1-5), team2 (6-10), seed}. A refusal, leaving
     * the wait room, or no answer within ReadyCheck: cancel_fight {confirm} to each human (the client
     * shows it as the refusal), confirm (queue again) for those who accepted. loading_progress {progress} goes to the room's humans as
     * <room>/loading_progress {seat_id, progress, code}; end_loading as chaos (bounty clients send these
     * team_room messages too). result: the report award 200 (is_win of the player's row) or 201 (gold
     * and score), a team fight (and win) counted.
     * Back in a fight: a player who logs in again while its room loads gets fight_info again right
     * after the handshake; while it fights, fight/reconn {room_type, seat_id} and fight_info (the client
     * enters the battle before its profiles come back), then after RejoinDelay (the battle's lockstep
     * is up) every step so far as fight/reconn_data ([{p: op_list}] from step 1, in chunks); its live
     * steps wait until then.
     */
    public partial class GameServer
    {
        public const int TeamSize = 5;
        private static readonly TimeSpan RejoinDelay = TimeSpan.FromSeconds(0.5);

        // Seats of players back in a fight → when the next part goes out, and whether fight_info went.
        private readonly Dictionary<Seat, (DateTime at, bool told)> rejoining = new Dictionary<Seat, (DateTime, bool)>();

        // How long the ready check waits for the humans (the client counts 10 s down).
        public TimeSpan ReadyCheck { get; set; } = TimeSpan.FromSeconds(11);

        [Handler("team_room", "get_in_wait_room")]
        private object TeamGetIn(Session session, JObject args)
        {
            Room room = RoomOf(session.Account);
            if (room != null) return new { code = room is TeamRoom && room.State == RoomState.Waiting ? 200 : 1 };
            TakeSeat(session.Account, () => new TeamRoom(this, "team_room", ++lastRoomId, dice.Next()));
            return new { code = 200 };
        }

        // Leaving during the ready check refuses the match.
        [Handler("team_room", "get_out_wait_room")]
        private object TeamGetOut(Session session, JObject args)
        {
            if (!(RoomOf(session.Account) is TeamRoom room) || room.AskedAt == null) return new { code = Leave(session.Account) ? 200 : 1 };
            room.Answer(room.Seats.First(s => s.Account == session.Account).Id, false);
            return new { code = 200 };
        }

        [Handler("team_room", "comfirm")]
        private object TeamComfirm(Session session, JObject args)
        {
            if (RoomOf(session.Account) is TeamRoom room && room.AskedAt != null)
            {
                room.Answer(room.Seats.First(s => s.Account == session.Account).Id, (bool?)args["is_comfirm"] == true);
            }
            return null;
        }

        [Handler("team_room", "loading_progress")]
        private object TeamLoadingProgress(Session session, JObject args)
        {
            Seat seat = SeatOf(session.Account, RoomState.Loading);
            Room room = RoomOf(session.Account);
            foreach (Seat s in seat == null ? Enumerable.Empty<Seat>() : room.Humans)
            {
                Push(s.Account.Session, room.Name, "loading_progress", new { seat_id = seat.Id, progress = (int?)args["progress"] ?? 0, code = 200 });
            }
            return null;
        }

        [Handler("team_room", "end_loading")]
        private object TeamEndLoading(Session session, JObject args)
        {
            EndLoading(SeatOf(session.Account, RoomState.Loading));
            return null;
        }

        [Handler("team_room", "result")]
        private object TeamResult(Session session, JObject args)
        {
            Account a = session.Account;
            if (!pending.Remove(a, out Pending p)) return new { code = 1 };
            bool won = IsWin(args, p);
            foreach (JToken k in Row("lanvaza_report_awards", won ? 200 : 201)["awards"])
            {
                if ((int)k["type"] == 0) Give(a, 1, (int)k["value"]);
                if ((int)k["type"] == 1) a.Score += (int)k["value"];
            }
            CountTeamFight(a, "team", won, p.Kills);
            return new { code = 200 };
        }

        // A team or bounty fight reported: the profile's counts, the tasks'.
        private void CountTeamFight(Account a, string mode, bool won, int kills)
        {
            a.TeamFights++;
            a.TeamWins += won ? 1 : 0;
            FightEnded(a, mode, won, kills);
            PushProfiles(a, "item/profile", "player/profile", "player/coin_rule");
        }

        // is_win of the reporting seat's row in result_info.
        private static bool IsWin(JObject args, Pending p)
        {
            JToken row = (args["result_info"] as JArray)?.FirstOrDefault(r => r.Type == JTokenType.Object && (int?)r["seat_id"] == p.Seat);
            return (bool?)row?["is_win"] == true;
        }

        // After a login: a seat in a loading or running fight starts its way back.
        private void ComeBack(Account a)
        {
            Room room = RoomOf(a);
            if (room == null) return;
            rejoining[room.Seats.First(s => s.Account == a)] = (DateTime.UtcNow, false);
            Rejoin(room);
        }

        // The parts due for the room's returning seats (see the top).
        private void Rejoin(Room room)
        {
            foreach (Seat seat in room.Humans.Where(rejoining.ContainsKey).ToList())
            {
                var (at, told) = rejoining[seat];
                Session session = seat.Account.Session;
                if (DateTime.UtcNow < at) continue;
                rejoining.Remove(seat);
                if (told)
                {
                    var steps = room.Steps.Select(s => new { p = JObject.FromObject(s)["op_list"] }).ToList();
                    for (int i = 0; i < steps.Count; i += 200) Push(session, "fight", "reconn_data", steps.Skip(i).Take(200));
                    continue;
                }
                if (room.State == RoomState.Fighting)
                {
                    Push(session, "fight", "reconn", new { room_type = room.Name, seat_id = seat.Id });
                    rejoining[seat] = (DateTime.UtcNow + RejoinDelay, true);
                }
                Push(session, room.Name, "fight_info", room.FightInfo());
            }
        }

        // Two teams of TeamSize; robots are plain AI seats (the client draws them from the seed).
        private class TeamRoom : Room
        {
            private readonly GameServer server;
            public DateTime? AskedAt;
            private readonly Dictionary<int, bool> answers = new Dictionary<int, bool>();
            private readonly Dictionary<int, DateTime> robotAnswerAt = new Dictionary<int, DateTime>();

            public TeamRoom(GameServer server, string name, int id, int seed) : base(name, id, seed)
            {
                this.server = server;
                TimeSpan? length = server.FightLength;
                FightMs = length.HasValue ? (int)length.Value.TotalMilliseconds : (int)server.Table("lanvaza_global")["battle_team_mode_time"];
            }

            public override int Capacity => 2 * TeamSize;

            public override void FillRobots()
            {
                foreach (int id in Enumerable.Range(1, Capacity).Where(id => Seats.All(s => s.Id != id)).ToList())
                {
                    Seats.Add(new Seat { Id = id, Info = JObject.FromObject(new { is_ai = true, seat_id = id }) });
                }
            }

            public override object FightInfo()
            {
                return new { team1 = Seats.Where(s => s.Id <= TeamSize).Select(s => s.Info), team2 = Seats.Where(s => s.Id > TeamSize).Select(s => s.Info), seed = Seed };
            }

            // The ready check: asks at the first call, then true once every seat accepted.
            public override bool Ready()
            {
                DateTime now = DateTime.UtcNow;
                if (AskedAt == null)
                {
                    AskedAt = now;
                    FillRobots();
                    var random = new Random(Seed);
                    foreach (Seat s in Seats.Where(s => s.Account == null)) robotAnswerAt[s.Id] = now.AddMilliseconds(random.Next((int)server.ReadyCheck.TotalMilliseconds / 4));
                    foreach (Seat s in Humans) server.Push(s.Account.Session, Name, "matching_success", new { seat_id = s.Id });
                    return false;
                }
                foreach (int seat in robotAnswerAt.Where(r => r.Value <= now).Select(r => r.Key).ToList()) Answer(seat, true);
                if (Seats.All(s => answers.GetValueOrDefault(s.Id))) return true;
                if (answers.ContainsValue(false) || now > AskedAt + server.ReadyCheck || !Humans.Any())
                {
                    server.rooms.Remove(this);
                    foreach (Seat s in Humans) server.Push(s.Account.Session, Name, "cancel_fight", new { confirm = answers.GetValueOrDefault(s.Id) });
                }
                return false;
            }

            // A seat's first answer counts; an acceptance goes to every human.
            public void Answer(int seat, bool yes)
            {
                robotAnswerAt.Remove(seat);
                if (!answers.TryAdd(seat, yes) || !yes) return;
                foreach (Seat s in Humans) server.Push(s.Account.Session, Name, "comfirm", new { is_comfirm = yes, seat_id = seat });
            }
        }
    }
}
