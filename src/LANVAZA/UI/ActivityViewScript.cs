using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI{
    public class ActivityViewScript{
        private List<ActivityPageInfo> pageList = new List<ActivityPageInfo>();
        private ActivityType defaultPage = ActivityType.Num;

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
                if (LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == i + 1; }) && defaultPage >= ActivityType.Num)
                {
                    defaultPage = (ActivityType)i;
                }
            }
            pageList[0].page = view.transform.Find("Center/SevenDayPanel");
            pageList[0].selectButton = view.transform.Find("Center/CommonBg/ButtonList/SevenDayButton").GetComponent<Button>();
            pageList[0].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 1; }))
            {
                pageList[0].selectButton.gameObject.SetActive(false);
            }
            //连续登录满月
            pageList[1].page = view.transform.Find("Center/MonthPanel");
            pageList[1].selectButton = view.transform.Find("Center/CommonBg/ButtonList/MonthButton").GetComponent<Button>();
            pageList[1].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 2; }))
            {
                pageList[1].selectButton.gameObject.SetActive(false);
            }

            //累计充值
            pageList[3].page = view.transform.Find("Center/RechargePanel");
            pageList[3].selectButton = view.transform.Find("Center/CommonBg/ButtonList/RechargeButton").GetComponent<Button>();
            pageList[3].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 4 || c.type == 3; }))
            {
                pageList[3].selectButton.gameObject.SetActive(false);
            }
            //每日累计充值和累计充值
            pageList[2].page = pageList[3].page;
            pageList[2].selectButton = pageList[3].selectButton;

            //累计消费、累计每日消费
            pageList[6].page = view.transform.Find("Center/ConsumePanel");
            pageList[6].selectButton = view.transform.Find("Center/CommonBg/ButtonList/ConsumeButton").GetComponent<Button>();
            pageList[6].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 7 || c.type == 8; }))
            {
                pageList[6].selectButton.gameObject.SetActive(false);
            }
            pageList[7].page = pageList[6].page;
            pageList[7].selectButton = pageList[6].selectButton;

            //首次充值
            pageList[4].page = view.transform.Find("Center/FirstRechargePanel");
            pageList[4].selectButton = view.transform.Find("Center/CommonBg/ButtonList/FirstRechargeButton").GetComponent<Button>();
            pageList[4].page.gameObject.SetActive(false);
            if (!LANVAZAUtil.Exists<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type==5; }))
            {
                pageList[4].selectButton.gameObject.SetActive(false);
            }
            InitButtonEvent(view);
        }

        public void OnEnable(CustomView view)
        {
            if(defaultPage < ActivityType.Num)
            {
                SelectPage(defaultPage);
            }
            RefreshCurView(view, null);
        }

        private void InitButtonEvent(CustomView view)
        {
            pageList[0].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.SevenDay); 
            });
            pageList[1].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Month); 
            });
            pageList[3].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Recharge); 
            });
            pageList[6].selectButton.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                SelectPage(ActivityType.Consume); 
            });
            pageList[4].selectButton.onClick.AddListener(() => 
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

        public void RefreshCurView(CustomView view, IMessage message)
        {
            pageList[0].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[1].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[3].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[4].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            pageList[6].selectButton.transform.Find("Prompt").gameObject.SetActive(false);
            for (int i = 0; i < GameData.MainMenuStateData.ActivityProfiles.Length; i++)
            {
                int type = GameData.MainMenuStateData.ActivityProfiles[i].type;
                if (LANVAZAUtil.Exists<ActivityAwardData>(GameData.MainMenuStateData.ActivityProfiles[i].awardData, (ActivityAwardData c) => { return c.status == (int)AcitivyAwardStatus.Normal; }))
                {
                    switch ((ActivityType)(type - 1))
                    {
                        case ActivityType.SevenDay:
                            pageList[0].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.Month:
                            pageList[1].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.DayRecharge:
                        case ActivityType.Recharge:
                            pageList[3].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.FirstRecharge:
                            pageList[4].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                        case ActivityType.Consume:
                        case ActivityType.DayConsume:
                            pageList[6].selectButton.transform.Find("Prompt").gameObject.SetActive(true);
                            break;
                    }
                }
            }
        }
    }

    public class ActivityPageInfo
    {
        public Button selectButton;
        public Transform page;
    }
}
