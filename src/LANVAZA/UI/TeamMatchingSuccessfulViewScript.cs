using GameFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class TeamMatchingSuccessfulViewScript
     {
        public Dictionary<int, bool> seatComfirmMap;

        private int coldDownTime = 10;
        private Text confirmNumText;
        private Text clodDownText;
        private Button confirmButton;
        private Button cancelButton;

        public void Awake(CustomView view)
        {
            this.seatComfirmMap = new Dictionary<int, bool>();
            this.confirmNumText = view.transform.Find("Center/ConfirmNum").GetComponent<Text>();
            this.clodDownText = view.transform.Find("Center/Time").GetComponent<Text>();
            this.UpdateView(view);
            this.SetButtonEvent(view);

            view.StartCoroutine(this.ClodDown(view));
        }

        public void TeamRoomComfirm(CustomView view, IMessage message)
        {
            int seatId = (int)((object[])message.Body)[0];
            bool isComfirm = (bool)((object[])message.Body)[1];
            if (!this.seatComfirmMap.ContainsKey(seatId))
            {
                this.seatComfirmMap.Add(seatId, isComfirm);
                this.UpdateView(view);
            }
        }

        public void TeamRoomCancelFight(CustomView view, IMessage message)
        {
            view.StartCoroutine(this.CloseViewDely(view, 1f, (bool)message.Body));
        }

        private IEnumerator CloseViewDely(CustomView view, float dely, bool isconfirm)
        {
            //显示1s 后隐藏
            this.seatComfirmMap.Add(0, false);
            this.UpdateView(view);
            yield return new WaitForSeconds(dely);
            Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Successful.prefab", true);
            Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab", true);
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

        private IEnumerator ClodDown(CustomView view)
        {
            while (this.coldDownTime > 0)
            {
                this.clodDownText.text = this.coldDownTime.ToString();
                this.coldDownTime--;
                yield return new WaitForSeconds(1f);
            }

            this.HideButton();
        }

        private void UpdateView(CustomView view)
        {
            Transform seats = view.transform.Find("Center/Seats");
            int i = 0;
            foreach (var seat in this.seatComfirmMap)
            {
                Image img = seats.Find("player" + (i + 1)).GetComponent<Image>();
                img.sprite = Singleton<LoadAssetManager>.Instance.LoadAsset<UGUIAtlas>("Sprites/UI_TeamMatching")[seat.Value ? "ico20" : "ico21"];
                i++;
            }
            this.confirmNumText.text = this.seatComfirmMap.Count.ToString() + "/10";
        }


        private void SetButtonEvent(CustomView view)
        {
            cancelButton = view.transform.Find("Center/Cancel").GetComponent<Button>();
            cancelButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.OpenMessageBox("确定退出吗？（退出后，队伍将解散，其他人也将重新进行匹配。）", "确定", () =>
                {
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
                if (!this.seatComfirmMap.ContainsKey(GameData.BattleStateData.SelfSeatId))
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
