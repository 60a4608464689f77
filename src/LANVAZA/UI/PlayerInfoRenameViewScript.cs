/*
 * Runs the rename popup. Close dismisses it. Confirm checks the typed name's length and the
 * player's balance of the rename currency before sending the new nickname to the server, and shows
 * a message box when either check fails. Start wires the buttons before looking up newName, which
 * works because the confirm handler reads newName only when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using UnityEngine.Events;

namespace LANVAZA.UI
{
    public class PlayerInfoRenameViewScript
    {
        private Button          closeButton;
        private Text            newName;
        private Image           moneyIcon;
        private Text            moneyNum;
        private Button          confirmButton;
        public void Start(CustomView view)
        {
            InitButtonEvent(view);
            SetLocalComponentAndTransform(view);
        }

        private void SetLocalComponentAndTransform(CustomView view)
        {
            // Reads the input field's text child, which holds what the field currently displays.
            newName = view.transform.Find("Center/BG/InputField/Text").GetComponent<Text>();
            moneyIcon = view.transform.Find("Center/BG/Money").GetComponent<Image>();
            moneyNum = moneyIcon.transform.Find("Num").GetComponent<Text>();
        }
        private void InitButtonEvent(CustomView view)
        {
            closeButton = view.transform.Find("Center/BG/CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_Rename.prefab", true, UIManager.PopUI_CloseRoutine());
            });

            confirmButton = view.transform.Find("Center/BG/ConfirmButton").GetComponent<Button>();
            confirmButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // Names of 12 or more characters are rejected, so 11 is the longest accepted; an
                // empty name passes this check.
                if(newName.text.Length >= 12)
                {
                    UIManager.Instance.OpenMessageBox("名称过长，请重新输入", "确定", UIManager.Instance.CloseMessageBox, string.Empty, null);
                }
                else if(SingletonPtr<ProfileData>.Instance.GetMoneyNumByType(SingletonPtr<ConfigData>.Instance.lanvaza_global.rename_cost.id) >= SingletonPtr<ConfigData>.Instance.lanvaza_global.rename_cost.number)
                {
                    TcpSendMsgFunc.SendPlayerChangeNickName(newName.text);
                }
                else
                {
                    UIManager.Instance.OpenMessageBox("货币不足，请充值", "确定", UIManager.Instance.CloseMessageBox, string.Empty, null);
                }
            });
        }
    }
}
