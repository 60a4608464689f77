/*
 * Shows the Tfare waiting screen after sign-up, with player counts and a countdown from the same
 * three-int message body used by the prepare prompt. The quit button asks for confirmation before
 * sending the leave-room request.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
namespace LANVAZA.UI
{
    public class TfareSuccessViewScript
    {
        private Text curPlayerNum;
        private Text maxPlayerNum;
        private Text countDown;
        private Button quitBtn;
        public void Awake(CustomView view)
        {
            curPlayerNum = view.transform.Find("Center/Num/cur").GetComponent<Text>();
            maxPlayerNum = view.transform.Find("Center/Num/max").GetComponent<Text>();
            countDown = view.transform.Find("Center/Time").GetComponent<Text>();
            quitBtn = view.transform.Find("Center/CancelButton").GetComponent<Button>();
            quitBtn.onClick.AddListener(()=>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // On confirm, the leave request is sent and then the box closes. The cancel choice
                // passes CloseMessageBox directly, so it only closes the box.
                GameFramework.Singleton<UIManager>.Instance.OpenMessageBox("是否要退出比赛", "confirm",()=> {
                    TcpSendMsgFunc.SendTfareRoomGetOutRoom();
                    GameFramework.Singleton<UIManager>.Instance.CloseMessageBox();
                }, "取消", GameFramework.Singleton<UIManager>.Instance.CloseMessageBox);
            });
        }

        public void RefreshTfareData(CustomView view, IMessage message)
        {
            // Body layout is index 0 max players, 1 current players, 2 seconds left; each is shown
            // as plain text.
            var body = message.Body as object[];
            int maxPlayer = (int)body[0];
            int curPlayer = (int)body[1];
            int countDown = (int)body[2];
            curPlayerNum.text = curPlayer.ToString();
            this.countDown.text = countDown.ToString();
            maxPlayerNum.text = maxPlayer.ToString();
        }
    }
}
