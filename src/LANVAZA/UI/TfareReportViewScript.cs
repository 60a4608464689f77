/*
 * Decides the winning faction of a battle, sends each seat's result to the server as soon as the
 * view wakes, and later shows the outcome panel from the server's reply. Awake wires the confirm
 * button, caches the win, lose and next_game panels and calls SendResultToServer.
 * RefreshTfareResultData uses those cached panels, so it has to come after Awake. The per-seat
 * scoring, MVP and top-killer rules match the team report.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LANVAZA.GameState;

namespace LANVAZA.UI
{
    using static LANVAZA.GameData;
    /* Class: TfareReportViewScript */
    public class TfareReportViewScript
    {
        #region Variable
        private Button confirmButton;

        private Transform win;
        private Transform lose;
        private Transform next;
        #endregion

        #region Unity
        public void Awake(CustomView view)
        {
            confirmButton = view.transform.Find("Center/confirmButton").GetComponent<Button>();
            confirmButton.onClick.AddListener(() =>
            {
                // 播放音效
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // The confirm click closes this report by its prefab path, then switches the game
                // state to the main menu.
                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Report/Resources/Report/UI_ReportTfareMode.prefab", true);
                Singleton<GameStateManager>.Instance.SetNextState(nameof(GameStateMainMenu));
            });

            win = view.transform.Find("Center/win");
            lose = view.transform.Find("Center/lose");
            next = view.transform.Find("Center/next_game");

            SendResultToServer();
        }

        public void SendResultToServer()
        {
            float maxKillRatio = 0;
            int leftTeamFaction = BattleStateData.BattleSeats[0].Faction;
            int rightTeamFaction = Array.Find(BattleStateData.BattleSeats, (c) => c.Faction != leftTeamFaction).Faction;

            int winTeamFaction = 0;
            int leftTeamScore = BattleInfoController.Instance.GetAllScoreByFaction(leftTeamFaction);
            int rightTeamScore = BattleInfoController.Instance.GetAllScoreByFaction(rightTeamFaction);

            if (leftTeamScore > rightTeamScore)
            {
                winTeamFaction = leftTeamFaction;
            }
            else if (leftTeamScore < rightTeamScore)
            {
                winTeamFaction = rightTeamFaction;
            }
            else
            {
                // On a tie the faction of the last non-AI seat in seat order wins, since later
                // matches overwrite earlier ones; if every seat is AI, winTeamFaction stays 0.
                for (int i = 0; i < BattleStateData.BattleSeats.Length; i++)
                {
                    if (!BattleStateData.BattleSeats[i].is_ai)
                    {
                        winTeamFaction = BattleStateData.BattleSeats[i].Faction;
                    }
                }
            }

            // Indexed by seat_id - 1 as in the team report, so seat ids must run from 1 to the
            // seat count.
            TeamFightResult[] allResult = new TeamFightResult[BattleStateData.BattleSeats.Length];

            int maxKillNum = 0;
            List<int> mvpList = new List<int>();
            List<int> murderers = new List<int>();

            //基础分数计算
            for (int i = 0; i < BattleStateData.BattleSeats.Length; i++)
            {
                PlayerFightInfo player = BattleStateData.BattleSeats[i];
                var playerKilledList = BattleInfoController.Instance.GetAllBeKillInfosByNickname(player.nickname);
                allResult[player.seat_id - 1] = new TeamFightResult();
                // ReportRankInfo serves only as scratch here: it carries the name, counts and
                // summed score into allResult and is not kept after the loop.
                ReportRankInfo reportInfo = new ReportRankInfo();
                reportInfo.name = player.nickname;
                reportInfo.deadNum = playerKilledList.Count;
                reportInfo.killNum = BattleInfoController.Instance.GetAllScoreByNickname(player.nickname);

                Report_Award[] rewards;
                // Winners get the awards of config row 200 and all others row 201; only type 1
                // awards add to the score.
                if (player.Faction == winTeamFaction)
                {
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

                // All seats tied at the highest kill count become top killers, and because
                // maxKillNum starts at 0, every seat is marked when nobody has a kill.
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

                // Zero deaths count as one, so 5 kills and 0 deaths give 5.0; every seat sharing
                // the highest ratio is marked MVP.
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
            }

            foreach (int item in mvpList)
            {
                allResult[item].is_mvp = true;
            }
            foreach (int item in murderers)
            {
                allResult[item].is_murderer = true;
            }

            TcpSendMsgFunc.SendTfareResult(allResult);
        }

        public void RefreshTfareResultData(CustomView view, IMessage message)
        {
            // The reply body must be an object array holding a bool and then two ints; any other
            // type in those slots makes the cast throw.
            object[] body = message.Body as object[];
            bool is_next = ((bool)body[0]);
            int income = (int)body[1];
            int total = (int)body[2];

            // With is_next, an income above 1 shows only the next_game panel and leaves the
            // confirm button as it was. Otherwise the win panel and confirm button appear only
            // when total is not 0, so income 1 with total 0 shows nothing. Income 1 with total 250
            // shows the win panel reading "250".
            if (is_next)
            {
                if (income > 1)
                {
                    next.gameObject.SetActive(true);
                }
                else
                {
                    if (total != 0)
                    {
                        confirmButton.gameObject.SetActive(true);
                        win.gameObject.SetActive(true);
                        win.Find("moneynum").GetComponent<Text>().text = total.ToString();
                    }
                }
            }
            else
            {
                // Without is_next the lose panel and confirm button appear, whatever income and
                // total are.
                lose.gameObject.SetActive(true);
                confirmButton.gameObject.SetActive(true);
            }
        }
        #endregion
    }
}
