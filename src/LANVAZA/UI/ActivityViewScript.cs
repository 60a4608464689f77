/*
 * Drives the activity window's tab bar. It pairs each ActivityType with a panel and a tab button,
 * hides tabs whose activity has no entry in GameData.MainMenuStateData.ActivityProfiles, and keeps
 * at most one panel visible. Awake must run first, since it fills pageList and then wires the tab
 * listeners; OnEnable then opens the default tab and refreshes the red-dot prompts. A profile's
 * type number is the enum index plus one, and both the default-tab choice and RefreshCurView rely
 * on that mapping. Some activity types share a panel and a button, so one tab can stand for two
 * activities.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI{
    public class ActivityViewScript{
        /// <summary>
        /// Indexed by (int)ActivityType; Awake adds one entry per enum value below Num, so every
        /// index used later exists.
        /// </summary>
        private List<ActivityPageInfo> pageList = new List<ActivityPageInfo>();
        /// <summary>
        /// Num means no activity was found. Awake replaces it with the first type that has a
        /// profile, and OnEnable only selects a page when the value is below Num.
        /// </summary>
        private ActivityType defaultPage = ActivityType.Num;

        /// <summary>
        /// The entry whose panel is visible, or null before the first SelectPage; it is compared by
        /// reference.
        /// </summary>
        private ActivityPageInfo curPage;

        public ActivityViewScript()
        {
        }

        public void Awake(CustomView view)
        {
            //七日登录
            for (int i = 0; i < ((int)ActivityType.Num); i++)
            {
                pageList.Add(new ActivityPageInfo());
                // Profile type is the index plus one, so i = 0 (SevenDay) looks for type 1. The
                // defaultPage >= Num test keeps only the first match: with profiles of types 2 and
                // 5, i = 1 sets defaultPage to Month and the later match is ignored.
                if (LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == i + 1; }) && defaultPage >= ActivityType.Num)
                {
                    defaultPage = (ActivityType)i;
                }
            }
            // Each panel starts hidden so that only SelectPage decides which one shows; a tab
            // button is hidden when no profile of its type exists.
            pageList[(int)ActivityType.SevenDay].page = view.transform.Find("Center/SevenDayPanel");
            pageList[(int)ActivityType.SevenDay].selectButton = view.transform.Find("Center/CommonBg/ButtonList/SevenDayButton").GetComponent<Button>();
            pageList[(int)ActivityType.SevenDay].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 1; }))
            {
                pageList[(int)ActivityType.SevenDay].selectButton.gameObject.SetActive(false);
            }
            //连续登录满月
            pageList[(int)ActivityType.Month].page = view.transform.Find("Center/MonthPanel");
            pageList[(int)ActivityType.Month].selectButton = view.transform.Find("Center/CommonBg/ButtonList/MonthButton").GetComponent<Button>();
            pageList[(int)ActivityType.Month].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 2; }))
            {
                pageList[(int)ActivityType.Month].selectButton.gameObject.SetActive(false);
            }

            //累计充值
            pageList[(int)ActivityType.Recharge].page = view.transform.Find("Center/RechargePanel");
            pageList[(int)ActivityType.Recharge].selectButton = view.transform.Find("Center/CommonBg/ButtonList/RechargeButton").GetComponent<Button>();
            pageList[(int)ActivityType.Recharge].page.gameObject.SetActive(false);
            // One tab covers both recharge activities, so it stays visible if a profile of either
            // type 3 or type 4 exists.
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 4 || c.type == 3; }))
            {
                pageList[(int)ActivityType.Recharge].selectButton.gameObject.SetActive(false);
            }
            //每日累计充值和累计充值
            pageList[(int)ActivityType.DayRecharge].page = pageList[(int)ActivityType.Recharge].page;
            pageList[(int)ActivityType.DayRecharge].selectButton = pageList[(int)ActivityType.Recharge].selectButton;

            //累计消费、累计每日消费
            pageList[(int)ActivityType.Consume].page = view.transform.Find("Center/ConsumePanel");
            pageList[(int)ActivityType.Consume].selectButton = view.transform.Find("Center/CommonBg/ButtonList/ConsumeButton").GetComponent<Button>();
            pageList[(int)ActivityType.Consume].page.gameObject.SetActive(false);
            // Like the recharge tab, the consume tab serves two activities and stays visible if
            // either type 7 or type 8 is present.
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 7 || c.type == 8; }))
            {
                pageList[(int)ActivityType.Consume].selectButton.gameObject.SetActive(false);
            }
            pageList[(int)ActivityType.DayConsume].page = pageList[(int)ActivityType.Consume].page;
            pageList[(int)ActivityType.DayConsume].selectButton = pageList[(int)ActivityType.Consume].selectButton;

            //首次充值
            pageList[(int)ActivityType.FirstRecharge].page = view.transform.Find("Center/FirstRechargePanel");
            pageList[(int)ActivityType.FirstRecharge].selectButton = view.transform.Find("Center/CommonBg/ButtonList/FirstRechargeButton").GetComponent<Button>();
            pageList[(int)ActivityType.FirstRecharge].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type==5; }))
            {
                pageList[(int)ActivityType.FirstRecharge].selectButton.gameObject.SetActive(false);
            }
            // The listeners read selectButton from pageList, so this call must come after every
            // entry above is filled.
            InitButtonEvent(view);
        }

        public void OnEnable(CustomView view)
        {
            // Each time the window is enabled it returns to the default tab, even if another tab
            // was chosen before; with no activities nothing is selected and every panel stays
            // hidden.
            if(defaultPage < ActivityType.Num)
            {
                SelectPage(defaultPage);
            }
            RefreshCurView(view, null);
        }

        /// <summary>
        /// Adds listeners without removing earlier ones, so it runs once, from Awake; a second call
        /// would attach every handler twice. Listeners go only on the five distinct buttons, which
        /// also cover the shared DayRecharge and DayConsume entries.
        /// </summary>
        private void InitButtonEvent(CustomView view)
        {
            pageList[(int)ActivityType.SevenDay].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.SevenDay); 
            });
            pageList[(int)ActivityType.Month].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Month); 
            });
            pageList[(int)ActivityType.Recharge].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Recharge); 
            });
            pageList[(int)ActivityType.Consume].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Consume); 
            });
            pageList[(int)ActivityType.FirstRecharge].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.FirstRecharge); 
            });

            Button closeButton = view.transform.Find("Center/CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab",true);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab",false);
            });
        }

        /// <summary>
        /// Does nothing when the requested entry is already current. Otherwise it hides the
        /// previous panel and its "Select" highlight child before showing the new ones, so at most
        /// one panel and one highlight are on at a time.
        /// </summary>
        public void SelectPage(ActivityType pageType)
        {
            if (curPage != pageList[(int)pageType])
            {
                if(curPage != null)
                {
                    curPage.page.gameObject.SetActive(false);
                    curPage.selectButton.transform.Find("Select").gameObject.SetActive(false);
                }
                curPage = pageList[(int)pageType];
                curPage.page.gameObject.SetActive(true);
                curPage.selectButton.transform.Find("Select").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Rebuilds the red-dot "Prompt" markers from scratch. All five are cleared, then a marker
        /// is turned on for each profile that has at least one award with status Normal, the status
        /// for which the page views offer a claim button.
        /// </summary>
        public void RefreshCurView(CustomView view, IMessage message)
        {
            pageList[(int)ActivityType.SevenDay].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[(int)ActivityType.Month].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[(int)ActivityType.Recharge].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[(int)ActivityType.FirstRecharge].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[(int)ActivityType.Consume].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            for (int i = 0; i < GameData.MainMenuStateData.ActivityProfiles.Length; i++)
            {
                int type = GameData.MainMenuStateData.ActivityProfiles[i].type;
                if (LANVAZAUtil.Exists<ActivityAwardData>(GameData.MainMenuStateData.ActivityProfiles[i].awardData, (ActivityAwardData c) => { return c.status == (int)AcitivyAwardStatus.Normal; }))
                {
                    // Turns the profile type back into an enum value with type - 1. For example, a
                    // type-8 profile gives (ActivityType)7, and both consume cases light the
                    // Consume button; types with no case light nothing.
                    switch ((ActivityType)(type - 1))
                    {
                        case ActivityType.SevenDay:
                            pageList[(int)ActivityType.SevenDay].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.Month:
                            pageList[(int)ActivityType.Month].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.DayRecharge:
                        case ActivityType.Recharge:
                            pageList[(int)ActivityType.Recharge].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.FirstRecharge:
                            pageList[(int)ActivityType.FirstRecharge].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.Consume:
                        case ActivityType.DayConsume:
                            pageList[(int)ActivityType.Consume].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a tab button with its panel; the DayRecharge and DayConsume entries hold the same
    /// objects as Recharge and Consume.
    /// </summary>
    public class ActivityPageInfo
    {
        public Button selectButton;
        public Transform page;
    }
}
