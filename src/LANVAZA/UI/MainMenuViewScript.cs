/*
 * Drives the main menu screen. Awake finds the child widgets by hierarchy path, wires the buttons,
 * fills the profile and currency labels, opens the notice screen while GameData's shown flag is
 * unset, and attaches a TimerBehaviour that calls OnTimerUpdate. The handlers that take a
 * CustomView and an IMessage re-read state from ProfileData, ConfigData and
 * GameData.MainMenuStateData to update the widgets. Most navigation buttons close this menu before
 * opening another prefab, while the chat, avatar and PK buttons open theirs on top of it. The team
 * and wing-plane buttons are locked or unlocked by comparing the player's derived level with
 * limits from the global config.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using GameFramework;

namespace LANVAZA.UI
{
    public class MainMenuViewScript
    {
        private Text nickNameText;
        private Text levelText;
        private Text expText;
        private Image avatar;
        private Text goldText;
        private Text diamondText;
        private Image aircraftGirl;
        private Slider expSlider;
        private Text chatText;
        /// <summary>
        /// Starts hidden in SetButtonEvent. It is shown by RefreshTfareData and hidden again by
        /// HideTfareButton.
        /// </summary>
        private Button pk_btn;
        private Transform awardTip;
        private Text tipText;
        /// <summary>
        /// team_btn and wingplane_btn are assigned in SetButtonEvent and read by
        /// RefreshPlayerProfile, which toggles their lock state.
        /// </summary>
        private Button team_btn;
        private Button wingplane_btn;

        /// <summary>
        /// These are the "Prompt" badge objects under the task and activity buttons. They are
        /// cached in SetButtonEvent and switched on or off by RefreshButtonTip.
        /// </summary>
        private GameObject task_btn_prompt;
        private GameObject activity_btn_prompt;
        /// <summary>
        /// The timer is added to the view's own GameObject, so it lives and is destroyed with the
        /// view.
        /// </summary>
        private TimerBehaviour timerBehaviour;

        public void Awake(CustomView view)
        {
            nickNameText = view.transform.Find("Top/RoleInfo/Text_Name").GetComponent<Text>();
            levelText = view.transform.Find("Top/RoleInfo/Text_Level").GetComponent<Text>();
            expText = view.transform.Find("Top/RoleInfo/Exp/exp").GetComponent<Text>();
            avatar = view.transform.Find("Top/RoleInfo/Avatar/Image").GetComponent<Image>();
            goldText = view.transform.Find("Top/GameMoney/GameCoin/Text").GetComponent<Text>();
            diamondText = view.transform.Find("Top/GameMoney/GameDiamond/Num").GetComponent<Text>();
            aircraftGirl = view.transform.Find("Bottom/AircraftGirl").GetComponent<Image>();
            expSlider = view.transform.Find("Top/RoleInfo/Exp").GetComponent<Slider>();
            chatText = view.transform.Find("Bottom/Chat/Text").GetComponent<Text>();
            // The award tip is kept as a Transform so OnTimerUpdate can show or hide it; its Text
            // child holds the countdown message.
            awardTip = view.transform.Find("Top/AwardTip");
            tipText = awardTip.Find("Text").GetComponent<Text>();

            // This must run before RefreshPlayerProfile, because it assigns team_btn and
            // wingplane_btn, which that method dereferences.
            SetButtonEvent(view);
            RefreshPlayerProfile();
            RefreshItemProfile();

            // The notice opens at most once while the flag stays set. The flag is set right after
            // opening, so a later Awake of this menu skips the notice.
            if (!GameData.MainMenuStateData.isNoticeHasShow)
            {
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Notice/Resources/Notice/UI_Notice.prefab", false);
                GameData.MainMenuStateData.isNoticeHasShow = true;
            }

            timerBehaviour = view.gameObject.AddComponent<TimerBehaviour>();
            timerBehaviour.Init(OnTimerUpdate, "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab");
        }

        /// <summary>
        /// Unlike Awake, this also refreshes the task and activity prompts and the award tip. It is
        /// the full refresh used when a message arrives.
        /// </summary>
        public void RefreshCurView(CustomView view, IMessage message)
        {
            RefreshPlayerProfile();
            RefreshItemProfile();
            RefreshButtonTip();
            RefreshAwardTip();
        }

        /// <summary>
        /// Derives the level from the total fight count and the config's role_levels table, then
        /// updates the name, art, experience bar and the lock state of the team and wing-plane
        /// buttons.
        /// </summary>
        private void RefreshPlayerProfile()
        {
            ProfilePlayer profilePlayer = SingletonPtr<ProfileData>.Instance.ProfilePlayer;
            // If the profile or the global config has not loaded yet, nothing is changed and the
            // labels keep their prefab values.
            if (profilePlayer != null && SingletonPtr<ConfigData>.Instance.lanvaza_global != null)
            {
                nickNameText.text = profilePlayer.nickname;
                LANVAZAUtil.SetAircraftGirl(aircraftGirl, profilePlayer.cur_aircraft_id);
                LANVAZAUtil.SetPlayerAvatar(avatar, profilePlayer.cur_avatar_id);

                player_level_info[] levelInfo = SingletonPtr<ConfigData>.Instance.lanvaza_global.role_levels;
                // Picks the first entry whose exp threshold is greater than the fight count. For
                // example, with thresholds 10, 30 and 60 and a count of 25, index 1 is chosen: the
                // label shows "25/30" and the slider is about 0.83. If the count reaches every
                // threshold, no entry matches and none of these widgets are updated.
                for (int i = 0; i < levelInfo.Length; i++)
                {
                    if (levelInfo[i].exp > profilePlayer.a_total_fight_count)
                    {
                        levelText.text = levelInfo[i].level.ToString();
                        expText.text = profilePlayer.a_total_fight_count.ToString() + "/" + levelInfo[i].exp;
                        // This guard keeps the slider at 0 instead of dividing by a zero
                        // threshold.
                        if (levelInfo[i].exp == 0)
                        {
                            expSlider.value = 0;
                        }
                        else
                        {
                            expSlider.value = (float)(profilePlayer.a_total_fight_count) / levelInfo[i].exp;
                        }
                        // Each of these buttons has a "tip" child Button that is shown and
                        // clickable only while the mode is locked.
                        var teamMode_btn_tip = team_btn.transform.Find("tip").GetComponent<Button>();
                        var wingPlane_btn_tip = wingplane_btn.transform.Find("tip").GetComponent<Button>();

                        int teamModeLimitLevel = SingletonPtr<ConfigData>.Instance.lanvaza_global.teammode_limit_level;
                        // Once unlocked, the tip is hidden, the real button is enabled and the
                        // tip's old handler is dropped.
                        if (levelInfo[i].level >= teamModeLimitLevel)
                        {
                            teamMode_btn_tip.gameObject.SetActive(false);
                            team_btn.interactable = true;
                            teamMode_btn_tip.onClick.RemoveAllListeners();
                        }
                        else
                        {
                            teamMode_btn_tip.gameObject.SetActive(true);
                            team_btn.interactable = false;
                            // Old listeners are removed first, so repeated refreshes do not stack
                            // up handlers on the tip.
                            teamMode_btn_tip.onClick.RemoveAllListeners();
                            teamMode_btn_tip.onClick.AddListener(() => {
                                // The closure captures the loop variable i. It still points at the
                                // matched entry because the loop breaks right after. The message
                                // shows the level gap: with a limit of 5 and level 3 it shows 2.
                                string content = string.Format("距离解锁还有{0}级，加油哦！", teamModeLimitLevel - levelInfo[i].level);
                                GameFramework.Singleton<UIManager>.Instance.OpenMessageBox(
                                    content,
                                    "confirm", () =>
                                    {
                                        GameFramework.Singleton<UIManager>.Instance.CloseMessageBox();

                                    },
                                    String.Empty, null);
                            });

                            var limitLevelText = teamMode_btn_tip.transform.Find("xian/Text").GetComponent<Text>();
                            // The label's current text is used as the format string, so the
                            // placeholder written in the prefab is filled with the limit level.
                            limitLevelText.text = string.Format(limitLevelText.text, teamModeLimitLevel);
                        }


                        int wingplaneLimitLevel = SingletonPtr<ConfigData>.Instance.lanvaza_global.wingplane_limit_level;
                        if (levelInfo[i].level >= wingplaneLimitLevel)
                        {
                            wingPlane_btn_tip.gameObject.SetActive(false);
                            wingplane_btn.interactable = true;
                            wingPlane_btn_tip.onClick.RemoveAllListeners();
                        }
                        else
                        {
                            wingPlane_btn_tip.gameObject.SetActive(true);
                            wingplane_btn.interactable = false;
                            wingPlane_btn_tip.onClick.RemoveAllListeners();
                            wingPlane_btn_tip.onClick.AddListener(() =>
                            {
                                string content = string.Format("距离解锁还有{0}级，加油哦！", wingplaneLimitLevel - levelInfo[i].level);
                                GameFramework.Singleton<UIManager>.Instance.OpenMessageBox(
                                    content,
                                    "confirm", () =>
                                    {
                                        GameFramework.Singleton<UIManager>.Instance.CloseMessageBox();

                                    },
                                    String.Empty, null);
                            });

                            var limitLevelText = wingPlane_btn_tip.transform.Find("xian/Text").GetComponent<Text>();
                            limitLevelText.text = string.Format(limitLevelText.text, wingplaneLimitLevel);
                        }



                        // Stops at the first matching level entry. This also keeps i fixed for the
                        // click closures created above.
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Shows the coin and diamond balances from ProfileData, looked up by MoneyType cast to
        /// int.
        /// </summary>
        private void RefreshItemProfile()
        {
            goldText.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.coin).ToString();
            diamondText.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.diamond).ToString();
        }

        /// <summary>
        /// Both badges are switched off first and then switched on if at least one task or activity
        /// qualifies. This way a badge clears once nothing is left to claim.
        /// </summary>
        private void RefreshButtonTip()
        {
            task_btn_prompt.SetActive(false);
            activity_btn_prompt.SetActive(false);
            if (GameData.MainMenuStateData.TaskInfos != null)
            {
                foreach (var task in GameData.MainMenuStateData.TaskInfos)
                {
                    // The task's config is matched by id. A task counts as claimable when its
                    // progress reaches the configured target and it has not been received yet.
                    var config = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_tasks, (c) => c.id == task.id);
                    if (task.progress >= config.progress && !task.is_received)
                    {
                        if (task_btn_prompt != null)
                        {
                            task_btn_prompt.SetActive(true);
                            break;
                        }
                    }
                }
            }

            if (GameData.MainMenuStateData.ActivityProfiles != null)
            {
                foreach (var activity in GameData.MainMenuStateData.ActivityProfiles)
                {
                    // An activity lights the badge when any of its award entries has the Normal
                    // status.
                    if (LANVAZAUtil.Exists<ActivityAwardData>(activity.awardData, (c) => c.status == (int)AcitivyAwardStatus.Normal))
                    {
                        if (activity_btn_prompt != null)
                        {
                            activity_btn_prompt.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up each button by its path under the view and attaches a click handler. Every
        /// handler first plays the shared click sound.
        /// </summary>
        private void SetButtonEvent(CustomView view)
        {
            var chaosButton = view.transform.Find("Center/Right/Button0").GetComponent<Button>();
            chaosButton.onClick.AddListener(() => 
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // The join request goes to the server first, then the chosen mode is recorded in
                // GameData.MainMenuStateData.MatchingBattleMode.
                TcpSendMsgFunc.SendChaosRoomGetIn();
                GameData.MainMenuStateData.MatchingBattleMode = BattleMode.Chaos;
            });
            team_btn = view.transform.Find("Center/Right/Button1").GetComponent<Button>();    //编队模式
            team_btn.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                TcpSendMsgFunc.SendTeamRoomGetInWaitingRoom();
                GameData.MainMenuStateData.MatchingBattleMode = BattleMode.Team;
            });

            var playerInfo = view.transform.Find("Top/RoleInfo/Avatar").GetComponent<Button>();
            playerInfo.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerInfo.prefab", UIManager.PopUI_OpenRoutine(), false);
            });

            var hangarButton = view.transform.Find("Center/Right/Button2").GetComponent<Button>();
            hangarButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // The main menu closes before the hangar opens, so the two screens do not stack.
                // The task, store, activity, currency and wing-plane buttons below follow the same
                // order.
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Hangar/Resources/Hangar/UI_Hangar.prefab", false);
            });


            var taskButton = view.transform.Find("Center/Left/Button0").GetComponent<Button>();        //任务系统
            // The prompt badge is cached here so RefreshButtonTip can toggle it without another
            // hierarchy lookup.
            task_btn_prompt = taskButton.transform.Find("Prompt").gameObject;
            taskButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Achievement/Resources/Achievement/UI_Achievement.prefab", false);
                // The task data request is sent after the achievement screen has been opened.
                TcpSendMsgFunc.SendTaskProfile();
            });
            var storeButton = view.transform.Find("Center/Left/Button1").GetComponent<Button>();        //商城
            storeButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);
            });
            var activityButton = view.transform.Find("Center/Left/Button2").GetComponent<Button>();        //活动系统
            activity_btn_prompt = activityButton.transform.Find("Prompt").gameObject;
            activityButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab", false);
            });

            //获取金币
            var goldButton = view.transform.Find("Top/GameMoney/GameCoin/Button").GetComponent<Button>();
            goldButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);

                // The store page command is sent after OpenUI, selecting the gold page. The
                // diamond button below sends the diamond page instead.
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Gold);
            });
            //获取钻石
            var diamondButton = view.transform.Find("Top/GameMoney/GameDiamond/Button").GetComponent<Button>();
            diamondButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Diamond);

            });
            //聊天
            var chatButton = view.transform.Find("Bottom/Chat/ChatButton").GetComponent<Button>();
            chatButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Chat/Resources/Chat/UI_Chat.prefab", false);
            });
            wingplane_btn = view.transform.Find("Center/Right/Button3").GetComponent<Button>();
            wingplane_btn.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlane.prefab", false);
            });
            pk_btn = view.transform.Find("Center/Right/ButtonPK").GetComponent<Button>();
            // The PK button starts hidden and only appears once RefreshTfareData runs.
            pk_btn.gameObject.SetActive(false);
            pk_btn.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab", false);
            });
        }

        public void RefreshAwardTip()
        {
        }

        /// <summary>
        /// 定时器。计算离开具体 秒
        /// </summary>
        private void OnTimerUpdate()
        {
            // Shows a countdown built from the remaining seconds. For example, 3725 seconds gives
            // 1 hour, 2 minutes and 5 seconds, shown as "01:02:05". Hours are not wrapped at 24.
            if (GameData.MainMenuStateData.Reduce_award_time > 0)
            {
                awardTip.transform.gameObject.SetActive(true);
                int _hours = GameData.MainMenuStateData.Reduce_award_time / 60 / 60;
                int _min = GameData.MainMenuStateData.Reduce_award_time / 60 % 60;
                int _sec = GameData.MainMenuStateData.Reduce_award_time % 60;
                tipText.text = string.Format("大乱斗次数已经达到{0}盘，{1}：{2}：{3}无法得到金币",
                    SingletonPtr<ConfigData>.Instance.lanvaza_global.reduce_award_gamecount,
                    _hours.ToString().PadLeft(2, '0'), _min.ToString().PadLeft(2, '0'), _sec.ToString().PadLeft(2, '0'));
                // Each tick lowers the shared remaining time by one. When it reaches 0, the next
                // tick hides the tip.
                GameData.MainMenuStateData.Reduce_award_time--;
            }
            else
            {
                awardTip.transform.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// This coroutine variant of the same countdown updates the text, lowers the time and waits
        /// one second per step. It hides the tip when the time runs out.
        /// </summary>
        IEnumerator CoolDown()
        {
            while (GameData.MainMenuStateData.Reduce_award_time > 0)
            {
                int _hours = GameData.MainMenuStateData.Reduce_award_time / 60 / 60;
                int _min = GameData.MainMenuStateData.Reduce_award_time / 60 % 60;
                int _sec = GameData.MainMenuStateData.Reduce_award_time % 60;
                tipText.text = string.Format("大乱斗次数已经达到{0}盘，{1}：{2}：{3}无法得到金币",
                    SingletonPtr<ConfigData>.Instance.lanvaza_global.reduce_award_gamecount,
                    _hours.ToString().PadLeft(2, '0'), _min.ToString().PadLeft(2, '0'), _sec.ToString().PadLeft(2, '0'));
                GameData.MainMenuStateData.Reduce_award_time--;
                yield return new WaitForSeconds(1);
            }
            awardTip.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// The message body is expected to be a JSON string holding a ChatMessage. Only the latest
        /// message is shown, replacing the previous line as "name:content".
        /// </summary>
        public void ReceviedChatMessage(CustomView view, IMessage iMessage)
        {
            ChatMessage message = JsonUtility.FromJson<ChatMessage>(iMessage.Body as string);
            chatText.text = message.name + ":" + message.content;
        }

        public void RefreshTfareData(CustomView view, IMessage message)
        {
            // The activeInHierarchy check makes a repeated Tfare update leave an already visible
            // button unchanged.
            if(pk_btn != null && !pk_btn.gameObject.activeInHierarchy)
            {
                pk_btn.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// This mirrors RefreshTfareData and hides the PK button only if it is currently active.
        /// </summary>
        public void HideTfareButton(CustomView view, IMessage message)
        {
            if (pk_btn != null && pk_btn.gameObject.activeInHierarchy)
            {
                pk_btn.gameObject.SetActive(false);
            }
        }
    }
}
