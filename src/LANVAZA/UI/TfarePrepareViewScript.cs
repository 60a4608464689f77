/*
 * Backs the Tfare sign-up prompt: cancel just closes it, while confirm closes it and sends the
 * join-room request. RefreshTfareData fills the prompt text from a message whose body is an object
 * array of maximum players, current players and seconds left.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
namespace LANVAZA.UI
{
    public class TfarePrepareViewScript
    {
        private Text content;
        private Button confirmBtn;
        private Button cancelBtn;

        public void Awake(CustomView view)
        {
            content = view.transform.Find("Center/Content").GetComponent<Text>();
            confirmBtn = view.transform.Find("Center/Confirm").GetComponent<Button>();
            cancelBtn = view.transform.Find("Center/Cancel").GetComponent<Button>();
            cancelBtn.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab", true);
            });
            confirmBtn.onClick.AddListener(()=>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                GameFramework.Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_Tfare_Prepare.prefab", true);
                // The join request is sent only after the prompt has closed.
                TcpSendMsgFunc.SendTfareRoomGetInRoom();
            });
        }

        /// <summary>
        /// Expects message.Body to be an object[] of at least three boxed ints, in the order max,
        /// current, countdown.
        /// </summary>
        public void RefreshTfareData(CustomView view,IMessage message)
        {
            string contentFormat = "赏金大赛即将开始，大量金币等你领取。\n是否消耗{0}钻石报名比赛？\n（{1}/{2}）{3}秒";
            var body = message.Body as object[];
            int maxPlayer = (int)body[0];
            int curPlayer = (int)body[1];
            int countDown = (int)body[2];
            // The text shows the configured diamond cost, then "current/max" and the seconds. For
            // example, a body of {20, 7, 15} with cost 50 shows 50, "(7/20)" and 15.
            content.text = string.Format(contentFormat, SingletonPtr<ConfigData>.Instance.lanvaza_global.tfare_mode_cost.number, curPlayer, maxPlayer, countDown);
        }
    }
}
