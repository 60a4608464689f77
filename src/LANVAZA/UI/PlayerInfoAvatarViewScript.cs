/*
 * Builds the avatar picker popup from a template slot, one slot per owned avatar. It takes the
 * template from the view, lets ZFXDUIUtil.InitPanelCount size the slot list against the profile's
 * owned avatars, then paints each slot and wires its click handler. Start must look up the
 * template first, because InitAvatarPanel reads avatarTemp and the list seeded with it. The
 * pending choice lives in curSelectAvatarId. It is first set to the avatar the profile already
 * uses and is changed by SelectAvatar on each slot click. The confirm button sends whatever that
 * field holds at click time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI
{
    public class PlayerInfoAvatarViewScript
    {
        /// <summary>
        /// Slot whose "select" marker is shown; null until the first click, so SelectAvatar has no
        /// old marker to hide then.
        /// </summary>
        private Transform         curSelectAvatar;
        /// <summary>
        /// Avatar id sent on confirm; it stays 0 if no owned avatar matches cur_avatar_id and no
        /// slot is clicked.
        /// </summary>
        private int               curSelectAvatarId;
        private Transform         avatarTemp;
        /// <summary>
        /// Seeded with the template in SetLocalComponentAndTransform before InitPanelCount is
        /// handed the list.
        /// </summary>
        private List<Transform>   avatarPanelList = new List<Transform>();
        public  void Start(CustomView view)
        {
            SetLocalComponentAndTransform(view);
            InitAvatarPanel(view);
            InitButtonEvent(view);
        }
        private void InitButtonEvent(CustomView view)
        {
            var closeButton          = view.transform.Find("Center/BG/CloseButton").GetComponent<Button>();
            var confirmButton        = view.transform.Find("Center/BG/ConfirmButton").GetComponent<Button>();
            closeButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerAvatar.prefab", true, UIManager.PopUI_CloseRoutine());
            });
            confirmButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                TcpSendMsgFunc.SendPlayerChangeAvatar(curSelectAvatarId);
              });
        }
        private void SetLocalComponentAndTransform(CustomView view)
        {
            avatarTemp  = view.transform.Find("Center/BG/Scroll View/Viewport/AvatarPanel/AvartarBG");
            avatarPanelList.Add(avatarTemp);
        }
        private void InitAvatarPanel(CustomView view)
        {
            ZFXDUIUtil.InitPanelCount(ref avatarPanelList, SingletonPtr<ProfileData>.Instance.ProfilePlayer.avatar, avatarTemp);
            // Each slot reads avatar[i], so after InitPanelCount the list must be no longer than
            // the owned avatar list.
            for(int i = 0; i < avatarPanelList.Count; ++i)
            {
                LANVAZAUtil.SetPlayerAvatar(avatarPanelList[i].Find("Avatar").GetComponent<Image>(), SingletonPtr<ProfileData>.Instance.ProfilePlayer.avatar[i]); 
                // The "use" marker flags the avatar already equipped, kept apart from the "select"
                // marker that clicks move.
                if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.avatar[i] == SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_avatar_id)
                {
                    avatarPanelList[i].Find("use").gameObject.SetActive(true);
                    curSelectAvatarId = SingletonPtr<ProfileData>.Instance.ProfilePlayer.avatar[i];
                }
                var btn = avatarPanelList[i].GetComponent<Button>();
                // The clicked slot is found by comparing the selected object with each slot,
                // because a lambda capturing the for variable i would see its final value,
                // avatarPanelList.Count, on every click.
                btn.onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                    for (int j = 0; j < avatarPanelList.Count; ++j)
                    {
                        if (avatarPanelList[j] == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform)
                            SelectAvatar(j);
                    }
                });
            }
        }
        private void SelectAvatar(int listId)
        {
            if(curSelectAvatar == null)
            {
                curSelectAvatar = avatarPanelList[listId];
            }
            else
            {
                // Clears the previous slot's marker so only one slot shows "select" at a time.
                curSelectAvatar.Find("select").gameObject.SetActive(false);
                curSelectAvatar = avatarPanelList[listId];
            }
            curSelectAvatar.Find("select").gameObject.SetActive(true);
            curSelectAvatarId = SingletonPtr<ProfileData>.Instance.ProfilePlayer.avatar[listId];
        }
    }
}
