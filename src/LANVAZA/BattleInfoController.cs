/*
 * Keeps the battle's aircraft-kill and monster-kill records, turns them into scores, and once per
 * step reports new kills to the server and rebuilds the leaderboard. Kills enter through
 * AddBattleKillInfo, which stores each record in three lists: all kills, kills in the current
 * step, and kills not yet cleared from the killer's streak. The step callback registered in
 * SingletonAwake drains the step list into a server message. It then recomputes every aircraft's
 * leaderboard score from the full lists. Score queries add aircraft-kill and monster-kill scores,
 * matched by character, nickname or faction.
 */
using GameFramework;
using System.Collections.Generic;
using LANVAZA.UI;

namespace LANVAZA
{
    public class BattleInfoController : Singleton<BattleInfoController>
    {
        protected CharacterStepInfo stepInfo;
        public List<KillMonsterInfo> AllKillMonsterInfos;
        //所有击杀信息
        protected List<BattleKillInfo> allBattleKillInfos;
        public List<BattleKillInfo> AllBattleKillInfos { get { return allBattleKillInfos; } }
        //此回合内击杀信息
        protected List<BattleKillInfo> currStepBattleKillInfos;
        //死前未清楚的击杀信息
        protected List<BattleKillInfo> beforeDieBattleKillInfos;
        //第一滴血
        public BattleKillInfo FirstBlood { get; private set; }

        public BattleInfoController()
        {
        }
		
		/// <summary>
		/// All lists must exist before any kill is added; the step callback is registered here so
		/// that OnStepTurnUpdate runs on every step.
		/// </summary>
		protected override void SingletonAwake()
        {
            allBattleKillInfos = new List<BattleKillInfo>();
            currStepBattleKillInfos = new List<BattleKillInfo>();
            beforeDieBattleKillInfos = new List<BattleKillInfo>();
            AllKillMonsterInfos = new List<KillMonsterInfo>();
            stepInfo = new CharacterStepInfo("BattleInfoController", OnStepTurnUpdate);
            stepInfo.Init();
        }
		
		public void AddBattleKillInfo(BattleKillInfo killInfo)
        {
            // Stamped from the character manager's accumulated clock.
            killInfo.accumulateTime = CharacterManager.Instance.AccumulatedTime;

            // Score grows with the killer's streak: n earlier uncleared kills give (n + 1) / 2, or
            // 1 when n is 0. For example, n = 1 or 2 gives 1, n = 3 gives 2, and n = 5 gives 3.
            // The count is taken before this kill is appended.
            killInfo.score = GetMultiKillInfos(killInfo.killed).Count > 0 ? (GetMultiKillInfos(killInfo.killed).Count + 1) / 2 : 1;

            allBattleKillInfos.Add(killInfo);

            currStepBattleKillInfos.Add(killInfo);

            beforeDieBattleKillInfos.Add(killInfo);

            // Only the first kill ever recorded becomes first blood.
            if (FirstBlood == null)
            {
                FirstBlood = killInfo;
            }

            Facade.Instance.SendMessageCommand("RefreshBattleKillCount", null);
        }

        public void AddKillMonsterInfo(KillMonsterInfo info)
        {
            // Every monster kill is worth a flat 5.
            info.score = 5;

            AllKillMonsterInfos.Add(info);

            Facade.Instance.SendMessageCommand("RefreshBattleKillCount", null);
        }
        //回合更新
        public void OnStepTurnUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            //上报服务器
            SendCurStepBattleInfoToServer();
            //更新排行榜
            UpdateLeaderBoardView();
        }

        //发送该回合击杀飞机助力值给服务器
        void SendCurStepBattleInfoToServer()
        {
            // One entry per kill, not per killer: two kills by the same seat in one step produce
            // two entries, each with value 1.
            var seats = new List<FightPoint>();
            if (currStepBattleKillInfos.Count > 0)
            {
                for (int i = 0; i < currStepBattleKillInfos.Count; i++)
                {
                    seats.Add(new FightPoint
                    {
                        seat_id = currStepBattleKillInfos[i].killer.CharacterData.id,
                        info = new int[1] { 1 }
                    });
                }
                // Cleared after reading, so each kill is reported in one step only.
                currStepBattleKillInfos.Clear();
            }
            // No message is sent for a step without kills.
            if (seats.Count > 0)
            {
                TcpSendMsgFunc.SendBattleFightPoint(LockStepManager.Instance.LockStepTurnID, seats);
            }
        }
		
		//更新排行榜数据
        void UpdateLeaderBoardView()
        {
            // Rebuilt from scratch each step, so aircraft no longer returned by FindCharacters
            // drop off the board.
            GameData.BattleStateData.LeaderBoardInfoMap.Clear();
            var aircrafts = CharacterManager.Instance.FindCharacters<Aircraft>();
            for (int i = 0; i < aircrafts.Count; i++)
            {
                GameData.BattleStateData.LeaderBoardInfoMap.Add(aircrafts[i], new BattleChaosLeaderBoardInfo { AircraftInfo = aircrafts[i], Score = GetAllScoreByCharacter(aircrafts[i]) });
            }
            for (int i = 0; i < allBattleKillInfos.Count; i++)
            {
                GameData.BattleStateData.LeaderBoardInfoMap[allBattleKillInfos[i].killer].Score = GetAllScoreByCharacter(allBattleKillInfos[i].killer);
            }
            // A new list copy of the map's values is sent.
            Facade.Instance.SendMessageCommand("SendBattleLeaderBoardInfo", new List<BattleChaosLeaderBoardInfo>(GameData.BattleStateData.LeaderBoardInfoMap.Values));
        }
		
		/// <summary>
		/// Resets a character's streak by dropping its uncleared kills; allBattleKillInfos keeps
		/// them, so totals are unaffected.
		/// </summary>
		public void RemoveMultiKillInfos(Character character)
        {
            beforeDieBattleKillInfos.RemoveAll(c => c.killer == character);
        }

        /// <summary>
        /// Returns a new list of the kills counted in the streak that AddBattleKillInfo scores.
        /// </summary>
        public List<BattleKillInfo> GetMultiKillInfos(Character character)
        {
            return beforeDieBattleKillInfos.FindAll(c => c.killer == character);
        }

        public List<BattleKillInfo> GetAllKillInfos(Character character)
        {
            return allBattleKillInfos.FindAll(c => c.killer == character);
        }

        /// <summary>
        /// Matches on each killer's PlayerName, grouping kills by name rather than by object.
        /// </summary>
        public List<BattleKillInfo> GetAllKillInfosByNickname(string name)
        {
            return allBattleKillInfos.FindAll(c => c.killer.CharacterData.PlayerName == name);
        }

        public List<BattleKillInfo> GetAllBeKillInfosByNickname(string name)
        {
            return allBattleKillInfos.FindAll(c => c.killed.CharacterData.PlayerName == name);
        }

        public List<BattleKillInfo> GetAllKillInfosByFaction(int faction)
        {
            return allBattleKillInfos.FindAll(c => c.killer.CharacterData.faction == faction);
        }

        /// <summary>
        /// Total is the sum of this character's aircraft-kill scores plus its monster-kill scores;
        /// the nickname and faction versions apply the same sum with a different match.
        /// </summary>
        public int GetAllScoreByCharacter(Character character)
        {
            var datas = allBattleKillInfos.FindAll(c => c.killer == character);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result + GetKillMonsterScoreByCharacter(character);
        }

        public int GetAllScoreByNickname(string name)
        {
            var datas = allBattleKillInfos.FindAll(c => c.killer.CharacterData.PlayerName == name);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result + GetKillMonsterScoreByNickname(name);

        }
        public int GetAllScoreByFaction(int faction)
        {
            var datas = allBattleKillInfos.FindAll(c => c.killer.CharacterData.faction == faction);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result + GetKillMonsterScoreByFaction(faction);
        }

        private int GetKillMonsterScoreByCharacter(Character character)
        {
            var datas = AllKillMonsterInfos.FindAll(c => c.killer == character);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result;
        }

        public int GetKillMonsterScoreByNickname(string name)
        {
            var datas = AllKillMonsterInfos.FindAll(c => c.killer.CharacterData.PlayerName == name);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result;
        }

        public int GetKillMonsterScoreByFaction(int faction)
        {
            var datas = AllKillMonsterInfos.FindAll(c => c.killer.CharacterData.faction == faction);
            var result = 0;
            foreach (var item in datas)
            {
                result += item.score;
            }
            return result;
        }
    }
    /// <summary>
    /// One monster kill; score is set by AddKillMonsterInfo.
    /// </summary>
    public class KillMonsterInfo
    {
        public Monster monster;
        public Aircraft killer;

        public int score;

        public KillMonsterInfo(Aircraft killer, Monster monster)
        {
            this.killer = killer;
            this.monster = monster;
        }
    }
    /// <summary>
    /// One aircraft kill; accumulateTime and score are filled in by AddBattleKillInfo, not by the
    /// constructor.
    /// </summary>
    public class BattleKillInfo
    {
        public int accumulateTime;
        public Aircraft killer;
        public Aircraft killed;

        public int score;

        public BattleKillInfo(Aircraft killer, Aircraft killed)
        {
            this.killer = killer;
            this.killed = killed;
        }
    }
}
