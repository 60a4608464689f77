/*
 * Drives the chaos-mode battle HUD: a countdown clock and a ranked score list. Start caches the
 * timer text, registers OnTimerUpdate with a CharacterStepInfo and discovers the leaderboard rows.
 * After that, the step callback redraws the remaining time, and each leaderboard message re-sorts
 * the incoming entries and writes them into the cached rows, tinting the local player's row.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class BattleChaosViewScript
    {
        private Text textTimer;
        private CharacterStepInfo stepInfo;
        /// <summary>
        /// Match length from config, in the same unit as accumulatedTime; the clock divides the
        /// remainder by 1000 to get whole seconds.
        /// </summary>
        private int battleTotalTime;

        private Transform uiRootTransform;
        private List<BattleChaosLeaderBoardUIWidget> leaderBoardUIText = new List<BattleChaosLeaderBoardUIWidget>();
        /// <summary>
        /// Name prefix of the row objects, so rows are looked up as Rank1, Rank2, and so on.
        /// </summary>
        private string title = "Rank";

        public void Start(CustomView view)
        {
            textTimer = view.transform.Find("Top/TimeBg/Time").GetComponent<Text>();
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Chaos.prefab", OnTimerUpdate);
            stepInfo.Init();
            battleTotalTime = ConfigData.Instance.lanvaza_global.battle_chaos_mode_time;
            uiRootTransform = view.transform.Find("Top/LeaderBoardBg/RankList");
            // Probes Rank1, Rank2, ... and stops at the first missing index, so the row count
            // follows the prefab and a gap in the numbering ends the scan.
            for (int i = 1; uiRootTransform.Find(title + i.ToString()) != null; i++)
            {
                BattleChaosLeaderBoardUIWidget textWidget = new BattleChaosLeaderBoardUIWidget();
                textWidget.NameText = uiRootTransform.Find(title + i.ToString() + "/Name").GetComponent<Text>();
                textWidget.ScoreText = uiRootTransform.Find(title + i.ToString() + "/Score").GetComponent<Text>();
                leaderBoardUIText.Add(textWidget);
            }
        }

        private void OnTimerUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            // Both operands are int, so the division truncates before FloorToInt. For example, a
            // total of 300000 and accumulated 61500 give 238 seconds, shown as 03:58.
            int time = Mathf.FloorToInt((battleTotalTime - accumulatedTime) / 1000);
            // Once time runs out the clock holds at 00:00 instead of counting negative.
            if (time < 0)
            {
                time = 0;
            }
            int second = time % 60;
            int minute = time / 60;
            textTimer.text = string.Format("{0}:{1}", minute.ToString("00"), second.ToString("00"));
        }

        public void SendBattleLeaderBoardInfo(CustomView view, IMessage message)
        {
            // The body must be a List<BattleChaosLeaderBoardInfo>; any other type becomes null
            // through the as cast, and the Sort call below then throws.
            RefreshLeaderBoardText(message.Body as List<BattleChaosLeaderBoardInfo>);
        }

        private void RefreshLeaderBoardText(List<BattleChaosLeaderBoardInfo> infos)
        {
            // Sorts the caller's list in place with higher scores first. Equal scores are ordered
            // by ordinal player name, so ties come out in the same order on every refresh.
            infos.Sort((a, b) =>
            {
                int result = 0;
                result = a.Score > b.Score ? -1 : 1;
                if (a.Score == b.Score)
                {
                    result = string.Compare(a.AircraftInfo.CharacterData.PlayerName, b.AircraftInfo.CharacterData.PlayerName, StringComparison.Ordinal);
                }
                return result;
            });
            // Each entry fills the row at its rank, so there must be no more entries than rows
            // found in Start.
            for (int i = 0; i < infos.Count; i++)
            {
                // Rows are reused across refreshes, so every row is recoloured: green for the
                // entry whose id matches the local seat, white otherwise.
                if (infos[i].AircraftInfo.CharacterData.id == GameData.BattleStateData.SelfSeatId)
                {
                    leaderBoardUIText[i].NameText.color = Color.green;
                    leaderBoardUIText[i].ScoreText.color = Color.green;
                }
                else
                {
                    leaderBoardUIText[i].NameText.color = Color.white;
                    leaderBoardUIText[i].ScoreText.color = Color.white;
                }
                leaderBoardUIText[i].NameText.text = infos[i].AircraftInfo.CharacterData.PlayerName;
                leaderBoardUIText[i].ScoreText.text = infos[i].Score.ToString();
                // The stored aircraft is replaced only when the row has none or its skin asset
                // differs, so an unchanged skin keeps the existing reference.
                if (leaderBoardUIText[i].AircraftInfo == null || leaderBoardUIText[i].AircraftInfo.CharacterData.skinData.asset != infos[i].AircraftInfo.CharacterData.skinData.asset)
                {
                    leaderBoardUIText[i].AircraftInfo = infos[i].AircraftInfo;
                }
            }
            // Rows beyond the entry count get empty texts; their colour and stored aircraft stay
            // as they were.
            for (int i = infos.Count; i < leaderBoardUIText.Count; i++)
            {
                leaderBoardUIText[i].NameText.text = string.Empty;
                leaderBoardUIText[i].ScoreText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// One leaderboard entry carried by the message: an aircraft and its score.
    /// </summary>
    public class BattleChaosLeaderBoardInfo
    {
        public Aircraft AircraftInfo { get; set; }
        public int Score { get; set; }
    }

    /// <summary>
    /// UI references for one leaderboard row, plus the aircraft last written into it, which the
    /// skin comparison checks.
    /// </summary>
    public class BattleChaosLeaderBoardUIWidget
    {
        public Aircraft AircraftInfo { get; set; }
        public Text NameText { get; set; }
        public Text ScoreText { get; set; }
        public Image Model { get; set; }
    }
}
