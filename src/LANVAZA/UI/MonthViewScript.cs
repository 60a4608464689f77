/*
 * Shows the monthly login calendar (config type 2). Awake clones one row per configured award from
 * a template and caches its child images and texts, and RefreshCurView fills each row from the
 * player's type-2 profile. Each row shows only the first reward of its award entry. Its status
 * decides whether the row is marked received, highlighted as claimable with a click handler, or
 * left plain. The header shows the profile's month and how many rows are received.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

namespace LANVAZA.UI{
    public class MonthViewScript{
        private List<MonthItem> monthItemList = new List<MonthItem>();

        private lanvaza_activity monthInfo;
        private lanvaza_activity_award[] awardInfos;

        private Transform itemTemp;

        /// <summary>
        /// Header texts: month shows monthData.month, and receivedNum shows the count of received
        /// rows from the last refresh.
        /// </summary>
        private Text month;
        private Text receivedNum;

        public MonthViewScript()
        {
        }

        public void Awake(CustomView view)
        {
            monthInfo = LANVAZAUtil.Find<lanvaza_activity>(ConfigData.Instance.lanvaza_activitys, (lanvaza_activity c) => { return c.type == 2; });
            awardInfos = ConfigData.Instance.lanvaza_activity_awards;
            itemTemp = view.transform.Find("ScrollView/Viewport/content/temp");
            month = view.transform.Find("Image/month").GetComponent<Text>();
            receivedNum = view.transform.Find("Image/num").GetComponent<Text>();
            for (int i = 0; i < monthInfo.awards.Length; i++)
            {
                monthItemList.Add(new MonthItem());
                Transform newItem = UnityEngine.Object.Instantiate<Transform>(itemTemp);
                newItem.SetParent(itemTemp.parent);
                newItem.localScale = itemTemp.localScale;
                newItem.gameObject.SetActive(true);
                monthItemList[i].ItemTransform = newItem;
                monthItemList[i].cur = newItem.Find("cur").GetComponent<Image>();
                monthItemList[i].num = newItem.Find("num").GetComponent<Text>();
                monthItemList[i].received = newItem.Find("recevied").GetComponent<Image>();
                monthItemList[i].vip = newItem.Find("vip").GetComponent<Image>();
                monthItemList[i].icon = newItem.Find("icon").GetComponent<Image>();
            }
        }

        public void OnEnable(CustomView view)
        {
            RefreshCurView(view, null);
        }

        public void RefreshCurView(CustomView view, IMessage message)
        {
            int receivedCount = 0;
            ActivityProfile monthData = LANVAZAUtil.Find<ActivityProfile>(GameData.MainMenuStateData.ActivityProfiles, (ActivityProfile c) => { return c.type == 2; });
            month.text = monthData.month.ToString();
            for (int i = 0; i < monthItemList.Count; i++)
            {
                // Row i matches the award config whose id is monthInfo.awards[i]; only awards[0]
                // of that entry is displayed.
                lanvaza_activity_award awardsInfo = LANVAZAUtil.Find<lanvaza_activity_award>(awardInfos, (lanvaza_activity_award c) => { return c.id == monthInfo.awards[i]; });
                LANVAZAUtil.SetMoneyIcon(monthItemList[i].icon, awardsInfo.awards[0].id);
                monthItemList[i].num.text = "x" + awardsInfo.awards[0].number;
                int status = LANVAZAUtil.Find<ActivityAwardData>(monthData.awardData, (ActivityAwardData c) => { return c.id == awardsInfo.id; }).status;
                // Markers and the click handler are cleared on every row before the status is
                // read, so a NotAchie row goes on to the next row with nothing shown and no
                // listener; the vip image is never turned on here.
                monthItemList[i].cur.gameObject.SetActive(false);
                monthItemList[i].vip.gameObject.SetActive(false);
                monthItemList[i].received.gameObject.SetActive(false);
                monthItemList[i].ItemTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                if (status == (int)AcitivyAwardStatus.NotAchie)
                {
                    continue;
                }
                else if (status == (int)AcitivyAwardStatus.Recevied)
                {
                    monthItemList[i].received.gameObject.SetActive(true);
                    // Counts received rows for the header; with five rows received, receivedNum
                    // shows 5.
                    receivedCount++;
                }
                else if (status == (int)AcitivyAwardStatus.Normal)
                {
                    monthItemList[i].cur.gameObject.SetActive(true);
                    monthItemList[i].ItemTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                    // awardsInfo is declared inside the loop, so each row's handler claims its own
                    // award.
                    monthItemList[i].ItemTransform.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        TcpSendMsgFunc.SendActivityGetAward(monthData.id, awardsInfo.id);
                    });
                }
                else if (status == (int)AcitivyAwardStatus.AbleRecevied)
                {
                }
            }
            receivedNum.text = receivedCount.ToString();
        }
    }

    public class MonthItem
    {
        public Transform ItemTransform;
        public Image cur;
        public Image vip;
        public Image received;
        public Image icon;
        public Text num;
    }
}
