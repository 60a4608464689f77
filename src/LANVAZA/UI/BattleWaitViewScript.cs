/*
 * Runs the matchmaking wait screen. Start adds a TimerBehaviour to the view, which calls
 * OnTimerUpdate to show the elapsed waiting time. It also wires the cancel button to play a click
 * sound and send the leave request for the mode being matched.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace LANVAZA.UI
{
    public class BattleWaitViewScript
    {
        //定时器结点
        private Text textTimer;

        private TimerBehaviour timerBehaviour;

        public BattleWaitViewScript()
        {
        }

        public void Start(CustomView view)
        {
            textTimer = view.transform.Find("Top/Text_time").GetComponent<Text>();

            timerBehaviour = view.gameObject.AddComponent<TimerBehaviour>();
            timerBehaviour.Init(OnTimerUpdate, "Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_BattleWait.prefab");


            //取消挂载
            var cancelButton = view.transform.Find("Top/CancelButton").GetComponent<Button>();
            cancelButton.onClick.AddListener(
                () =>
                {
                    Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                    // Only Chaos and Team modes send a leave request; for any other matching mode
                    // the click only plays the sound.
                    if (GameData.MainMenuStateData.MatchingBattleMode == BattleMode.Chaos )
                    {
                        TcpSendMsgFunc.SendChaosRoomGetOut();
                    }
                    else if(GameData.MainMenuStateData.MatchingBattleMode == BattleMode.Team)
                    {
                        TcpSendMsgFunc.SendTeamRoomGetOutWaitingRoom();
                    }
                }
            );

        }

        void OnTimerUpdate()
        {
            // The tick is shown as seconds under a fixed 00 hour field: a tick of 125 gives 2
            // minutes and 5 seconds, shown as 00:02:05.
            long seconds = timerBehaviour.TimerInfo.tick % 60;
            long minutes = timerBehaviour.TimerInfo.tick / 60;
            textTimer.text = string.Format("00:{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
        }



    }
}
