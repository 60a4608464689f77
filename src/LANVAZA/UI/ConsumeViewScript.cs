/*
 * Shows the consume reward lists: one row per award of the type-7 activity and one per award of
 * the type-8 activity, each cloned from a single template row. Awake builds the rows and caches
 * their parts. Each RefreshCurView fills the rows from the player's activity profiles, using
 * consume_diamond as progress for the first list and day_diamond.value for the second. Every row
 * shows one of three states, with a button that either opens the store or sends a claim request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI{
    public class ConsumeViewScript{
        /// <summary>
        /// The type-7 and type-8 rows share one content parent; SetParent appends, so all type-7
        /// rows come before the type-8 ones.
        /// </summary>
        private List<ConsumeItem> ConsumeItemList = new List<ConsumeItem>();
        private List<ConsumeItem> dayConsumeItemList = new List<ConsumeItem>();

        private lanvaza_activity consumeInfo;
        private lanvaza_activity_award[] awardInfos;
        private lanvaza_activity dayconsumeInfo;

        private Transform itemTemp;

        public ConsumeViewScript()
        {
        }

        public void Awake(CustomView view)
        {
            consumeInfo = LANVAZAUtil.Find<lanvaza_activity>(ConfigData.Instance.lanvaza_activitys, (lanvaza_activity c) => { return c.type == 7; });
            dayconsumeInfo = LANVAZAUtil.Find<lanvaza_activity>(ConfigData.Instance.lanvaza_activitys, (lanvaza_activity c) => { return c.type == 8; });
            awardInfos = ConfigData.Instance.lanvaza_activity_awards;
            itemTemp = view.transform.Find("ScrollView/Viewport/content/temp");
            InitItem(consumeInfo, ConsumeItemList);
            InitItem(dayconsumeInfo, dayConsumeItemList);
        }

        /// <summary>
        /// Expects itemList to be empty, because each new row is stored and then read back at index
        /// i. Only the clones are activated; the template itself is left as it was.
        /// </summary>
        public void InitItem(lanvaza_activity info,List<ConsumeItem> itemList)
        {
            for (int i = 0; i < info.awards.Length; i++)
            {
                itemList.Add(new ConsumeItem());
                Transform newItem = UnityEngine.Object.Instantiate<Transform>(itemTemp);
                newItem.SetParent(itemTemp.parent);
                newItem.localScale = itemTemp.localScale;
                newItem.gameObject.SetActive(true);
                itemList[i].ItemTransform = newItem;
            }
            // Caches the child components each row needs, so RefreshItem does not search for them
            // again.
            for (int i =0; i < itemList.Count; i++)
            {
                itemList[i].finish = itemList[i].ItemTransform.Find("finish").GetComponent<Image>();
                itemList[i].normal = itemList[i].ItemTransform.Find("normal").GetComponent<Image>();
                itemList[i].received = itemList[i].ItemTransform.Find("received").GetComponent<Image>();
                itemList[i].awards = itemList[i].ItemTransform.Find("award");
                itemList[i].title = itemList[i].ItemTransform.Find("title").GetComponent<Text>();
                itemList[i].slider = itemList[i].ItemTransform.Find("Slider").GetComponent<Slider>();
                itemList[i].sliderText = itemList[i].slider.transform.Find("Text").GetComponent<Text>();
            }
        }

        public void OnEnable(CustomView view)
        {
            RefreshCurView(view, null);
        }

        public void RefreshCurView(CustomView view, IMessage message)
        {
            ActivityProfile consumeData = LANVAZAUtil.Find<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 7; });
            ActivityProfile dayConsumeData = LANVAZAUtil.Find<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 8; });
            RefreshItem(consumeData, consumeInfo, ConsumeItemList, ProfileData.Instance.ProfilePlayer.consume_diamond);
            RefreshItem(dayConsumeData, dayconsumeInfo, dayConsumeItemList, ProfileData.Instance.ProfilePlayer.day_diamond.value);
        }

        /// <summary>
        /// Rows line up with info.awards by index: row i shows the award config whose id equals
        /// info.awards[i], and its status comes from the award entry with the same id in
        /// activityData.
        /// </summary>
        public void RefreshItem(ActivityProfile activityData,lanvaza_activity info,List<ConsumeItem> itemList,int condition_process)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                lanvaza_activity_award awardsInfo = LANVAZAUtil.Find<lanvaza_activity_award>(awardInfos, (lanvaza_activity_award c) => { return c.id == info.awards[i]; });
                for (int j =0; j < awardsInfo.awards.Length; j++)
                {
                    // Reward slots are children named 1, 2, 3 and so on, so reward j fills the
                    // child named j + 1; slots beyond the reward count are not touched.
                    Transform item = itemList[i].awards.Find((j + 1).ToString());
                    item.gameObject.SetActive(true);
                    LANVAZAUtil.SetMoneyIcon(item.Find("icon").GetComponent<Image>(), awardsInfo.awards[j].id);
                    item.Find("num").GetComponent<Text>().text = "x " + awardsInfo.awards[j].number.ToString();
                }
                itemList[i].title.text = awardsInfo.content;
                // A zero condition would mean dividing by zero, so in that case the slider keeps
                // its previous value; with condition 200 and progress 50 it gets 0.25.
                if (awardsInfo.condition != 0)
                {
                    itemList[i].slider.value = (float)condition_process / (float)awardsInfo.condition;
                }

                // The label caps progress at the condition: progress 350 against condition 200
                // reads 200/200, and progress 50 reads 50/200.
                itemList[i].sliderText.text = (condition_process>awardsInfo.condition?awardsInfo.condition:condition_process).ToString()+"/"+ awardsInfo.condition.ToString();
                int status = LANVAZAUtil.Find<ActivityAwardData>(activityData.awardData, (ActivityAwardData c)=> { return c.id == awardsInfo.id; }).status;
                // All three state images are hidden before one is shown, so a row that is
                // refreshed again never keeps its old state.
                itemList[i].finish.gameObject.SetActive(false);
                itemList[i].normal.gameObject.SetActive(false);
                itemList[i].received.gameObject.SetActive(false);
                itemList[i].awards.gameObject.SetActive(true);
                if (status == (int)AcitivyAwardStatus.NotAchie)
                {
                    itemList[i].normal.gameObject.SetActive(true);
                    // Listeners are cleared first because this runs on every refresh; without
                    // that, each refresh would stack another store-opening handler.
                    itemList[i].normal.transform.Find("Goto").GetComponent<Button>().onClick.RemoveAllListeners();
                    itemList[i].normal.transform.Find("Goto").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Activity/Resources/Activity/UI_Activity.prefab", false);
                        UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);
                        Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Gold);
                    });
                }
                else if(status == (int)AcitivyAwardStatus.Recevied)
                {
                    // Recevied and AbleRecevied both show the received image, with no button.
                    itemList[i].received.gameObject.SetActive(true);
                }
                else if(status == (int)AcitivyAwardStatus.Normal)
                {
                    itemList[i].finish.gameObject.SetActive(true);
                    itemList[i].finish.transform.Find("receive").GetComponent<Button>().onClick.RemoveAllListeners();
                    // awardsInfo is declared inside the loop, so each closure keeps its own row's
                    // award; the claim sends the activity id together with that award id.
                    itemList[i].finish.transform.Find("receive").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        TcpSendMsgFunc.SendActivityGetAward(activityData.id, awardsInfo.id);
                    });
                }
                else if(status == (int)AcitivyAwardStatus.AbleRecevied)
                {
                    itemList[i].received.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Cached references for one cloned reward row, filled by InitItem.
    /// </summary>
    public class ConsumeItem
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
