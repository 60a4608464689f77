/*
 * Shows the seven login reward rows of the type 1 activity. Awake binds the fixed children login1
 * to login7 and caches their images. RefreshCurView runs on enable and as a message handler: it
 * fills each row's rewards from the config's awards[i] and picks the row's background and badge
 * from the award status in the profile. Only rows in the Normal state keep a click handler, which
 * sends the claim request.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class SevenDayViewScript
    {
        private lanvaza_activity sevenDayInfo;
        private lanvaza_activity_award[] awardInfos;

        private List<SevenDayItem> dayItemList = new List<SevenDayItem>();
        
        public void Awake(CustomView view)
        {
            sevenDayInfo = ConfigData.Instance.lanvaza_activitys.Find(c => c.type == 1);
            awardInfos = ConfigData.Instance.lanvaza_activity_awards;
            // The row count is fixed at seven, so the activity config must list at least seven
            // awards.
            for (int i = 0; i < 7; i++)
            {
                dayItemList.Add(new SevenDayItem());
                dayItemList[i].ItemTransform = view.transform.Find("login" + (i + 1));
            }
            for (int j = 0; j < dayItemList.Count; j++)
            {
                dayItemList[j].blue = dayItemList[j].ItemTransform.Find("blueBg").GetComponent<Image>();
                dayItemList[j].grid = dayItemList[j].ItemTransform.Find("gridBg").GetComponent<Image>();
                dayItemList[j].yellow = dayItemList[j].ItemTransform.Find("yellowBg").GetComponent<Image>();
                dayItemList[j].awards = dayItemList[j].ItemTransform.Find("award");
                dayItemList[j].received = dayItemList[j].ItemTransform.Find("received").GetComponent<Image>();
                dayItemList[j].outTime = dayItemList[j].ItemTransform.Find("outTime").GetComponent<Image>();
            }
        }
        
        public void OnEnable(CustomView view)
        {
            RefreshCurView(view, null);
        }
        public void RefreshCurView(CustomView view, IMessage message)
        {
            ActivityProfile sevenDayData = GameData.MainMenuStateData.ActivityProfiles.Find(c => c.type == 1);
            for (int i = 0; i < dayItemList.Count; i++)
            {
                // Row i always shows awards[i] of the activity, so the config order sets the day
                // order.
                lanvaza_activity_award awardsInfo = awardInfos.Find(c => c.id == sevenDayInfo.awards[i]);
                for (int j = 0; j < awardsInfo.awards.Length; j++)
                {
                    // Reward slots are children named 1, 2, ... under award, and one slot is
                    // enabled per reward.
                    Transform awardSlot = dayItemList[i].awards.Find((j+1).ToString());
                    awardSlot.gameObject.SetActive(true);
                    LANVAZAUtil.SetMoneyIcon(awardSlot.Find("icon").GetComponent<Image>(), awardsInfo.awards[j].id);
                    awardSlot.Find("num").GetComponent<Text>().text ="x " + awardsInfo.awards[j].number;
                }

                ActivityAwardData awardData = sevenDayData.awardData.Find(c => c.id == awardsInfo.id);
                int status = awardData.status;
                // Every state element is hidden and every listener removed first. A reused row
                // then shows only its current state and stays clickable only in the Normal state.
                dayItemList[i].blue.gameObject.SetActive(false);
                dayItemList[i].grid.gameObject.SetActive(false);
                dayItemList[i].yellow.gameObject.SetActive(false);
                dayItemList[i].outTime.gameObject.SetActive(false);
                dayItemList[i].received.gameObject.SetActive(false);
                dayItemList[i].ItemTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                if (status == (int)AcitivyAwardStatus.NotAchie)
                {
                    dayItemList[i].blue.gameObject.SetActive(true);
                }
                else if (status == (int)AcitivyAwardStatus.Recevied)
                {
                    // Recevied: grid background with the received badge.
                    dayItemList[i].grid.gameObject.SetActive(true);
                    dayItemList[i].received.gameObject.SetActive(true);
                }
                else if (status == (int)AcitivyAwardStatus.Normal)
                {
                    // Normal: yellow background, and the whole row sends the claim. awardsInfo is
                    // declared per iteration, so each handler claims its own day.
                    dayItemList[i].yellow.gameObject.SetActive(true);
                    dayItemList[i].ItemTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                    dayItemList[i].ItemTransform.GetComponent<Button>().onClick.AddListener(delegate
                    {
                        Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        TcpSendMsgFunc.SendActivityGetAward(sevenDayData.id, awardsInfo.id);
                    });
                }
                else if (status == (int)AcitivyAwardStatus.AbleRecevied)
                {
                    // AbleRecevied: grid background with the outTime badge.
                    dayItemList[i].grid.gameObject.SetActive(true);
                    dayItemList[i].outTime.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Cached child references for one login day row.
    /// </summary>
    public class SevenDayItem
    {
        public Transform ItemTransform;
        public Image blue;
        public Image grid;
        public Image yellow;
        public Transform awards;
        public Image received;
        public Image outTime;
    }
}
