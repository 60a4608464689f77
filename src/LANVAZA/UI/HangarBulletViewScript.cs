/*
 * Builds the hangar's bullet list for one aircraft and keeps a preview, description and stat panel
 * in step with the chosen entry. RefreshBulletPanel reads an aircraft index from the message and
 * collects that aircraft's bullet configs. It resolves widgets through
 * SetLocalComponentAndTransform, then fills one list item per bullet with a name, an icon and a
 * Use or Buy button, chosen from what ProfileData holds. Choosing an item goes through
 * SelectBullet, which moves the highlight and calls SetPreView and SetContext. Use and Buy clicks
 * send requests through TcpSendMsgFunc, and curSelectBullet and curUseBullet carry the highlighted
 * item and the equipped item's Use button between calls.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using GameFramework;

namespace LANVAZA.UI
{
    public class HangarBulletViewScript
    {
        private Transform bulletPanel;
        private Image bulletPreview;
        private Transform bulletDefaultItem;
        /// <summary>
        /// The "select" child of the highlighted item; SelectBullet hides the previous one before
        /// showing a new one.
        /// </summary>
        private Transform curSelectBullet;
        /// <summary>
        /// The disabled Use button of the bullet an owned aircraft has equipped; unlike
        /// curSelectBullet it is not reset on refresh, so it can point into a list built by an
        /// earlier call.
        /// </summary>
        private Transform curUseBullet;
        private Text descriptionText;

        /// <summary>
        /// Element 0 is the template item found in SetLocalComponentAndTransform; the same order is
        /// used to index bulletConfigList.
        /// </summary>
        private List<Transform> bulletItemsList = new List<Transform>();
        /// <summary>
        /// Stat rows taken from children named "0", "1", ... in name order; SetContext fills them
        /// from the front.
        /// </summary>
        private List<Transform> propertyList = new List<Transform>();
        //构造函数
        public HangarBulletViewScript()
        {
        }

        //初始化脚本
        public void Start(CustomView view)
        {
            //获取脚本挂载组件Transform
            SetLocalComponentAndTransform(view);
        }

        /// <summary>
        /// Rebuilds every item from config and profile data, so it has to run again after a buy or
        /// equip changes the profile.
        /// </summary>
        public void RefreshBulletPanel(CustomView view, IMessage message)
        {
            //获取飞机Id
            int index = (int)message.Body;
            // The message body is a position in lanvaza_aircrafts, not an aircraft id; the id is
            // read from that entry.
            int aircraftId = SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts[index].id;
            lanvaza_aircraft_bullet[] bulletConfigList = Array.FindAll(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_bullets, c => c.aircraft_id == aircraftId);

            //获取组件
            SetLocalComponentAndTransform(view);
            //初始化菜单栏
            ZFXDUIUtil.InitPanelCount(ref bulletItemsList, bulletConfigList, bulletDefaultItem);
            // Cleared so that the first equipped bullet found below, or else the first item, gets
            // the highlight.
            curSelectBullet = null;
            //设置Item内容
            for (int i = 0; i < bulletConfigList.Length; i++)
            {
                Image icon = bulletItemsList[i].transform.Find("icon/Image").GetComponent<Image>();
                Text textName = bulletItemsList[i].transform.Find("Text").GetComponent<Text>();
                Transform greenTipImage = bulletItemsList[i].transform.Find("greenTip");
                Transform redTipImage = bulletItemsList[i].transform.Find("redTip");
                Button buy = bulletItemsList[i].transform.Find("BuyButton").GetComponent<Button>();
                Button use = bulletItemsList[i].transform.Find("UseButton").GetComponent<Button>();
                Button itemButton = bulletItemsList[i].GetComponent<Button>();
                Image moneyIcon = bulletItemsList[i].Find("BuyButton/Money/icon").GetComponent<Image>();
                Text moneyValue = bulletItemsList[i].Find("BuyButton/Money/Num").GetComponent<Text>();
                Transform selectPanel = bulletItemsList[i].Find("select");
                // The goods entry whose item_id matches the bullet id supplies the icon asset,
                // price and confirmation text.
                lanvaza_goods goodsInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c=>c.item_id == bulletConfigList[i].id);
                itemButton.onClick.RemoveAllListeners();
                itemButton.onClick.AddListener(() =>
                {
                    Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                    // The handler cannot use i, because a C# for loop has one shared variable and
                    // by click time it holds the final count; the index is found instead by
                    // matching the clicked object against bulletItemsList.
                    Transform curItem = EventSystem.current.currentSelectedGameObject.transform;
                    for (int j = 0; j < bulletItemsList.Count; j++)
                    {
                        if (bulletItemsList[j] == curItem)
                        {
                            Debug.Log("select bullet " + j);
                            SelectBullet(j, bulletConfigList[j].id);
                            break;
                        }
                    }
                });
                //name
                textName.text = bulletConfigList[i].name;
                //icon
                LANVAZAUtil.SetGoodsIcon(icon, goodsInfo.asset);
                //button;Use、Buy
                use.onClick.RemoveAllListeners();
                buy.onClick.RemoveAllListeners();
                //Tip
                greenTipImage.gameObject.SetActive(false);
                redTipImage.gameObject.SetActive(false);
                //Button
                use.gameObject.SetActive(false);
                buy.gameObject.SetActive(false);
                // Every item's highlight is hidden here, so only SelectBullet turns one back on.
                selectPanel.gameObject.SetActive(false);
                use.transform.Find("Used").gameObject.SetActive(false);
                use.transform.Find("Has").gameObject.SetActive(false);
                //判断内购物品列表是否为空
                if (SingletonPtr<ProfileData>.Instance.ProfileBullet != null && Array.Find(SingletonPtr<ProfileData>.Instance.ProfileBullet, (c) => { return c == bulletConfigList[i].id; }) != 0)
                {
                    // Owned and equipped means some profile aircraft has this bullet as its
                    // bullet_id; that item shows "Used" with a disabled Use button.
                    if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => { return c.bullet_id == bulletConfigList[i].id; }) != null)
                    {
                        //判断是否是第一次进入panel
                        if (curSelectBullet == null)
                        {
                            // An equipped bullet is preselected, but only while nothing else is
                            // highlighted in this refresh.
                            SelectBullet(i, bulletConfigList[i].id);
                        }
                        //判断是否使用过皮肤
                        if (curUseBullet == null)
                        {
                            curUseBullet = use.transform;
                        }
                        else
                        {
                            // The earlier equipped button is made usable again before it is
                            // replaced.
                            curUseBullet.GetComponent<Button>().interactable = true;
                            curUseBullet = use.transform;
                        }

                        use.interactable = false;
                        use.transform.Find("Used").gameObject.SetActive(true);
                    }
                    else
                    {
                        // Owned but not equipped: shows "Has" and the Use button sends an equip
                        // request for this aircraft.
                        use.onClick.RemoveAllListeners();
                        use.transform.Find("Has").gameObject.SetActive(true);
                        use.onClick.AddListener(() =>
                        {
                            Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                            // The Use button is a direct child of the item, so its parent is the
                            // item transform.
                            Transform curItem = EventSystem.current.currentSelectedGameObject.transform.parent;
                            // This expects each item's sibling index to equal its position in
                            // bulletItemsList and bulletConfigList.
                            int curItemIndex = Array.Find(bulletItemsList.ToArray(), c => c == curItem).GetSiblingIndex();
                            TcpSendMsgFunc.SendAircraftUseBullet(aircraftId, bulletConfigList[curItemIndex].id);
                        });
                    }
                    greenTipImage.gameObject.SetActive(true);
                    use.gameObject.SetActive(true);
                }
                else
                {
                    // Buying is enabled only when the profile owns the aircraft the bullet belongs
                    // to.
                    if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => c.id == bulletConfigList[i].aircraft_id) == null) buy.interactable = false;
                    else buy.interactable = true;
                    redTipImage.gameObject.SetActive(true);
                    buy.gameObject.SetActive(true);
                    LANVAZAUtil.SetMoneyIcon(moneyIcon, goodsInfo.money_type);
                    moneyValue.text = goodsInfo.money_number.ToString();
                    buy.onClick.RemoveAllListeners();
                    buy.onClick.AddListener(() =>
                    {
                        Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                        Transform curItem = EventSystem.current.currentSelectedGameObject.transform.parent;
                        int curItemIndex = Array.Find(bulletItemsList.ToArray(), c => c == curItem).GetSiblingIndex();
                        //检查是否已购买飞机
                        if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => c.id == bulletConfigList[curItemIndex].aircraft_id) == null)
                        {
                            Singleton<UIManager>.Instance.OpenMessageBox("请先购买飞机", "confirm", () => {
                                Singleton<UIManager>.Instance.CloseMessageBox();
                            }, string.Empty, null);
                        }
                        else
                        {
                            lanvaza_goods curGoodsInfo = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.item_id == bulletConfigList[curItemIndex].id);
                            // Opens a confirm box with the goods entry's confirmation text; the
                            // buy request is sent only from its confirm callback.
                            Singleton<UIManager>.Instance.OpenMessageBox(curGoodsInfo.confirm_agin_content, "confirm", () => {
                                TcpSendMsgFunc.SendAircraftBuyBullet(bulletConfigList[curItemIndex].id);
                                Singleton<UIManager>.Instance.CloseMessageBox();
                            }, "取消", () => {
                                Singleton<UIManager>.Instance.CloseMessageBox();
                            });
                        }
                    });
                }
                // On the last item, if no equipped bullet claimed the highlight, the first item is
                // selected; with an empty config list the loop never runs and nothing is selected.
                if (curSelectBullet == null && i == bulletConfigList.Length - 1)
                {
                    if(bulletItemsList[0] != null) SelectBullet(0, bulletConfigList[0].id);
                }

            }


        }

        //获取脚本挂载组件Transform
        private void SetLocalComponentAndTransform(CustomView view)
        {
            // Widgets are looked up only once; later calls reuse the cached references because
            // bulletPanel is already set.
            if (bulletPanel == null)
            {
                bulletPanel = view.transform.Find("Bullet");
                bulletPreview = bulletPanel.Find("PropertyBg/Model/bullet").GetComponent<Image>();
                bulletDefaultItem = bulletPanel.Find("ScrollView/Viewport/Bullets/Bullet0");
                // The template item goes into the list as its first entry, so InitPanelCount can
                // start from it.
                bulletItemsList.Add(bulletDefaultItem);
                descriptionText = bulletPanel.Find("PropertyBg/DescriptionBg/Description").GetComponent<Text>();
                Transform propertyPanel = bulletPanel.Find("PropertyBg/DescriptionBg/property");
                // Row i is looked up by the child name i, so the rows must be named 0 up to the
                // child count minus one.
                for (int i = 0; i < propertyPanel.GetChildCount(); i++)
                {
                    propertyList.Add(propertyPanel.Find(i.ToString()));
                }
            }
        }
        //选择使用皮肤框
        private void SelectBullet(int itemIndex,int bulletId)
        {
            if (curSelectBullet != null)
            {
                curSelectBullet.gameObject.SetActive(false);
            }
            curSelectBullet = bulletItemsList[itemIndex].Find("select");
            curSelectBullet.gameObject.SetActive(true);
            // The goods entry for bulletId gives the preview icon; its item_id is passed to
            // SetContext as the bullet id.
            lanvaza_goods goodsInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.item_id == bulletId);
            SetPreView(goodsInfo);
            SetContext(goodsInfo.item_id);
        }

        private void SetPreView(lanvaza_goods goodsInfo)
        {
            LANVAZAUtil.SetGoodsIcon(bulletPreview, goodsInfo.asset);
        }
        private void SetContext(int bulletId)
        {
            // Description and stats come from the bullet config entry whose id matches.
            lanvaza_aircraft_bullet bulletInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_bullets, c => c.id == bulletId);
            descriptionText.text = bulletInfo.context;
            // All rows are hidden first, so rows used by an earlier bullet do not remain visible.
            for(int i = 0; i < propertyList.Count; i++)
            {
                propertyList[i].gameObject.SetActive(false);
            }
            // Rows are filled in the order att, crit, movedistance, movespeed, and stats at zero
            // or below are skipped. With att 0, crit 5 and movespeed 3, row 0 shows crit +5 and
            // row 1 shows movespeed +3.
            int propertyIndex = 0;
            if (bulletInfo.att > 0)
            {
                propertyList[propertyIndex].Find("type").GetComponent<Text>().text = "攻击";
                propertyList[propertyIndex].Find("value").GetComponent<Text>().text = "+" + bulletInfo.att.ToString();
                propertyList[propertyIndex].gameObject.SetActive(true);
                propertyIndex += 1;
            }
            if (bulletInfo.crit > 0)
            {
                propertyList[propertyIndex].Find("type").GetComponent<Text>().text = "暴击";
                propertyList[propertyIndex].Find("value").GetComponent<Text>().text = "+" + bulletInfo.crit.ToString();
                propertyList[propertyIndex].gameObject.SetActive(true);
                propertyIndex += 1;
            }
            if (bulletInfo.movedistance > 0)
            {
                propertyList[propertyIndex].Find("type").GetComponent<Text>().text = "射程";
                propertyList[propertyIndex].Find("value").GetComponent<Text>().text = "+" + bulletInfo.movedistance.ToString();
                propertyList[propertyIndex].gameObject.SetActive(true);
                propertyIndex += 1;
            }
            if (bulletInfo.movespeed > 0)
            {
                propertyList[propertyIndex].Find("type").GetComponent<Text>().text = "移速";
                propertyList[propertyIndex].Find("value").GetComponent<Text>().text = "+" + bulletInfo.movespeed.ToString();
                propertyList[propertyIndex].gameObject.SetActive(true);
                propertyIndex += 1;
            }


        }
    }

}
