/*
 * Handles the prompt shown when leaving team matching. Confirm sends a declined team-room
 * confirmation and then closes the top UI, while Cancel only closes it; both listeners are added
 * once, in Start.
 */
using GameFramework;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class TeamMatchingCancelTipViewScript
    {
        public void Start(CustomView view)
        {
            SetButtonEvent(view);
        }

        private void SetButtonEvent(CustomView view)
        {
            Button confirmButton = view.transform.Find("Center/Confirm").GetComponent<Button>();
            confirmButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // Sends false, so the player declines the match before the view closes.
                TcpSendMsgFunc.SendTeamRoomComfirm(false);
                Singleton<UIManager>.Instance.CloseUI(true);
            });

            Button cancelButton = view.transform.Find("Center/Cancel").GetComponent<Button>();
            cancelButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<UIManager>.Instance.CloseUI(true);
            });

        }
    }
}
