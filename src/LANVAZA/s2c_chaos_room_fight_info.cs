/*
 * Builds the battle setup for a chaos match from the server's seat list. The handler sorts the
 * seats and stores them with the seed in BattleStateData. It then picks a robot pool from the
 * lowest fight count among human players and fills each AI seat with a robot drawn from that pool.
 * Finally it resolves every seat's aircraft, skin, bullet and wing plane config rows before
 * switching to the battle state. SetAIData must run before InitConfig, because it creates the
 * aircraft that InitConfig reads.
 */
using UnityEngine;
using GameFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANVAZA
{
    [Serializable]
    public class PlayerFightInfo
    {
        /// <summary>
        /// Set by the room handlers: to the seat id in chaos matches, and to 1 or 2 in team
        /// matches.
        /// </summary>
        public int Faction { get; set; }

        public bool is_ai;
        public int agent;
        public int seat_id;
        public string nickname;
        public int cur_avatar_id;
        public ProfileAircraft aircraft;
        public ProfileWingPlane[] cur_wing_plane;
        public int reduce_award_time;
        public int a_total_fight_count;

        public lanvaza_aircraft AircraftConfig { get; private set; }
        public lanvaza_aircraft_skin AircraftSkinConfig { get; private set; }
        public lanvaza_aircraft_bullet AircraftBulletConfig { get; private set; }
        public lanvaza_aircraft_ai_robot AircraftAiRobot { get; set; }

        public lanvaza_wingplane_level[] WingPlaneLevelConfig { get; private set; }

        /// <summary>
        /// AircraftConfig is looked up first because both fallbacks below read its default ids.
        /// Skin and bullet each fall back to the aircraft default when either their item row or
        /// their level row is missing, and the chosen id is written back into aircraft.
        /// </summary>
        public void InitConfig()
        {
            AircraftConfig = LANVAZAUtil.Find<lanvaza_aircraft>(SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts, (c) => { return c.id == aircraft.id; });

            if (!LANVAZAUtil.Exists<lanvaza_aircraft_skin>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, (c) => { return c.id == aircraft.skin_id; })
                || !LANVAZAUtil.Exists<lanvaza_skin_level>(SingletonPtr<ConfigData>.Instance.lanvaza_skin_levels, (c) => { return c.skin_id == aircraft.skin_id; }))
            {
                // Warnings are skipped for AI seats, whose aircraft SetAIData builds with only the
                // id set.
                if (!is_ai)
                {
                    Debug.LogWarningFormat("lanvaza_aircraft_skins or lanvaza_skin_levels is not exists {0} , use the default_skin_id", aircraft.skin_id);
                }
                aircraft.skin_id = AircraftConfig.default_skin_id;
            }
            AircraftSkinConfig = LANVAZAUtil.Find<lanvaza_aircraft_skin>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, (c) => { return c.id == aircraft.skin_id; });

            if (!LANVAZAUtil.Exists<lanvaza_aircraft_bullet>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_bullets, (c) => { return c.id == aircraft.bullet_id; })
                || !LANVAZAUtil.Exists<lanvaza_bullet_level>(SingletonPtr<ConfigData>.Instance.lanvaza_bullet_levels, (c) => { return c.bullet_id == aircraft.bullet_id; }))
            {
                if (!is_ai)
                {
                    Debug.LogWarningFormat("lanvaza_aircraft_bullets or lanvaza_bullet_levels is not exists {0} , use the default_bullet_id", aircraft.bullet_id);
                }
                aircraft.bullet_id = AircraftConfig.default_bullet_id;
            }
            AircraftBulletConfig = LANVAZAUtil.Find<lanvaza_aircraft_bullet>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_bullets, (c) => { return c.id == aircraft.bullet_id; });

            // Resolves one wing plane level row per equipped wing plane, matched on both id and
            // level; the array stays null when cur_wing_plane is null.
            if (cur_wing_plane != null)
            {
                WingPlaneLevelConfig = new lanvaza_wingplane_level[cur_wing_plane.Length];
                for (int j = 0; j < WingPlaneLevelConfig.Length; j++)
                {
                    WingPlaneLevelConfig[j] = LANVAZAUtil.Find<lanvaza_wingplane_level>(SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels,
                        (c) => { return c.wingplane_id == cur_wing_plane[j].id && c.level == cur_wing_plane[j].level; });
                }
            }
        }

        /// <summary>
        /// Draws one robot at random, copies its name and wing planes, and picks its aircraft by
        /// weight. The robot is then removed from the shared list, so later seats using the same
        /// list never get it again. With a seeded Random, the same seed and seat order give the
        /// same picks.
        /// </summary>
        public void SetAIData(System.Random random, List<lanvaza_aircraft_ai_robot> aiRobotList)
        {
            int idx = random.Next(0, aiRobotList.Count);

            AircraftAiRobot = aiRobotList[idx];
            aircraft = new ProfileAircraft();
            aircraft.id = GetRandomAircraftId(AircraftAiRobot.aircrafts, random);
            nickname = AircraftAiRobot.name;
            cur_wing_plane = AircraftAiRobot.wing_planes;

            aiRobotList.RemoveAt(idx);
        }

        /// <summary>
        /// 获取随机机型id
        /// </summary>
        private int GetRandomAircraftId(robot_aircraft_weight[] infos, System.Random random)
        {
            int total = 0;
            for (int i = 0; i < infos.Length; i++)
            {
                total += infos[i].weight;
            }

            // Weighted pick: with weights 3, 5, 2 the total is 10. A draw of 6 skips the first
            // entry (3 is not above 6, leaving 3) and returns the second, since 5 > 3.
            int randomValue = random.Next(0, total);
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].weight > randomValue)
                {
                    return infos[i].aircraft_id;
                }
                randomValue = randomValue - infos[i].weight;
            }
            // Reached when every weight is zero: Next(0, 0) returns 0 and no weight exceeds it, so
            // the first entry is returned.
            return infos[0].aircraft_id;
        }
    }

    /// <summary>
    /// 战斗匹配成功
    /// </summary>
    public class s2c_chaos_room_fight_info : TcpReceiveMsgLANVAZA
    {
        public PlayerFightInfo[] seat;
        public int seed;

        public s2c_chaos_room_fight_info()
        {
        }

        public override bool ProcessAction()
        {
            GameData.BattleStateData.BattleMode = BattleMode.Chaos;

            // Orders seats by seat_id ascending, so the BattleSeats index follows the seat number.
            Array.Sort(seat, (a, b) => { return a.seat_id - b.seat_id; });

            GameData.BattleStateData.BattleSeats = seat;
            GameData.BattleStateData.BattleSeed = seed;

            List<int> fightCounts = new List<int>();
            for (int i = 0; i < GameData.BattleStateData.BattleSeats.Length; i++)
            {
                // AI seats count as 99999, so they never set the minimum unless every seat is AI.
                if (GameData.BattleStateData.BattleSeats[i].is_ai)
                {
                    fightCounts.Add(99999);
                }
                else
                {
                    fightCounts.Add(GameData.BattleStateData.BattleSeats[i].a_total_fight_count);
                }
            }
            fightCounts.Sort();
            int minFightTotalCount = fightCounts.First();
            // 最小次数是0的话，表示本场战斗有新人用户
            int robotLevel = SingletonPtr<ProfileData>.Instance.GetLevelByExp(minFightTotalCount);
            // Pool choice: a minimum of 0 fights gives type 1. Otherwise, a GetLevelByExp result
            // below wingplane_limit_level gives 2, and one at or above it gives 3. For example, a
            // limit of 10 and a level of 7 give type 2.
            int ai_matching_type = 1;
            if (minFightTotalCount != 0)
            {
                //如果不是新的用户，则进行机器人匹配
                if (robotLevel < SingletonPtr<ConfigData>.Instance.lanvaza_global.wingplane_limit_level)
                {
                    ai_matching_type = 2;
                }
                else
                {
                    ai_matching_type = 3;
                }
            }
            // Seeded from the server's seed, so the robot and aircraft draws follow from it.
            System.Random random = new System.Random(seed);
            List<lanvaza_aircraft_ai_robot> robots = new List<lanvaza_aircraft_ai_robot>(LANVAZAUtil.FindAll(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_ai_robots, (c)=> { return c.matching_type == ai_matching_type; }));
            for (int i = 0; i < seat.Length; i++)
            {
                if (seat[i].is_ai)
                {
                    seat[i].SetAIData(random, robots);
                }
                // Each seat forms its own faction here, unlike team matches.
                seat[i].Faction = seat[i].seat_id;
                seat[i].InitConfig();
            }
            Singleton<GameFramework.GameStateManager>.Instance.SetNextState(typeof(LANVAZA.GameState.GameStateBattle).Name);
            return true;
        }
    }
}
