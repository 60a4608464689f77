// Stand-in for the game's game server: battle rooms (chaos here), the fight loop and the fight results.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /*
     * A room goes Waiting (humans take seats) → Loading (robots fill the free seats, <name>/fight_info
     * with a seed) → Fighting (<name>/begin_fight once every human seat has ended loading; fight/step
     * every 100 ms with consecutive ids, echoing the ops the seats sent) → ended (fight/end after the
     * fight time; each human's <name>/result is credited once). A player back in a fight (in_fight)
     * gets its steps again. A mode is a Room subclass with its message name, seats, robots and
     * fight_info, plus its handlers; seats, loading, the fight loop, points and in_fight are shared.
     */
    public partial class GameServer
    {
        private const int StepMs = 100;

        private enum RoomState { Waiting, Loading, Fighting }

        private class Seat
        {
            public int Id;
            public Account Account;     // null for a robot
            public bool Loaded;
            public JObject Info;        // the client's PlayerFightInfo
        }

        private abstract class Room
        {
            public readonly string Name;        // message name: chaos_room (team_room, tfare_room)
            public readonly int Id, Seed;
            public RoomState State;
            public readonly List<Seat> Seats = new List<Seat>();
            public DateTime MatchAt;            // UTC; a waiting room is filled then
            public int StepId, FightMs;
            public readonly Stopwatch Clock = new Stopwatch();
            public readonly List<JObject> Ops = new List<JObject>();                    // for the next step, one per seat
            public readonly List<object> Steps = new List<object>();                    // sent so far
            public readonly Dictionary<(int step, int seat), int> Kills = new Dictionary<(int, int), int>();

            protected Room(string name, int id, int seed)
            {
                Name = name;
                Id = id;
                Seed = seed;
            }

            public IEnumerable<Seat> Humans => Seats.Where(s => s.Account != null);

            public int KillsOf(int seat) => Kills.Where(k => k.Key.seat == seat).Sum(k => k.Value);

            // Seats to fill with robots, their PlayerFightInfo and fight_info's args.
            public abstract int Capacity { get; }
            public abstract void FillRobots();
            public abstract object FightInfo();
            // A waiting room past MatchAt is matched once this is true (team rooms: the ready check).
            public virtual bool Ready() => true;
        }

        // A fight result not yet reported by its player.
        private class Pending
        {
            public int Seat, Kills;
            public bool NoGold;
        }

        private readonly List<Room> rooms = new List<Room>();
        private readonly Dictionary<Account, Pending> pending = new Dictionary<Account, Pending>();
        private readonly Random dice = new Random();
        private Task battleLoop;
        private int lastRoomId;

        // How long a waiting room waits for more players, and a fight's length instead of the mode's
        // time (tests shorten them).
        public TimeSpan MatchWait { get; set; } = TimeSpan.FromSeconds(3);
        public TimeSpan? FightLength { get; set; }

        private Room RoomOf(Account a) => rooms.FirstOrDefault(r => r.Seats.Any(s => s.Account == a));

        private Seat SeatOf(Account a, RoomState state)
        {
            Room room = RoomOf(a);
            return room?.State == state ? room.Seats.First(s => s.Account == a) : null;
        }

        partial void CheckInFight(Account account, ref bool inFight)
        {
            inFight = RoomOf(account)?.State > RoomState.Waiting;
        }

        // A player who logs in again has left any waiting room (the client closes its wait view); one
        // back in a fight returns to it (GameServer.Team.cs).
        partial void AfterLogin(Session session)
        {
            Leave(session.Account);
            ComeBack(session.Account);
        }

        private bool Leave(Account a)
        {
            Room room = RoomOf(a);
            if (room?.State != RoomState.Waiting) return false;
            room.Seats.RemoveAll(s => s.Account == a);
            if (!room.Seats.Any()) rooms.Remove(room);
            return true;
        }

        // Seats the account in a waiting room of the mode (the lowest free seat id) or a new one.
        private Seat TakeSeat<T>(Account a, Func<T> create) where T : Room
        {
            Room room = rooms.FirstOrDefault(r => r.State == RoomState.Waiting && r is T && r.Seats.Count < r.Capacity);
            if (room == null)
            {
                rooms.Add(room = create());
                room.MatchAt = DateTime.UtcNow + MatchWait;
                if (battleLoop?.IsCompleted != false) battleLoop = Task.Run(BattleLoop);
            }
            var seat = new Seat { Id = Enumerable.Range(1, room.Capacity).First(id => room.Seats.All(s => s.Id != id)), Account = a };
            room.Seats.Add(seat);
            return seat;
        }

        // A human seat's PlayerFightInfo from the account.
        private JObject HumanInfo(Seat seat)
        {
            Account a = seat.Account;
            return JObject.FromObject(new
            {
                is_ai = false,
                seat_id = seat.Id,
                nickname = a.Nickname,
                cur_avatar_id = a.CurAvatarId,
                aircraft = a.Aircrafts.First(x => x.id == a.CurAircraftId),
                cur_wing_plane = a.CurWingPlanes.ToArray(),
                reduce_award_time = Math.Max(0, (int)(a.ReduceAwardUntil - DateTime.UtcNow).TotalSeconds),
                a_total_fight_count = a.TotalFights
            });
        }

        // Runs while the server does, and on after a stop until the fights end.
        private void BattleLoop()
        {
            for (bool on = true; on; Thread.Sleep(StepMs / 4))
            {
                lock (Gate)
                {
                    foreach (Room room in rooms.ToList())
                    {
                        if (room.State == RoomState.Waiting && DateTime.UtcNow >= room.MatchAt && room.Ready()) Match(room);
                        Rejoin(room);
                        while (room.State == RoomState.Fighting && room.StepId < room.Clock.ElapsedMilliseconds / StepMs) Step(room);
                    }
                    on = running || rooms.Any(r => r.State == RoomState.Fighting);
                }
            }
        }

        // Fills the robots and sends fight_info; the seats load.
        private void Match(Room room)
        {
            room.State = RoomState.Loading;
            foreach (Seat seat in room.Humans) seat.Info = HumanInfo(seat);
            room.FillRobots();
            room.Seats.Sort((x, y) => x.Id - y.Id);
            Log?.WriteLine($"game: {room.Name} {room.Id} matched {string.Join(", ", room.Seats.Select(s => (string)s.Info["nickname"]))}");
            foreach (Seat seat in room.Humans) Push(seat.Account.Session, room.Name, "fight_info", room.FightInfo());
        }

        // A human seat ended loading: the fight begins once every human seat has.
        private void EndLoading(Seat seat)
        {
            if (seat == null) return;
            seat.Loaded = true;
            Room room = RoomOf(seat.Account);
            if (room.Humans.Any(s => !s.Loaded)) return;
            room.State = RoomState.Fighting;
            room.Clock.Start();
            foreach (Seat s in room.Humans) Push(s.Account.Session, room.Name, "begin_fight", new { code = 200, room_id = room.Id });
        }

        // One step to every human seat with the ops received since the last; the last step ends the fight.
        private void Step(Room room)
        {
            var step = new { step_id = ++room.StepId, op_list = room.Ops.ToArray() };
            room.Ops.Clear();
            room.Steps.Add(step);
            foreach (Seat seat in room.Humans.Where(s => !rejoining.ContainsKey(s))) Push(seat.Account.Session, "fight", "step", step);
            if (room.StepId * StepMs < room.FightMs) return;
            rooms.Remove(room);
            foreach (Seat seat in room.Humans)
            {
                Account a = seat.Account;
                pending[a] = new Pending { Seat = seat.Id, Kills = room.KillsOf(seat.Id), NoGold = (int)seat.Info["reduce_award_time"] > 0 };
                a.TotalFights++;
                Push(a.Session, "fight", "end", null);
            }
            Log?.WriteLine($"game: {room.Name} {room.Id} ended after {room.StepId} steps");
        }

        [Handler("fight", "step")]
        private object FightStep(Session session, JObject args)
        {
            Seat seat = SeatOf(session.Account, RoomState.Fighting);
            if (seat == null || !(args["op"] is JObject op)) return null;
            Room room = RoomOf(session.Account);
            op["seat_id"] = seat.Id;
            op["network_average"] = room.Clock.ElapsedMilliseconds - room.StepId * StepMs;
            // One op per seat and step: the latest direction and flags that are not 0
            JObject merged = room.Ops.FirstOrDefault(o => (int)o["seat_id"] == seat.Id);
            if (merged == null)
            {
                room.Ops.Add(op);
                return null;
            }
            if (((int?)op["x"] ?? 0) != 0 || ((int?)op["y"] ?? 0) != 0)
            {
                merged["x"] = op["x"];
                merged["y"] = op["y"];
            }
            foreach (string key in new string[] { "attack", "speedup", "skill" })
            {
                if (((int?)op[key] ?? 0) != 0)
                {
                    merged[key] = op[key];
                }
            }
            merged["network_average"] = op["network_average"];
            return null;
        }

        // Kills by seat and step; every client reports the same kills, so a step's count is the most reported.
        [Handler("fight", "point")]
        private object FightPoint(Session session, JObject args)
        {
            Room room = RoomOf(session.Account);
            if (room?.State != RoomState.Fighting || !(args["points"] is JArray points)) return null;
            int step = (int?)args["step_seq_id"] ?? 0;
            foreach (var killer in points.GroupBy(p => (int?)p["seat_id"] ?? 0))
            {
                room.Kills[(step, killer.Key)] = Math.Max(room.Kills.GetValueOrDefault((step, killer.Key)), killer.Count());
            }
            return null;
        }

        // The reported rank's awards (lanvaza_report_awards id 100 + rank - 1) go to the reporting
        // player, once: gold (type 0, none while the reduced-gold rule held at the start) and score (type 1).
        private int CreditChaos(Account a, JToken rows)
        {
            if (!pending.Remove(a, out Pending p) || !(rows is JArray)) return 1;
            JToken row = rows.FirstOrDefault(r => r.Type == JTokenType.Object && (int?)r["seat_id"] == p.Seat);
            JObject award = Row("lanvaza_report_awards", 99 + ((int?)row?["rank"] ?? 0));
            foreach (JToken k in award?["awards"] ?? new JArray())
            {
                if ((int)k["type"] == 0 && !p.NoGold) Give(a, 1, (int)k["value"]);
                if ((int)k["type"] == 1) a.Score += (int)k["value"];
            }
            CountChaosFight(a);
            FightEnded(a, "chaos", false, p.Kills);
            PushProfiles(a, "item/profile", "player/profile", "player/coin_rule");
            return 200;
        }

        [Handler("chaos_room", "get_in")]
        private object ChaosGetIn(Session session, JObject args)
        {
            Account a = session.Account;
            Room room = RoomOf(a);
            if (room != null && room.State != RoomState.Waiting) return new { code = 1, seat_id = 0 };
            Seat seat = room?.Seats.First(s => s.Account == a) ?? TakeSeat(a, () => new ChaosRoom(this, ++lastRoomId, dice.Next()));
            return new { code = 200, seat_id = seat.Id };
        }

        [Handler("chaos_room", "get_out")]
        private object ChaosGetOut(Session session, JObject args) => new { code = Leave(session.Account) ? 200 : 1 };

        [Handler("chaos_room", "end_loading")]
        private object ChaosEndLoading(Session session, JObject args)
        {
            EndLoading(SeatOf(session.Account, RoomState.Loading));
            return null;
        }

        [Handler("chaos_room", "result")]
        private object ChaosResult(Session session, JObject args) => new { code = CreditChaos(session.Account, args["result_info"]) };

        // Melee: every seat on its own; as many seats as chaos born areas; robots of the matching type
        // the client also draws (1: a human with no fight yet, 2: below wingplane_limit_level, else 3).
        private class ChaosRoom : Room
        {
            private readonly GameServer server;

            public ChaosRoom(GameServer server, int id, int seed) : base("chaos_room", id, seed)
            {
                this.server = server;
                TimeSpan? length = server.FightLength;
                FightMs = length.HasValue ? (int)length.Value.TotalMilliseconds : (int)server.Table("lanvaza_global")["battle_chaos_mode_time"];
            }

            public override int Capacity => server.Table("lanvaza_global")["battle_aircraft_chaos_mode_born_areas"].Count();

            public override void FillRobots()
            {
                JToken global = server.Table("lanvaza_global");
                int fights = Humans.Min(s => s.Account.TotalFights);
                JToken level = global["role_levels"].FirstOrDefault(l => (int)l["exp"] > fights);
                int type = fights == 0 ? 1 : ((int?)level?["level"] ?? 0) < (int)global["wingplane_limit_level"] ? 2 : 3;
                List<JToken> pool = server.Table("lanvaza_aircraft_ai_robots").Where(r => (int)r["matching_type"] == type).ToList();
                var random = new Random(Seed);
                for (int id = 1; id <= Capacity && pool.Count > 0; id++)
                {
                    if (Seats.Any(s => s.Id == id)) continue;
                    // As the client draws: the robot, then its aircraft by weight
                    JToken robot = pool[random.Next(0, pool.Count)];
                    pool.Remove(robot);
                    int roll = random.Next(0, robot["aircrafts"].Sum(w => (int)w["weight"]));
                    JToken craft = robot["aircrafts"].FirstOrDefault(w => (roll -= (int)w["weight"]) < 0) ?? robot["aircrafts"][0];
                    Seats.Add(new Seat
                    {
                        Id = id,
                        Info = JObject.FromObject(new { is_ai = true, seat_id = id, nickname = (string)robot["name"], aircraft = new { id = (int)craft["aircraft_id"] }, cur_wing_plane = robot["wing_planes"] })
                    });
                }
            }

            public override object FightInfo() => new { seat = Seats.Select(s => s.Info).ToArray(), seed = Seed };
        }
    }
}
