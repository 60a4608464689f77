/*
 * Shows the match-found screen where players confirm or decline. Awake creates the confirmation
 * map, draws it, wires the buttons and starts a ten-second countdown that hides both buttons when
 * it ends. TeamRoomComfirm records each seat's first answer and redraws. TeamRoomCancelFight shows
 * a declined state for a second and closes this view and the wait view. When the message says so,
 * it also asks to enter the waiting room for the current battle mode.
 */
using GameFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class TeamMatchingSuccessfulViewScript
     {
        /// <summary>
        /// Maps a seat id to whether that seat confirmed; the map's size drives the n/10 counter.
        /// </summary>
        public Dictionary<int, bool> seatConfirmMap;

        /// <summary>
        /// Seconds left, counted down by CoolDown and shown on screen.
        /// </summary>
        private int coolDownTime = 10;
        private Text confirmNumText;
        private Text coolDownText;
        private Button confirmButton;
        private Button cancelButton;

        public void Awake(CustomView view)
        {
            this.seatConfirmMap = new Dictionary<int, bool>();
            this.confirmNumText = view.transform.Find("Center/ConfirmNum").GetComponent<Text>();
            this.coolDownText = view.transform.Find("Center/Time").GetComponent<Text>();
            this.UpdateView(view);
            this.SetButtonEvent(view);

            view.StartCoroutine(this.CoolDown(view));
        }

        public void TeamRoomComfirm(CustomView view, IMessage message)
        {
            int seatId = (int)((object[])message.Body)[0];
            bool isConfirm = (bool)((object[])message.Body)[1];
            // Only the first answer from each seat counts and later ones are ignored, so Add never
            // sees a duplicate key.
            if (!this.seatConfirmMap.ContainsKey(seatId))
            {
                this.seatConfirmMap.Add(seatId, isConfirm);
                this.UpdateView(view);
            }
        }

        public void TeamRoomCancelFight(CustomView view, IMessage message)
        {
            view.StartCoroutine(this.CloseViewDelay(view, 1f, (bool)message.Body));
        }

        private IEnumerator CloseViewDelay(CustomView view, float delay, bool isconfirm)
        {
            //显示1s 后隐藏
            this.seatConfirmMap.Add(0, false);
            // Redraws after a false entry is stored under key 0, so the declined state is visible
            // during the delay before the view closes.
            this.UpdateView(view);
            yield return new WaitForSeconds(delay);
            Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Successful.prefab", true);
            Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab", true);
            // The cancel message's body decides whether to move on. True requests entry to the
            // team waiting room or the chaos room, depending on MatchingBattleMode; any other mode
            // sends nothing.
            if (isconfirm)
            {
                if (GameData.MainMenuStateData.MatchingBattleMode == BattleMode.Team)
                {
                    TcpSendMsgFunc.SendTeamRoomGetInWaitingRoom();
                }
                else if (GameData.MainMenuStateData.MatchingBattleMode == BattleMode.Chaos)
                {
                    TcpSendMsgFunc.SendChaosRoomGetIn();
                }
            }
        }

        private IEnumerator CoolDown(CustomView view)
        {
            // Shows 10, 9 … 1 at one-second steps, then hides the buttons once ten seconds have
            // passed, ending the chance to answer.
            while (this.coolDownTime > 0)
            {
                this.coolDownText.text = this.coolDownTime.ToString();
                this.coolDownTime--;
                yield return new WaitForSeconds(1f);
            }

            this.HideButton();
        }

        private void UpdateView(CustomView view)
        {
            Transform seats = view.transform.Find("Center/Seats");
            int i = 0;
            // Seats are drawn in the map's enumeration order, not by seat id. The i-th entry sets
            // the sprite on playerN, where N = i+1, using one sprite for confirmed and another for
            // declined.
            foreach (var seat in this.seatConfirmMap)
            {
                Image img = seats.Find("player" + (i + 1)).GetComponent<Image>();
                img.sprite = Singleton<LoadAssetManager>.Instance.LoadAsset<UGUIAtlas>("Sprites/UI_TeamMatching")[seat.Value ? "ico20" : "ico21"];
                i++;
            }
            this.confirmNumText.text = this.seatConfirmMap.Count.ToString() + "/10";
        }


        private void SetButtonEvent(CustomView view)
        {
            cancelButton = view.transform.Find("Center/Cancel").GetComponent<Button>();
            cancelButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.OpenMessageBox("确定退出吗？（退出后，队伍将解散，其他人也将重新进行匹配。）", "确定", () =>
                {
                    // Declining sends false and hides both buttons so no second answer can be
                    // given.
                    TcpSendMsgFunc.SendTeamRoomComfirm(false);
                    this.HideButton();
                    GameFramework.Singleton<UIManager>.Instance.CloseMessageBox();
                },"取消", () =>
                {
                    GameFramework.Singleton<UIManager>.Instance.CloseMessageBox();
                });
            });

            confirmButton = view.transform.Find("Center/Confirm").GetComponent<Button>();
            confirmButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // Skips sending if this client's seat already has an answer in the map.
                if (!this.seatConfirmMap.ContainsKey(GameData.BattleStateData.SelfSeatId))
                {
                    TcpSendMsgFunc.SendTeamRoomComfirm(true);
                    this.HideButton();
                }
            });
        }

        private void HideButton()
        {
            this.cancelButton.gameObject.SetActive(false);
            this.confirmButton.gameObject.SetActive(false);
        }
    }
}
