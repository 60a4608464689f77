/*
 * Picks the winning side of a two-faction battle by total faction score, builds a per-seat result
 * for the server and fills the report's ranking rows. Start runs a fixed chain. SetWinTeamFaction
 * sets the logos and then calls InitReportInfo, which computes per-player stats and results, sends
 * them, calls FillReportData and wires the return button. The left and right info lists filled in
 * InitReportInfo are the state that FillReportData reads. ReceiveFightResult handles the server's
 * later reply by rewiring the return button and sending the player and item profiles.
 */
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using GameFramework;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using LANVAZA.GameState;
using Random = UnityEngine.Random;

namespace LANVAZA.UI
{
    using static LANVAZA.GameData;
    /* Class: TeamReportViewScript */
    public class TeamReportViewScript
    {
        #region Variable
        private Transform leftWinLogo;
        private Transform leftLoseLogo;

        private Transform rightWinLogo;
        private Transform rightLoseLogo;

        /// <summary>
        /// Faction ids of each side; winTeamFaction is compared against each seat's faction to
        /// choose its award rows.
        /// </summary>
        private int leftTeamFaction;
        private int rightTeamFaction;
        private int winTeamFaction;

        /// <summary>
        /// One row of UI text per rank slot on each side, filled from the sorted info lists below.
        /// </summary>
        private List<ReportRankTransform> leftTeam = new List<ReportRankTransform>();
        private List<ReportRankTransform> rightTeam = new List<ReportRankTransform>();

        private List<ReportRankInfo> leftTeamInfos = new List<ReportRankInfo>();
        private List<ReportRankInfo> rightTeamInfos = new List<ReportRankInfo>();
        #endregion

        #region Unity
        public void Start(CustomView view)
        {
            InitButtonEvent(view);

            SetWinTeamFaction(view);
        }
        #endregion

        #region UIEvent
        private void InitButtonEvent(CustomView view)
        {
        }

        private void SetWinTeamFaction(CustomView view)
        {
            leftTeamFaction = BattleStateData.BattleSeats[0].Faction;
            // The left side is seat 0's faction and the right side is the first seat whose faction
            // differs, so only two factions are told apart.
            rightTeamFaction = Array.Find(BattleStateData.BattleSeats, (c) => c.Faction != leftTeamFaction).Faction;

            leftWinLogo = view.transform.Find("Center/bg/Title/LeftWin");
            rightWinLogo = view.transform.Find("Center/bg/Title/RightWin");

            leftLoseLogo = view.transform.Find("Center/bg/Title/LeftLose");
            rightLoseLogo = view.transform.Find("Center/bg/Title/RightLose");

            int leftTeamScore = BattleInfoController.Instance.GetAllScoreByFaction(leftTeamFaction);
            int rightTeamScore = BattleInfoController.Instance.GetAllScoreByFaction(rightTeamFaction);

            if (leftTeamScore > rightTeamScore)
            {
                winTeamFaction = leftTeamFaction;

                // A left win shows LeftWin and hides RightLose, and the other branch mirrors this;
                // a tie leaves all four logos as the prefab has them.
                leftWinLogo.gameObject.SetActive(true);
                rightLoseLogo.gameObject.SetActive(false);
            }
            else if (leftTeamScore < rightTeamScore)
            {
                winTeamFaction = rightTeamFaction;

                rightWinLogo.gameObject.SetActive(true);
                leftLoseLogo.gameObject.SetActive(false);
            }
            else
            {
                // On a tie this yields a value that, with factions 1 and 2 for example, is 4 and
                // matches neither side, so every seat takes the id 201 awards and is_win stays
                // false.
                winTeamFaction = leftTeamFaction + rightTeamFaction + 1;
            }

            InitReportInfo(view);
        }

        private void InitReportInfo(CustomView view)
        {
            // Results are indexed by seat_id - 1, so seat ids must run from 1 to the seat count
            // for every slot to be filled exactly once.
            TeamFightResult[] allResult = new TeamFightResult[BattleStateData.BattleSeats.Length];

            float maxKillRatio = 0;
            int maxKillNum = 0;
            List<int> mvpList = new List<int>();
            List<int> murderers = new List<int>();

            //基础分数计算
            for (int i = 0; i < BattleStateData.BattleSeats.Length; i++)
            {
                PlayerFightInfo player = BattleStateData.BattleSeats[i];
                List<BattleKillInfo> playerKilledList = BattleInfoController.Instance.GetAllBeKillInfosByNickname(player.nickname);
                allResult[player.seat_id - 1] = new TeamFightResult();
                ReportRankInfo reportInfo = new ReportRankInfo();
                reportInfo.name = player.nickname;
                reportInfo.deadNum = playerKilledList.Count;
                // Deaths are the length of the list returned for this nickname, and the kill count
                // is the score BattleInfoController gives for the nickname.
                reportInfo.killNum = BattleInfoController.Instance.GetAllScoreByNickname(player.nickname);

                Report_Award[] rewards;
                if (player.Faction == winTeamFaction)
                {
                    // Award set 200 goes to the winning faction and 201 to the rest; only type 1
                    // entries add to the score, so a player's score depends on win or loss alone,
                    // not on kills.
                    rewards = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_report_awards, (c) => c.id == 200).awards;
                    allResult[player.seat_id - 1].is_win = true;
                }
                else
                {
                    rewards = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_report_awards, (c) => c.id == 201).awards;
                    allResult[player.seat_id - 1].is_win = false;
                }

                foreach (Report_Award reward in rewards)
                {
                    if (reward.type == 1)
                        reportInfo.score += reward.value;
                }

                allResult[player.seat_id - 1].score = reportInfo.score;
                allResult[player.seat_id - 1].seat_id = player.seat_id;
                allResult[player.seat_id - 1].kill_count = reportInfo.killNum;

                // maxKillNum starts at 0, so seats with zero kills count as ties until someone has
                // more; for example, kills 0, 3, 3 in seat order give [0], then [1], then [1, 2].
                if (reportInfo.killNum > maxKillNum)
                {
                    maxKillNum = reportInfo.killNum;
                    murderers.Clear();
                    murderers.Add(player.seat_id - 1);
                }
                else if (reportInfo.killNum == maxKillNum)
                {
                    murderers.Add(player.seat_id - 1);
                }

                // Zero deaths are treated as one, so the ratio never divides by zero. 4 kills and
                // 0 deaths give 4.0, which beats 6 kills and 2 deaths at 3.0. Every seat sharing
                // the top ratio by exact float equality is marked MVP.
                int tmpDeadNum = (reportInfo.deadNum == 0) ? 1 : reportInfo.deadNum;

                if ((float)reportInfo.killNum / tmpDeadNum > maxKillRatio)
                {
                    maxKillRatio = (float)reportInfo.killNum / tmpDeadNum;
                    mvpList.Clear();
                    mvpList.Add(player.seat_id - 1);
                }
                else if ((float)reportInfo.killNum / tmpDeadNum == maxKillRatio)
                {
                    mvpList.Add(player.seat_id - 1);
                }

                // Any seat not in the left faction goes to the right list.
                if (player.Faction == leftTeamFaction)
                {
                    leftTeamInfos.Add(reportInfo);
                }
                else
                {
                    rightTeamInfos.Add(reportInfo);
                }
            }

            foreach (int item in mvpList)
            {
                allResult[item].is_mvp = true;
            }
            foreach (int item in murderers)
            {
                allResult[item].is_murderer = true;
            }

            // Results are sent before the rows are filled and before the return button gets its
            // listener.
            TcpSendMsgFunc.SendTeamResult(allResult);

            FillReportData(view);

            Button btn = view.transform.Find("FullScreen/Button_ReturnToMainMenu").GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                // 播放音效
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<GameStateManager>.Instance.SetNextState(nameof(GameStateMainMenu));
            });
        }

        private void FillReportData(CustomView view)
        {
            // Each side gets half the seat count in rows, Rank1 up to that number, and each info
            // list must hold at least that many entries or the indexing below goes out of range.
            for (int i = 1; i <= (BattleStateData.BattleSeats.Length / 2); i++)
            {
                leftTeam.Add(new ReportRankTransform(view.transform.Find("Center/bg/LeftLine/Rank" + i.ToString()).transform));
                rightTeam.Add(new ReportRankTransform(view.transform.Find("Center/bg/RightLine/Rank" + i.ToString()).transform));
            }

            // Orders by score from high to low; the comparer never returns 0, so players with
            // equal scores keep no defined order.
            leftTeamInfos.Sort((ReportRankInfo a, ReportRankInfo b) => a.score <= b.score ? 1 : -1);
            rightTeamInfos.Sort((ReportRankInfo a, ReportRankInfo b) => a.score <= b.score ? 1 : -1);

            int leftTotalKillNum = 0;
            int rightTotalKillNum = 0;
            //填充玩家数值
            for (int i = 0; i < leftTeam.Count; i++)
            {
                leftTeam[i].playerName.text = leftTeamInfos[i].name;
                leftTeam[i].killNum.text = leftTeamInfos[i].killNum.ToString();
                leftTeam[i].deadNum.text = leftTeamInfos[i].deadNum.ToString();
                leftTeam[i].score.text = leftTeamInfos[i].score.ToString();

                leftTotalKillNum += leftTeamInfos[i].killNum;
            }

            for (int i = 0; i < rightTeam.Count; i++)
            {
                rightTeam[i].playerName.text = rightTeamInfos[i].name;
                rightTeam[i].killNum.text = rightTeamInfos[i].killNum.ToString();
                rightTeam[i].deadNum.text = rightTeamInfos[i].deadNum.ToString();
                rightTeam[i].score.text = rightTeamInfos[i].score.ToString();

                rightTotalKillNum += rightTeamInfos[i].killNum;
            }
        }

        public void ReceiveFightResult(CustomView view, IMessage message)
        {
            Button btn = view.transform.Find("FullScreen/Button_ReturnToMainMenu").GetComponent<Button>();
            // Removing the listener added in InitReportInfo keeps one click from running the
            // handler twice.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                // 播放音效
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<GameStateManager>.Instance.SetNextState(nameof(GameStateMainMenu));
            });
            // The player and item profiles are sent only after the fight result has arrived.
            TcpSendMsgFunc.SendPlayerProfile();
            TcpSendMsgFunc.SendItemProfile();
        }
        #endregion
    }

    public class ReportRankTransform
    {
        public Text playerName;
        public Text killNum;
        public Text deadNum;
        public Text score;

        /// <summary>
        /// Expects the rank row to have children Name, KillNum, DeathNum and Score, each carrying a
        /// Text.
        /// </summary>
        public ReportRankTransform(Transform RankTransform)
        {
            playerName = RankTransform.Find("Name").GetComponent<Text>();
            killNum = RankTransform.Find("KillNum").GetComponent<Text>();
            deadNum = RankTransform.Find("DeathNum").GetComponent<Text>();
            score = RankTransform.Find("Score").GetComponent<Text>();
        }
    }

    /// <summary>
    /// Per-player row data; score holds only the summed type 1 awards.
    /// </summary>
    public class ReportRankInfo
    {
        public string name;
        public int killNum;
        public int deadNum;
        public int score;
    }
}
