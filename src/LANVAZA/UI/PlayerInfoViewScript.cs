/*
 * Fills the player profile panel from ProfileData and ConfigData: team fight stats, level,
 * nickname, avatar and an experience bar. Start fills the panel once and wires buttons that close
 * it or open the rename and avatar popups over it. RefreshCurView repeats the same fill, so
 * changes made through those popups appear only once it is called. Both fill methods look up their
 * Text components again on every call and write the current profile values into them.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using UnityEngine.Events;

namespace LANVAZA.UI
{
    public class PlayerInfoViewScript
    {
        private Text                all_game_count;
        private Text                win_game_count;
        private Text                win_percent;
        private Text                score;
        private Text                lose_game_count;
        private Text                level;
        private Text                id;
        private Text                name;
        private Text                exp;
        private Slider              expSlider;
        private Image               avatar;
        private Button              setAvatarButton;

        public void Start(CustomView view) 
        {
            InitGameInfo(view);
            InitPlayerInfo(view);

            var closeButton         = view.transform.Find("Center/BG/CloseButton").GetComponent<Button>();

            var resetNameButton     = view.transform.Find("Center/BG/PlayerInfo/NameBg/ResetNameButton").GetComponent<Button>();

           var setAvatarButton     = view.transform.Find("Center/BG/AvatarBg/ChangeButton").GetComponent<Button>();

            closeButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerInfo.prefab", true, UIManager.PopUI_CloseRoutine());
            });

            // Opens the rename popup, whose confirm handler sends the nickname change request.
            resetNameButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_Rename.prefab", UIManager.PopUI_OpenRoutine(), false);
            });

            setAvatarButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/PlayerInfo/Resources/PlayerInfo/UI_PlayerAvatar.prefab", UIManager.PopUI_OpenRoutine(), false);
            });
        }

        /// <summary>
        /// The message is not read; the panel is rebuilt from ProfileData as it stands, so the
        /// profile must already hold the new values when this runs.
        /// </summary>
        public void RefreshCurView(CustomView view, IMessage message)
        {
            InitGameInfo(view);
            InitPlayerInfo(view);
        }

        private void InitGameInfo(CustomView view)
        {
            all_game_count          = view.transform.Find("Center/BG/InfoBg/all_game_count/num").GetComponent<Text>();
            win_game_count          = view.transform.Find("Center/BG/InfoBg/win_game_count/num").GetComponent<Text>();
            win_percent             = view.transform.Find("Center/BG/InfoBg/win_percent/num").GetComponent<Text>();
            score                   = view.transform.Find("Center/BG/InfoBg/score/num").GetComponent<Text>();
            lose_game_count         = view.transform.Find("Center/BG/InfoBg/lose_game_count/num").GetComponent<Text>();

            all_game_count.text     = SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_count.ToString();
            win_game_count.text     = SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_win_count.ToString();
            // With no games played the text is a bare "0" with no percent sign, which also avoids
            // dividing by zero.
            if(SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_count == 0)
            {
                win_percent.text    = "0";
            }
            else
            {
                // Win ratio as a percentage with one decimal, e.g. 7 wins out of 20 games gives
                // 35.0%.
                win_percent.text    = ((float)SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_win_count / (float)SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_count * 100f).ToString("F1") + "%";
            }
            score.text              = SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_score.ToString();
            // Losses are derived rather than stored: 20 games with 7 wins shows 13.
            lose_game_count.text    = (SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_count - SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_team_fight_win_count).ToString();
        }

        private void InitPlayerInfo(CustomView view)
        {
            level                   = view.transform.Find("Center/BG/PlayerInfo/level/num").GetComponent<Text>();
            name                    = view.transform.Find("Center/BG/PlayerInfo/NameBg/Text").GetComponent<Text>();
            id                      = view.transform.Find("Center/BG/PlayerInfo/ID/num").GetComponent<Text>();
            exp                     = view.transform.Find("Center/BG/PlayerInfo/Slider/Fill Area/Text").GetComponent<Text>();
            expSlider               = view.transform.Find("Center/BG/PlayerInfo/Slider").GetComponent<Slider>();
            
            avatar                  = view.transform.Find("Center/BG/AvatarBg/Avatar").GetComponent<Image>();

            level.text              = SingletonPtr<ProfileData>.Instance.GetPlayerLevel().ToString();
            name.text               = SingletonPtr<ProfileData>.Instance.ProfilePlayer.nickname;

            LANVAZAUtil.SetPlayerAvatar(avatar, SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_avatar_id);
            // The bar treats a_total_fight_count as experience and role_levels as thresholds,
            // taking the first entry in array order whose exp exceeds that count.
            var exp_data = SingletonPtr<ConfigData>.Instance.lanvaza_global.role_levels;
            for (int i = 0; i < exp_data.Length; ++i )
            {
                // E.g. a count of 15 with thresholds 10, 30, 60 stops at 30, showing "15/30" and a
                // bar at 0.5.
                if(exp_data[i].exp > SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_total_fight_count)
                {
                    exp.text        = SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_total_fight_count.ToString() + "/" + exp_data[i].exp.ToString();
                    // Guards the division; a zero threshold gives an empty bar.
                    if (exp_data[i].exp == 0)
                    {
                        expSlider.value = 0;
                    }
                    else
                    {
                        expSlider.value = (float)SingletonPtr<ProfileData>.Instance.ProfilePlayer.a_total_fight_count / (float)exp_data[i].exp;
                    }
                    // If no threshold exceeds the count, the loop ends without a match and the
                    // text and slider keep whatever they showed before.
                    break;
                }
            }
        }
    }
}
