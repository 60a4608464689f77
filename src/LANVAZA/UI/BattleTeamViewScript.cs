/*
 * Drives the team-mode HUD: the countdown clock, the two faction scores and a row of per-player
 * widgets. Start caches the text nodes, registers OnTimerUpdate as the step callback and reads the
 * match length from config. BattleInitCompleted then builds one BattleTeamPlayerInfo per aircraft
 * of faction 1 or 2, and it must run before the first timer step or score refresh because both
 * walk the lists it creates. Each step refreshes the clock and every widget's revive countdown,
 * death overlay and HP bar. RefreshBattleKillCount rewrites the scores and the per-player kill
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    public class BattleTeamViewScript
    {
        //每方最大的人数
        const int teamMaxPlayerCount = 5;
        //每方的阵营值
        const int leftTeamFaction = 1;
        const int rightTeamFaction = 2;

        //定时器结点
        private Text textTimer;

        private CharacterStepInfo stepInfo;

        private int battleTotalTime;

        //双方得分
        private Text score_left;
        private Text score_right;

        /// <summary>
        /// Widgets for each faction, kept in the order they were added; a widget's index picks its
        /// Player slot under Top/Players.
        /// </summary>
        private List<BattleTeamPlayerInfo> left_playerInfos;
        private List<BattleTeamPlayerInfo> right_playerInfos;

        public BattleTeamViewScript()
        {
        }

        public void Start(CustomView view)
        {
            textTimer = view.transform.Find("Top/TimeBg/Time").GetComponent<Text>();
            score_left = view.transform.Find("Top/ScoreBg/SocreLeft").GetComponent<Text>();
            score_right = view.transform.Find("Top/ScoreBg/SocreRight").GetComponent<Text>();
            stepInfo = new CharacterStepInfo("Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Chaos.prefab", OnTimerUpdate);
            stepInfo.Init();

            battleTotalTime = SingletonPtr<ConfigData>.Instance.lanvaza_global.battle_team_mode_time;
        }

        public void BattleInitCompleted(CustomView view, IMessage message)
        {
            var players = Singleton<CharacterManager>.Instance.FindCharacters<Aircraft>();

            left_playerInfos = new List<BattleTeamPlayerInfo>();
            right_playerInfos = new List<BattleTeamPlayerInfo>();

            Transform panel = view.transform.Find("Top/Players");
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].CharacterData.faction == leftTeamFaction)
                {
                    // Faction 1 fills slots Player0 to Player4 in order. Each widget's countdown
                    // is the configured revive time plus 1000.
                    left_playerInfos.Add(new BattleTeamPlayerInfo(panel.Find("Player" + left_playerInfos.Count), players[i], SingletonPtr<ConfigData>.Instance.lanvaza_global.battle_aircraft_revive_time + 1000));
                }
                else if (players[i].CharacterData.faction == rightTeamFaction)
                {
                    // Faction 2 is offset by teamMaxPlayerCount, so its first player uses Player5.
                    // Aircraft of any other faction get no widget.
                    right_playerInfos.Add(new BattleTeamPlayerInfo(panel.Find("Player" + (right_playerInfos.Count + teamMaxPlayerCount).ToString()), players[i], SingletonPtr<ConfigData>.Instance.lanvaza_global.battle_aircraft_revive_time + 1000));
                }
            }

            // Called with a null message so the scores and kill counts are filled as soon as the
            // widgets exist.
            RefreshBattleKillCount(view, null);
        }

        void OnTimerUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            // Integer division cuts the time left to whole seconds before FloorToInt: with a
            // 300000 total and 61500 elapsed, 238500/1000 = 238, shown as 03:58.
            int totalSeconds = Mathf.FloorToInt((battleTotalTime - accumulatedTime) / 1000);
            int seconds = totalSeconds % 60;
            int minutes = totalSeconds / 60;
            textTimer.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));

            for (int i = 0; i < left_playerInfos.Count; i++)
                left_playerInfos[i].UpdateUI(stepTime);

            for (int i = 0; i < right_playerInfos.Count; i++)
                right_playerInfos[i].UpdateUI(stepTime);
        }

        public void RefreshBattleKillCount(CustomView view, IMessage message)
        {
            // Faction scores are summed in BattleInfoController, separately from the per-player
            // counts the widgets read.
            score_left.text = Singleton<BattleInfoController>.Instance.GetAllScoreByFaction(leftTeamFaction).ToString();
            score_right.text = Singleton<BattleInfoController>.Instance.GetAllScoreByFaction(rightTeamFaction).ToString();

            for (int i = 0; i < left_playerInfos.Count; i++)
                left_playerInfos[i].RefreshKillCount();

            for (int i = 0; i < right_playerInfos.Count; i++)
                right_playerInfos[i].RefreshKillCount();
        }
    }

    /// <summary>
    /// One player's widget in the team HUD, bound to a single aircraft: avatar, HP bar, kill count,
    /// and a death overlay with a revive countdown.
    /// </summary>
    public class BattleTeamPlayerInfo
    {
        private Image model;
        //自身的计时时间
        private Text timeText;

        private Aircraft character;

        private Transform death_bg;
        private Text killCount;
        private Slider HpSlider;
        
        private Image avatar;
        private Sprite aliveSprite;
        private Sprite deadSprite;

        /// <summary>
        /// Starts false, so the first UpdateUI on a living character takes the revive branch and
        /// sets the countdown to reviveTime.
        /// </summary>
        private bool isAlive;
        private int reviveTime;
        /// <summary>
        /// Revive countdown remaining. It is reloaded to reviveTime when the character is seen
        /// alive again and decreased by step time while dead.
        /// </summary>
        private int currentTime;

        public BattleTeamPlayerInfo(Transform uiWidgetRoot, Aircraft character, int reviveTime)
        {
            uiWidgetRoot.gameObject.SetActive(true );
            model = uiWidgetRoot.GetComponent<Image>();
            death_bg = uiWidgetRoot.Find("Death_bg");
            killCount = uiWidgetRoot.Find("Count_bg/Num").GetComponent<Text>();
            HpSlider = uiWidgetRoot.Find("Hp").GetComponent<Slider>();
            timeText = death_bg.Find("Time").GetComponent<Text>();

            avatar = uiWidgetRoot.Find("Avatar").GetComponent<Image>();
            // AI-controlled aircraft get an avatar id drawn by GetNextRandom between the first
            // configured avatar id and that id plus the avatar count. Other aircraft use their own
            // avatar id.
            if (character.CharacterAI != null)
            {
                var avatarId = Singleton<CharacterManager>.Instance.GetNextRandom(SingletonPtr<ConfigData>.Instance.lanvaza_avatars[0].id, SingletonPtr<ConfigData>.Instance.lanvaza_avatars.Length + SingletonPtr<ConfigData>.Instance.lanvaza_avatars[0].id);
                LANVAZAUtil.SetPlayerAvatar(avatar, avatarId);
            }
            else
            {
                LANVAZAUtil.SetPlayerAvatar(avatar, character.CharacterData.PlayerAvatarId);
            }

            var fillImg = HpSlider.transform.Find("Fill Area/Fill").GetComponent<Image>();
            // The HP bar color marks the relation to the local player: green for self, blue
            // (0,159,255) for a teammate of the same faction and red for an enemy.
            if (Singleton<CharacterManager>.Instance.SelfCharacter == character)
            {
                fillImg.color = Color.green;
            }
            else
            {
                var selfFaction = Singleton<CharacterManager>.Instance.SelfCharacter.CharacterData.faction;
                if (selfFaction == character.CharacterData.faction)
                {
                    fillImg.color = new Color32(0, 159, 255, 255);
                }
                else
                {
                    fillImg.color = Color.red;
                }
            }

            avatar.rectTransform.sizeDelta = new Vector2(100, 100);

            timeText.text = string.Empty;

            this.character = character;
            this.reviveTime = reviveTime;
        }

        /// <summary>
        /// Must be called every step with that step's time, since the revive countdown only moves
        /// by the stepTime passed in.
        /// </summary>
        public void UpdateUI(int stepTime)
        {
            if (character.IsAlive)
            {
                if (!isAlive)
                {
                    isAlive = character.IsAlive;
                    timeText.text = string.Empty;
                    // Reloaded only on the dead-to-alive change, so the next death counts down
                    // from the full reviveTime.
                    currentTime = reviveTime;
                }
            }
            else
            {
                if (isAlive)
                {
                    isAlive = character.IsAlive;
                }

                // Example: with reviveTime 6000 (a configured 5000 plus 1000), after 1500 of dead
                // time currentTime is 4500 and the text reads 4s, because integer division drops
                // the fraction. Once the value falls below zero the text is cleared.
                currentTime -= stepTime;

                if (currentTime < 0)
                    timeText.text = string.Empty;
                else
                    timeText.text = currentTime / 1000 + "s";
            }

            //重生背景
            UpdateDeathBgActive(!character.IsAlive);

            //Hp
            UpdateHp();
        }

        void UpdateHp()
        {
            // Dividing by 100f turns a percent such as 75 into a float slider value of 0.75
            // instead of an integer result of zero.
            HpSlider.value = character.CharacterData.GetCurrentHpPercent() / 100f;
        }

        private void UpdateDeathBgActive(bool isActive)
        {
            // SetActive is only called when the current hierarchy state differs from the wanted
            // one.
            if (death_bg && death_bg.gameObject.activeInHierarchy != isActive)
            {
                death_bg.gameObject.SetActive(isActive);
            }
        }

        #region 更新Killcount
        public void RefreshKillCount()
        {
            // The count is looked up in BattleInfoController by the character's player name.
            killCount.text = Singleton<BattleInfoController>.Instance.GetAllScoreByNickname(character.CharacterData.PlayerName).ToString();
        }
        #endregion
    }
}
