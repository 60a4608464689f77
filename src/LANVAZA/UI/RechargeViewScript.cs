/*
 * Builds and refreshes the recharge reward list. It holds one row per configured award of the type
 * 4 activity, measured against the player's total recharge, followed by one row per award of the
 * type 3 activity, measured against the day recharge. Awake clones the template row once per award
 * and caches each row's children. RefreshCurView runs on enable and as a message handler, and
 * fills in rewards, progress and claim status from the activity profiles. Row i of each list
 * matches awards[i] of its activity.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class RechargeViewScript
    {
        private lanvaza_activity rechargeInfo;
        private lanvaza_activity_award[] awardInfos;
        private lanvaza_activity dayRechargeInfo;
        /// <summary>
        /// Template row; every row is a clone of it placed under the same content parent and
        /// activated.
        /// </summary>
        private Transform itemTemp;

        private List<RechargeItem> rechargeItemList = new List<RechargeItem>();
        private List<RechargeItem> dayRechargeItemList = new List<RechargeItem>();
        public void Awake(CustomView view)
        {
            rechargeInfo = ConfigData.Instance.lanvaza_activitys.Find(c => c.type == 4);
            dayRechargeInfo = ConfigData.Instance.lanvaza_activitys.Find(c => c.type == 3);
            awardInfos = ConfigData.Instance.lanvaza_activity_awards;
            itemTemp = view.transform.Find("ScrollView/Viewport/content/temp");
            InitItem(rechargeInfo, rechargeItemList);
            InitItem(dayRechargeInfo, dayRechargeItemList);
        }

        public void InitItem(lanvaza_activity info, List<RechargeItem> itemList)
        {
            // Rows are indexed from 0, so itemList must be empty when this is called. The type 4
            // rows are added to the content before the type 3 rows.
            for (int i = 0; i < info.awards.Length; i++)
            {
                itemList.Add(new RechargeItem());
                Transform newItem = GameObject.Instantiate(itemTemp);
                // SetParent keeps the world position by default, so the local scale is copied back
                // from the template afterwards.
                newItem.SetParent(itemTemp.parent);
                newItem.localScale = itemTemp.localScale;
                newItem.gameObject.SetActive(true);
                itemList[i].ItemTransform = newItem;
            }
            // A second pass caches each row's children for RefreshItem.
            for (int j = 0; j < itemList.Count; j++)
            {
                itemList[j].finish = itemList[j].ItemTransform.Find("finish").GetComponent<Image>();
                itemList[j].normal = itemList[j].ItemTransform.Find("normal").GetComponent<Image>();
                itemList[j].received = itemList[j].ItemTransform.Find("received").GetComponent<Image>();
                itemList[j].awards = itemList[j].ItemTransform.Find("award");
                itemList[j].title = itemList[j].ItemTransform.Find("title").GetComponent<Text>();
                itemList[j].slider = itemList[j].ItemTransform.Find("Slider").GetComponent<Slider>();
                itemList[j].sliderText = itemList[j].slider.transform.Find("Text").GetComponent<Text>();
            }
        }

        public void OnEnable(CustomView view)
        {
            RefreshCurView(view, null);
        }
        public void RefreshCurView(CustomView view, IMessage message)
        {
            ActivityProfile rechargeData = GameData.MainMenuStateData.ActivityProfiles.Find(c => c.type == 4);
            ActivityProfile dayRechargeData = GameData.MainMenuStateData.ActivityProfiles.Find(c => c.type == 3);
            RefreshItem(rechargeData, rechargeInfo, rechargeItemList, SingletonPtr<ProfileData>.Instance.ProfilePlayer.total_recharge);
            RefreshItem(dayRechargeData, dayRechargeInfo, dayRechargeItemList, SingletonPtr<ProfileData>.Instance.ProfilePlayer.day_recharge.value);
        }
        public void RefreshItem(ActivityProfile activityData, lanvaza_activity info, List<RechargeItem> itemList, int condition_process)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                lanvaza_activity_award awardsInfo = awardInfos.Find(c => c.id == info.awards[i]);
                for (int j = 0; j < awardsInfo.awards.Length; j++)
                {
                    // Reward slots are children named 1, 2, ... under award. One slot is enabled
                    // per configured reward, so a row needs at least that many slots.
                    Transform awardSlot = itemList[i].awards.Find((j+1).ToString());
                    awardSlot.gameObject.SetActive(true);
                    LANVAZAUtil.SetMoneyIcon(awardSlot.Find("icon").GetComponent<Image>(), awardsInfo.awards[j].id);
                    awardSlot.Find("num").GetComponent<Text>().text ="x " + awardsInfo.awards[j].number;
                }
                itemList[i].title.text = awardsInfo.content;
                // A zero condition skips the slider update, leaving its previous value.
                if (awardsInfo.condition!=0)
                {
                    // The Slider clamps the value to its range, so progress past the goal shows as
                    // full.
                    itemList[i].slider.value = (float)condition_process/(float)awardsInfo.condition;
                }
                // The label caps progress at the goal, so 1500 against 1000 reads 1000/1000.
                itemList[i].sliderText.text = (condition_process > awardsInfo.condition?awardsInfo.condition:condition_process) + "/" +awardsInfo.condition;

                // The claim state comes from the profile entry matched by award id, not from the
                // progress value.
                ActivityAwardData awardData = activityData.awardData.Find(c => c.id == awardsInfo.id);
                int status = awardData.status;
                // All three state images are hidden first, so a reused row shows only its current
                // state.
                itemList[i].finish.gameObject.SetActive(false);
                itemList[i].normal.gameObject.SetActive(false);
                itemList[i].received.gameObject.SetActive(false);
                if (status == (int)AcitivyAwardStatus.NotAchie)
                {
                    itemList[i].normal.gameObject.SetActive(true);
                    // Listeners are cleared before one is added, so repeated refreshes do not
                    // stack handlers.
                    itemList[i].normal.transform.Find("Goto").GetComponent<Button>().onClick.RemoveAllListeners();
                    // NotAchie: the button closes the activity window, opens the store and
                    // switches it to the Diamond page.
                    itemList[i].normal.transform.Find("Goto").GetComponent<Button>().onClick.AddListener(delegate
                    {
                        Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab", false);
                        Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);
                        Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Diamond);
                    });
                }
                else if (status == (int)AcitivyAwardStatus.Recevied)
                {
                    // Both Recevied and AbleRecevied show the received image.
                    itemList[i].received.gameObject.SetActive(true);
                }
                else if (status == (int)AcitivyAwardStatus.Normal)
                {
                    itemList[i].finish.gameObject.SetActive(true);
                    itemList[i].finish.transform.Find("receive").GetComponent<Button>().onClick.RemoveAllListeners();
                    // Normal: the button sends a claim for this activity and award. awardsInfo is
                    // declared inside the loop, so each handler keeps its own row's award.
                    itemList[i].finish.transform.Find("receive").GetComponent<Button>().onClick.AddListener(delegate
                    {
                        Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        TcpSendMsgFunc.SendActivityGetAward(activityData.id,awardsInfo.id);
                    });
                }
                else if (status == (int)AcitivyAwardStatus.AbleRecevied)
                {
                    itemList[i].received.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Cached child references for one cloned recharge row.
    /// </summary>
    public class RechargeItem
    {
        public Transform ItemTransform;
        public Image finish;
        public Image normal;
        public Image received;
        public Transform awards;
        public Text title;

        public Slider slider;
        public Text sliderText;
    }
}
