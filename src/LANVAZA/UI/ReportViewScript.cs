/*
 * Builds the end-of-match report for the chaos battle. Each leaderboard entry becomes a
 * ReportData, and the list is sorted by score to give ranks. Each rank's configured gold award is
 * applied, and the results are sent to the server before the rank rows are filled. Results go out
 * in an array indexed by seat id, while on-screen rows are located by rank. The return button
 * switches the game state to the main menu, and ReceiveFightResult replaces that button's
 * listeners with the same return action.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameFramework;
using LANVAZA.GameState;
namespace LANVAZA.UI
{
    [Serializable]
    public class ReportData
    {
        public int   PlayerId;
        public string PlayerName;
        public int   PlayerRank;
        public int   PlayerScore;
        public int PlayerMoneyAward;
    }
    public class ReportViewScript
    {
        private List<ReportData> allReportData = new List<ReportData>();
        public void Start(CustomView view)
        {
            InitReprotInfo(view);
        }

        public void InitReprotInfo(CustomView view) 
        {
            // Each leaderboard key is taken as an Aircraft to read its seat id and name, and the
            // value supplies the score.
            foreach( KeyValuePair < Character, BattleChaosLeaderBoardInfo > entry in GameData.BattleStateData.LeaderBoardInfoMap)
            {
                ReportData data                 = new ReportData();
                var aircraft                    = entry.Key as Aircraft;

                data.PlayerId            = aircraft.CharacterData.id;
                data.PlayerName          = aircraft.CharacterData.PlayerName;
                data.PlayerScore         = entry.Value.Score;
                allReportData.Add(data);
            }

            // Higher score comes first, e.g. scores 5 and 9 put the 9 first; equal scores fall
            // back to ordinal name order, which compares character codes, so "Bob" sorts before
            // "bob".
            allReportData.Sort((ReportData a, ReportData b) =>
            {
                int ret                         = 0;
                ret                             = a.PlayerScore > b.PlayerScore ? -1 : 1;
                if (a.PlayerScore == b.PlayerScore)
                {
                    ret                         = string.Compare(a.PlayerName, b.PlayerName,StringComparison.Ordinal);
                }
                return ret;
            });

            // Sized by player count but indexed by PlayerId - 1, so seat ids must run from 1 to
            // the number of players; e.g. four players in seats 1 to 4 fill slots 0 to 3.
            ChaosFightResult[] results          = new ChaosFightResult[allReportData.Count];
            for(int i = 0; i < allReportData.Count; ++i)
            {
                allReportData[i].PlayerRank     = i+1;
                // Award config ids start at 100 for first place, so rank 3 (i = 2) reads entry
                // 102.
                var awards                      = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_report_awards, delegate (lanvaza_report_award c) { return c.id == (100 + i); }).awards;
                foreach (var award in awards)
                {
                    // Only type 0 awards produce a result, and a later type 0 award overwrites an
                    // earlier one. A player whose config has none leaves a null slot in results
                    // and PlayerMoneyAward at 0.
                    if (award.type == 0)
                    {
                        results[allReportData[i].PlayerId - 1]              = new ChaosFightResult();
                        results[allReportData[i].PlayerId - 1].rank         = allReportData[i].PlayerRank;
                        results[allReportData[i].PlayerId - 1].seat_id      = allReportData[i].PlayerId;
                        results[allReportData[i].PlayerId - 1].kill_count   = allReportData[i].PlayerScore;
                        // A seat whose reduce_award_time is above zero still has its rank and
                        // score reported, but its gold is 0.
                        if (LANVAZAUtil.Find(GameData.BattleStateData.BattleSeats, (PlayerFightInfo c) => c.seat_id == allReportData[i].PlayerId).reduce_award_time <= 0)
                        {
                            results[allReportData[i].PlayerId - 1].gold     = award.value;
                            allReportData[i].PlayerMoneyAward                    = award.value;
                        }
                        else
                        {
                            results[allReportData[i].PlayerId - 1].gold = 0;
                            allReportData[i].PlayerMoneyAward                    = 0;
                        }
                    }
                }
            }
            TcpSendMsgFunc.SendChaosResult(results);
            FillReportData(view);
            var returnButton = view.transform.Find("Bottom/Button_ReturnToMainMenu").GetComponent<Button>();
            returnButton.onClick.AddListener(() => {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameStateManager.Instance.SetNextState(typeof(GameStateMainMenu).Name);
            });
        }

        public void FillReportData(CustomView view)
        {
            if(allReportData != null && allReportData.Count > 0)
            {
                for (int i = 0; i < allReportData.Count; ++i )
                {
                    // Rows are looked up by rank, e.g. rank 2 uses "Center/RankList/Rank2"; a rank
                    // with no such row is skipped rather than shown.
                    var node = view.transform.Find("Center/RankList/Rank" + allReportData[i].PlayerRank);
                    if(node != null)
                    {
                        node.gameObject.SetActive(true);
                        var playerName      = node.Find("PlayerName").GetComponent<Text>();
                        var playerScore     = node.Find("PlayerScore").GetComponent<Text>();
                        var playerAward     = node.Find("CoinNum").GetComponent<Text>();
                        playerName.text     = allReportData[i].PlayerName;
                        playerScore.text    = allReportData[i].PlayerScore.ToString();
                        playerAward.text = allReportData[i].PlayerMoneyAward.ToString();
                        // The local player's row is tinted green so it stands out among the ranks.
                        if (allReportData[i].PlayerId == GameData.BattleStateData.SelfSeatId)
                        {
                            playerName.color    = Color.green;
                            playerScore.color   = Color.green;
                            playerAward.color = Color.green;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The message is not read. RemoveAllListeners clears listeners added through AddListener,
        /// so after InitReprotInfo has run the button still ends with one return handler, not two.
        /// </summary>
        public void ReceiveFightResult(CustomView view, IMessage message)
        {
            var returnButton = view.transform.Find("Bottom/Button_ReturnToMainMenu").GetComponent<Button>();
            returnButton.onClick.RemoveAllListeners();
            returnButton.onClick.AddListener(() => {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameStateManager.Instance.SetNextState(typeof(GameStateMainMenu).Name);
            });
        }
    }
}
