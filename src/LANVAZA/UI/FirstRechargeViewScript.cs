/*
 * Shows the first-recharge activity (config type 5), whose rewards come from the first award id in
 * its config. Awake clones one icon per reward from a template. Each RefreshCurView rewires two
 * buttons and shows at most one of them, chosen by the status of the profile's first award entry.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI{
    public class FirstRechargeViewScript{
        private lanvaza_activity firstRechargeInfo;
        private lanvaza_activity_award[] awardInfos;
        private Transform tempAward;

        public FirstRechargeViewScript()
        {
        }

        public void Awake(CustomView view)
        {
            firstRechargeInfo = LANVAZAUtil.Find<lanvaza_activity>(ConfigData.Instance.lanvaza_activitys, (lanvaza_activity c) => { return c.type == 5; });
            awardInfos = ConfigData.Instance.lanvaza_activity_awards;
            tempAward = view.transform.Find("awards/temp");
            // Only awards[0] is read, so this page shows a single reward bundle; each reward gets
            // an icon but no amount.
            lanvaza_activity_award awardInfo = LANVAZAUtil.Find(awardInfos, (lanvaza_activity_award c) => { return c.id == firstRechargeInfo.awards[0]; });
            for (int i =0; i < awardInfo.awards.Length; i++)
            {
                Transform award = UnityEngine.Object.Instantiate<Transform>(tempAward);
                award.parent = tempAward.parent;
                award.localScale = tempAward.localScale;
                award.gameObject.SetActive(true);
                LANVAZAUtil.SetMoneyIcon(award.Find("icon").GetComponent<Image>(), awardInfo.awards[i].id);
            }
        }

        public void OnEnable(CustomView view)
        {
            RefreshCurView(view, null);
        }

        public void RefreshCurView(CustomView view, IMessage message)
        {
            ActivityProfile firstRechargeData = LANVAZAUtil.Find<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 5; });

            Button RechargeButton = view.transform.Find("RechargeButton").GetComponent<Button>();
            // Both buttons are rewired on every refresh, with old listeners cleared first, so a
            // click runs only one handler.
            RechargeButton.onClick.RemoveAllListeners();
            RechargeButton.onClick.AddListener(()=> 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab", false);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Diamond);
            });
            Button ReceivedButton = view.transform.Find("RecivedButton").GetComponent<Button>();
            ReceivedButton.onClick.RemoveAllListeners();
            ReceivedButton.onClick.AddListener(()=> 
            {
                AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                // The claim uses awardData[0], the same entry whose status decides which button is
                // shown below.
                TcpSendMsgFunc.SendActivityGetAward(firstRechargeData.id, firstRechargeData.awardData[0].id);
            });

            // Both buttons start hidden: NotAchie shows the recharge button, Normal shows the
            // claim button, and any other status leaves both hidden.
            RechargeButton.gameObject.SetActive(false);
            ReceivedButton.gameObject.SetActive(false);

            if (firstRechargeData.awardData[0].status == (int)AcitivyAwardStatus.NotAchie)
            {
                RechargeButton.gameObject.SetActive(true);
            }
            else if (firstRechargeData.awardData[0].status == (int)AcitivyAwardStatus.Normal)
            {
                ReceivedButton.gameObject.SetActive(true);
            }
        }
    }
}
