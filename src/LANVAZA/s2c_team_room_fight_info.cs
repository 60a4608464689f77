/*
 * Builds the battle setup for a team match. AI seats draw robots from one copy of the full robot
 * list, team1 members get faction 1 and team2 members faction 2, and each seat resolves its
 * config. The seats are stored team1 first, along with the seed, before the switch to the battle
 * state.
 */
using UnityEngine;
using GameFramework;
using System;
using System.Collections.Generic;

namespace LANVAZA
{
    public class s2c_team_room_fight_info : TcpReceiveMsgLANVAZA
    {
        public PlayerFightInfo[] team1;
        public PlayerFightInfo[] team2;
        public int seed;

        public s2c_team_room_fight_info()
        {
        }

        public override bool ProcessAction()
        {
            GameData.BattleStateData.BattleMode = BattleMode.Team;

            var random = new System.Random(seed);
            //机器人列表只能存在一份 list遍历取出机器人的时候，不能取重复的
            List<lanvaza_aircraft_ai_robot> aiRobotList = new List<lanvaza_aircraft_ai_robot>(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_ai_robots);
            // Unlike chaos matches, no matching_type filter applies. Team1's AI seats draw first,
            // so reordering these loops changes which robots each side gets for the same seed.
            for(int i=0;i<team1.Length;i++)
            {
                if (team1[i].is_ai)
                {
                    team1[i].SetAIData(random, aiRobotList);
                }
                team1[i].Faction = 1;
                team1[i].InitConfig();
            }
            for (int i = 0; i < team2.Length; i++)
            {
                if (team2[i].is_ai)
                {
                    team2[i].SetAIData(random, aiRobotList);
                }
                team2[i].Faction = 2;
                team2[i].InitConfig();
            }
            List<PlayerFightInfo> allteam = new List<PlayerFightInfo>();
            allteam.AddRange(team1);
            allteam.AddRange(team2);
            GameData.BattleStateData.BattleSeats = allteam.ToArray();

            GameData.BattleStateData.BattleSeed = seed;

            Singleton<GameFramework.GameStateManager>.Instance.SetNextState(typeof(LANVAZA.GameState.GameStateBattle).Name);

            return true;
        }
    }
}
