/*
 * Drives the wing-plane screen of a CustomView. Start has to run InitButtonEvent and
 * SetLocalComponentAndTransform before RefreshCurView, because the refresh toggles the cached
 * buttons, fills the cached widgets and walks the cloned list items. The plane list, level rows
 * and goods rows come from the ConfigData singleton, and owned planes, fighting planes and
 * balances come from the ProfileData singleton. The list holds one clone per config entry, and
 * curSelectIndex ties list position, config row and the button handlers together. Buttons send
 * upgrade, use, unuse and buy requests over TCP, some after a confirmation box, and two handlers
 * replay success effects.
 */
using GameFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace LANVAZA.UI
{
    /// <summary>
    /// Plain class with no base type; its owner calls Start, RefreshCurView, UpdateProfileItem and
    /// the success handlers itself and passes in its CustomView.
    /// </summary>
    public class WingPlaneViewScript
    {
        private Button backButton; //返回按钮

        private Button levelUpButton; //升级
        private Button fightButton; //上阵按钮
        private Button cancelFightButton; //下阵按钮
        private Button buyButton; //购买按钮

        /// <summary>
        /// Template list entry; clones are parented beside it, and the template itself is never
        /// added to wingPlaneTransforms.
        /// </summary>
        private Transform tempWingPlaneItem; //WingPlane子飞机

        private Image model;                    //WingPlane模型
        private Text name;      //WingPlane名字
        private Text curLevelText; //WingPlane当前等级
        private Text nextLevelText; //WingPlane升级等级
        private Image moneyIcon;    //钱币类型图标
        private Text moneyNumText;  //所需钱币数量文本

        /// <summary>
        /// Stat bars; SelectWingPlane scales each raw stat into a fraction before assigning it.
        /// </summary>
        private Slider attack;
        private Slider attackSpeed;
        private Slider attackRange;
        private Slider bulletSpeed;
        private Slider crit;

        private Text goldNum; //金币数量文本
        private Text diamondNum; //砖石数量文本

        private Text skillnameText;     //技能名称
        private Text skillContentText;  //技能描述

        /// <summary>
        /// Clone i corresponds to config entry i, and the clone's name suffix holds the same i;
        /// InitWingPlane and the click handler both rely on this alignment.
        /// </summary>
        private List<Transform> wingPlaneTransforms = new List<Transform>();
        /// <summary>
        /// Filled from children of skill_list looked up by the names "0", "1", and so on.
        /// </summary>
        private List<Button> skillList = new List<Button>();

        /// <summary>
        /// Index into both the config plane array and wingPlaneTransforms; button handlers read it
        /// when clicked, so they act on the selection current at that moment.
        /// </summary>
        private int curSelectIndex; //当前选中的飞机
        /// <summary>
        /// The "select" child of the chosen clone; it stays null until the first SelectWingPlane
        /// call, which only then has no previous marker to hide.
        /// </summary>
        private Transform curSelectTip; //当前选中飞机的图标

        private Text contentText;    //飞机描述

        /// <summary>
        /// Kept as Transforms without GetComponent, so a missing node leaves the field null;
        /// UseSuccess and UnlockSuccess test for that.
        /// </summary>
        private Transform effect_use;       //使用成功特效
        private Transform effect_unlock;    //解锁成功特效

        public void Start(CustomView view)
        {
            // Buttons must be cached before RefreshCurView, which shows and hides them per
            // selection.
            InitButtonEvent(view);
            SetLocalComponentAndTransform(view);

            // Selects the first configured plane; SelectWingPlane(0) indexes
            // wingPlaneTransforms[0], so at least one config entry must exist.
            curSelectIndex = 0;

            // The message argument is ignored by the refresh, so null is passed.
            RefreshCurView(view, null);
        }

        //设置需要的控件和模型(只获取一次)
        public void SetLocalComponentAndTransform(CustomView view)
        {
            // Each path must exist in the prefab: Transform.Find returns null for a missing child,
            // and the chained GetComponent then throws.
            goldNum = view.transform.Find("Top/BG/Glod/Num").GetComponent<Text>();
            diamondNum = view.transform.Find("Top/BG/Diamond/Num").GetComponent<Text>();

            effect_use = view.transform.Find("Effect/use_success");
            effect_unlock = view.transform.Find("Effect/unlock_success");

            this.tempWingPlaneItem = view.transform.Find("Center/ScrollView/Viewport/Wingplanes/WingPlane");

            this.model = view.transform.Find("Center/Panel/plane/model").GetComponent<Image>();
            this.name = view.transform.Find("Center/Panel/plane/name/Text").GetComponent<Text>();
            this.curLevelText = view.transform.Find("Center/Panel/plane/level_info/cur_level").GetComponent<Text>();
            this.nextLevelText = view.transform.Find("Center/Panel/plane/level_info/next_level").GetComponent<Text>();
            this.moneyIcon = view.transform.Find("Center/Panel/plane/level_info/money_icon").GetComponent<Image>();
            this.moneyNumText = view.transform.Find("Center/Panel/plane/level_info/money_num").GetComponent<Text>();

            this.attack = view.transform.Find("Center/Panel/property/info/Attack").GetComponent<Slider>();
            this.attackSpeed = view.transform.Find("Center/Panel/property/info/AttackSpeed").GetComponent<Slider>();
            this.attackRange = view.transform.Find("Center/Panel/property/info/AttackRange").GetComponent<Slider>();
            this.bulletSpeed = view.transform.Find("Center/Panel/property/info/BulletSpeed").GetComponent<Slider>();
            this.crit = view.transform.Find("Center/Panel/property/info/Crit").GetComponent<Slider>();

            // Children are fetched by name rather than by position, so with childCount 3 they must
            // be named "0", "1" and "2"; a differently named child makes Find return null and
            // GetComponent throw.
            Transform skillTransform = view.transform.Find("Center/Panel/skill/skill_list");
            for (int index = 0; index < skillTransform.childCount; index++ )
            {
                skillList.Add(skillTransform.Find(index.ToString()).GetComponent<Button>());
            }
            this.skillnameText = view.transform.Find("Center/Panel/skill/skill_name").GetComponent<Text>();
            this.skillContentText = view.transform.Find("Center/Panel/skill/skill_content").GetComponent<Text>();

            this.contentText = view.transform.Find("Center/Panel/content").GetComponent<Text>();

            //生成指定数量Item
            lanvaza_wingplane[] wingPlaneInfos = SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes;
            for (int i = 0; i < wingPlaneInfos.Length; i++)
            {
                // SetParent with one argument keeps the world transform, which can change
                // localScale under the new parent, so the template's local scale is copied back
                // right after.
                Transform clone = UnityEngine.Object.Instantiate<Transform>(this.tempWingPlaneItem);
                clone.SetParent(this.tempWingPlaneItem.parent);
                clone.localScale = this.tempWingPlaneItem.localScale;
                // The suffix is the config index; for example, entry 2 becomes "WingPlane2", and
                // the click handler in InitWingPlane parses the 2 back out.
                clone.name = "WingPlane" + i.ToString();
                // Clones are activated explicitly, so they show whatever the template's own active
                // state is.
                clone.gameObject.SetActive(true);
                wingPlaneTransforms.Add(clone);
            }
        }

        //添加按钮事件
        public void InitButtonEvent(CustomView view)
        {
            this.backButton = view.transform.Find("Top/BG/BackButton").GetComponent<Button>();
            // Plays the click sound, closes this screen's prefab, then opens the main menu prefab.
            this.backButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlane.prefab", true);
                Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
            });

            this.levelUpButton = view.transform.Find("Center/Panel/level_up_button").GetComponent<Button>();
            this.levelUpButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                
                // The level-up button is only shown for owned planes (see SelectWingPlane), so a
                // profile record for the selected id is expected here; its level picks the config
                // rows below.
                int curLevel = LANVAZAUtil.Find<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane,
                    delegate(ProfileWingPlane c)
                    {
                        return c.id == SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id;
                    }).level;

                // The row for the current level supplies the upgrade cost, meaning cost is read
                // from the level being left, not the one being reached.
                lanvaza_wingplane_level curWingPlaneLevelInfo = LANVAZAUtil.Find<lanvaza_wingplane_level>(
                    SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels, 
                    delegate(lanvaza_wingplane_level c)
                    {
                        return c.wingplane_id == SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id && c.level == curLevel;
                    });

                // Upgrading is allowed only if a config row exists for curLevel + 1; for example,
                // with rows for levels 1 to 5 and curLevel 5 there is no level 6 row, so the
                // max-level box is shown.
                if (LANVAZAUtil.Exists<lanvaza_wingplane_level>(SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels, 
                    delegate(lanvaza_wingplane_level c)
                    {
                        return c.wingplane_id == SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id && c.level == curLevel + 1;
                    }))
                {
                    // Balance is read for the row's money type; for example, a cost of 500 against
                    // a balance of 400 opens the insufficient-currency box instead.
                    if (SingletonPtr<ProfileData>.Instance.GetMoneyNumByType(curWingPlaneLevelInfo.cost_money_type) >= curWingPlaneLevelInfo.cost_money_count)
                    {
                        // Confirming only sends the level-up request and closes the box; no
                        // profile value is changed locally here.
                        Singleton<UIManager>.Instance.OpenMessageBox("是否花费" + curWingPlaneLevelInfo.cost_money_count + "金币升级", "confirm", delegate()
                        {
                            TcpSendMsgFunc.SendWingPlaneLevelup(SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id);

                            Singleton<UIManager>.Instance.CloseMessageBox();
                        }, "取消", delegate()
                        {
                            Singleton<UIManager>.Instance.CloseMessageBox();
                        });
                    }
                    else
                    {
                        // CloseMessageBox is passed as a method group, so confirming just closes
                        // this notice.
                        Singleton<UIManager>.Instance.OpenMessageBox("货币不足", "确认", 
                            Singleton<UIManager>.Instance.CloseMessageBox, 
                            string.Empty, null);
                    }
                }
                else
                {
                    Singleton<UIManager>.Instance.OpenMessageBox("飞机已是最高等级", "确认", 
                        Singleton<UIManager>.Instance.CloseMessageBox, 
                        string.Empty, null);
                }
            });

            this.fightButton = view.transform.Find("Center/Panel/fight_button").GetComponent<Button>();
            this.fightButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
                
                // Sends the use request for whatever plane is selected when clicked;
                // SelectWingPlane shows this button only for owned planes that are not fighting.
                TcpSendMsgFunc.SendUseWingPlane(SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id);
            });

            this.cancelFightButton = view.transform.Find("Center/Panel/cancelfight_button").GetComponent<Button>();
            this.cancelFightButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                // Counterpart of the fight button, shown only for owned planes already in the
                // fighting list.
                TcpSendMsgFunc.SendUnuseWingPlane(SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[curSelectIndex].id);
            });

            this.buyButton = view.transform.Find("Center/Panel/buy_button").GetComponent<Button>();
            this.buyButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                // The goods row is matched by item_id equal to the selected plane's id, so the buy
                // request's item_id is that same plane id; price, money type and confirmation text
                // all come from this row.
                lanvaza_goods goodsInfo = LANVAZAUtil.Find<lanvaza_goods>(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, 
                delegate(lanvaza_goods c)
                {
                    return c.item_id == SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[this.curSelectIndex].id;
                });

                if (SingletonPtr<ProfileData>.Instance.GetMoneyNumByType(goodsInfo.money_type) >= goodsInfo.money_number)
                {
                    Singleton<UIManager>.Instance.OpenMessageBox(goodsInfo.confirm_agin_content, "confirm", delegate()
                    {
                        TcpSendMsgFunc.SendBuyWingPlane(goodsInfo.item_id);
                        
                        Singleton<UIManager>.Instance.CloseMessageBox();

                    }, "取消", delegate()
                    {
                        Singleton<UIManager>.Instance.CloseMessageBox();
                    });
                }
                else
                {
                    Singleton<UIManager>.Instance.OpenMessageBox("货币不足", "确认", 
                        Singleton<UIManager>.Instance.CloseMessageBox, 
                        string.Empty, null);
                }
            });

            // Reused for both currency buttons, since neither needs to be kept after its listener
            // is attached.
            Button tempButton;

            tempButton = view.transform.Find("Top/BG/Glod/Button").GetComponent<Button>();
            tempButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlane.prefab", true);
                Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);

                // Sent after the store prefab is opened; the gold and diamond buttons differ only
                // in the StorePageType value passed.
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Gold);
            });

            tempButton = view.transform.Find("Top/BG/Diamond/Button").GetComponent<Button>();
            tempButton.onClick.AddListener(delegate()
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/WingPlane/Resources/WingPlane/UI_WingPlane.prefab", true);
                Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", false);

                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Diamond);
            });
        }

        //初始化飞机
        public void InitWingPlane(CustomView view)
        {
            // Runs on every refresh and reuses the clones made once in
            // SetLocalComponentAndTransform.
            for (int i = 0; i < wingPlaneTransforms.Count; i++)
            {
                Transform wingPlaneClone = wingPlaneTransforms[i];

                int wingPlaneId = SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes[i].id;
                LANVAZAUtil.SetWingPlane(wingPlaneClone.Find("avatar").GetComponent<Image>(), wingPlaneId);

                // A null owned list counts as owning nothing, so every plane gets the lock badge.
                if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane != null 
                    && LANVAZAUtil.Exists<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane,
                    delegate(ProfileWingPlane c)
                    {
                        return c.id == wingPlaneId;
                    }))
                {
                    // The Fight badge is only updated for owned planes; for a locked plane it is
                    // left in whatever state it already had.
                    wingPlaneClone.Find("Lock").gameObject.SetActive(false);

                    // cur_wing_plane is searched like a collection, so each plane found in it gets
                    // the Fight badge.
                    if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_wing_plane != null
                        && LANVAZAUtil.Exists<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_wing_plane,
                    delegate(ProfileWingPlane c)
                    {
                        return c.id == wingPlaneId;
                    }))
                    {
                        wingPlaneClone.Find("Fight").gameObject.SetActive(true);
                    }
                    else
                    {
                        wingPlaneClone.Find("Fight").gameObject.SetActive(false);
                    }
                }
                else
                {
                    wingPlaneClone.Find("Lock").gameObject.SetActive(true);
                }
                
                // Listeners are cleared first because this method runs on every refresh; without
                // that, each refresh would stack another listener and one click would select
                // several times.
                wingPlaneClone.GetComponent<Button>().onClick.RemoveAllListeners();
                wingPlaneClone.GetComponent<Button>().onClick.AddListener(delegate()
                {
                    Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

                    // "WingPlane" is 9 characters long, so a clone named "WingPlane3" yields
                    // Substring(9) = "3" and index 3.
                    int index = int.Parse(wingPlaneClone.name.Substring("WingPlane".Length));
                    this.SelectWingPlane(index);
                });
            }
        }

        //选择飞机
        public void SelectWingPlane(int index)
        {
            // Set before anything else, because the goods lookup below and every button handler
            // read curSelectIndex.
            curSelectIndex = index;

            //当前飞机跳动标识
            if (curSelectTip == null)
            {
                this.curSelectTip = this.wingPlaneTransforms[index].Find("select");
                this.curSelectTip.gameObject.SetActive(true);
            }
            else
            {
                // Hides the previous marker before showing the new one; choosing the same plane
                // again hides and reshows one marker, leaving it visible.
                this.curSelectTip.gameObject.SetActive(false);
                this.curSelectTip = this.wingPlaneTransforms[index].Find("select");
                this.curSelectTip.gameObject.SetActive(true);
            }

            lanvaza_wingplane[] configInfo = SingletonPtr<ConfigData>.Instance.lanvaza_wingplanes;

            // An owned plane uses its profile record; otherwise a level-1 placeholder with the
            // config id is built below so the panel can still show base stats.
            ProfileWingPlane wingPlane = null;
            if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane != null)
            {
                wingPlane = LANVAZAUtil.Find<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane,
                delegate(ProfileWingPlane c)
                {
                    return c.id == configInfo[index].id;
                });
            }

            if (wingPlane == null)
            {
                wingPlane = new ProfileWingPlane();
                wingPlane.id = configInfo[index].id;
                wingPlane.level = 1;
            }

            // The (id, level) pair must match a config row, since every field below is read from
            // it.
            lanvaza_wingplane_level wingPlaneLevelInfo = LANVAZAUtil.Find<lanvaza_wingplane_level>(SingletonPtr<ConfigData>.Instance.lanvaza_wingplane_levels,
                delegate(lanvaza_wingplane_level c)
                {
                    return (c.wingplane_id == wingPlane.id && c.level == wingPlane.level);
                });

            LANVAZAUtil.SetWingPlane(this.model, wingPlaneLevelInfo.wingplane_id);
            this.name.text = configInfo[index].name;;
            this.curLevelText.text = "lv:"+wingPlaneLevelInfo.level.ToString();
            // Computed as level + 1 with no config lookup; level 3 shows "lv:4".
            this.nextLevelText.text = "lv:" + (wingPlaneLevelInfo.level + 1).ToString();
            LANVAZAUtil.SetMoneyIcon(this.moneyIcon, wingPlaneLevelInfo.cost_money_type);
            // Shows the same current-level cost that the level-up handler checks against the
            // balance.
            this.moneyNumText.text = wingPlaneLevelInfo.cost_money_count.ToString();

            // Each stat is divided by a fixed scale; att 150 gives 150 / 300 = 0.5, and Slider
            // clamps values outside its range.
            attack.value = (float)wingPlaneLevelInfo.att / 300f;
            attack.transform.Find("Value").GetComponent<Text>().text = wingPlaneLevelInfo.att.ToString();
            // Inverted scale: attackspeed 500 gives (2000 - 500) / 2000 = 0.75, so a lower value
            // fills more of the bar.
            attackSpeed.value = (2000f - wingPlaneLevelInfo.attackspeed) / 2000f;
            attackSpeed.transform.Find("Value").GetComponent<Text>().text = wingPlaneLevelInfo.attackspeed.ToString();
            // bullet_movedistance 1000 gives 1000 / 2000 = 0.5.
            attackRange.value = wingPlaneLevelInfo.bullet_movedistance / 2000f;
            attackRange.transform.Find("Value").GetComponent<Text>().text = wingPlaneLevelInfo.bullet_movedistance.ToString();
            bulletSpeed.value = wingPlaneLevelInfo.bullet_movespeed / 2000f;
            bulletSpeed.transform.Find("Value").GetComponent<Text>().text = wingPlaneLevelInfo.bullet_movespeed.ToString();
            // crit uses a 1000 scale, so 250 gives 0.25.
            crit.value = wingPlaneLevelInfo.crit / 1000f;
            crit.transform.Find("Value").GetComponent<Text>().text = wingPlaneLevelInfo.crit.ToString();

            this.contentText.text = configInfo[index].context;

            //上阵/下阵显示
            if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane != null
                && LANVAZAUtil.Exists<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.wing_plane,
                delegate(ProfileWingPlane c)
                {
                    return c.id == configInfo[index].id;
                }))
            {
                // Owned plane: buy is hidden and level-up shown, then exactly one of fight or
                // cancel-fight is re-enabled below.
                this.buyButton.gameObject.SetActive(false);
                this.levelUpButton.gameObject.SetActive(true);

                // Both are hidden first so that only the branch below decides which one appears.
                this.fightButton.gameObject.SetActive(false);
                this.cancelFightButton.gameObject.SetActive(false);
                if (SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_wing_plane != null
                && LANVAZAUtil.Exists<ProfileWingPlane>(SingletonPtr<ProfileData>.Instance.ProfilePlayer.cur_wing_plane,
                delegate(ProfileWingPlane c)
                {
                    return c.id == configInfo[index].id;
                }))
                {
                    this.cancelFightButton.gameObject.SetActive(true);
                }
                else
                {
                    this.fightButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // Unowned plane: only the buy button remains, with its price drawn from the goods
                // row.
                this.levelUpButton.gameObject.SetActive(false);
                this.fightButton.gameObject.SetActive(false);
                this.cancelFightButton.gameObject.SetActive(false);
                this.buyButton.gameObject.SetActive(true);

                // this.curSelectIndex equals index here because it was assigned at the top of the
                // method.
                lanvaza_goods goodsInfo = LANVAZAUtil.Find<lanvaza_goods>(SingletonPtr<ConfigData>.Instance.lanvaza_goodss,
                delegate(lanvaza_goods c)
                {
                    return c.item_id == configInfo[this.curSelectIndex].id;
                });

                LANVAZAUtil.SetMoneyIcon(this.buyButton.transform.Find("moneyIcon").GetComponent<Image>(), goodsInfo.money_type);
                this.buyButton.transform.Find("moneyNum").GetComponent<Text>().text = goodsInfo.money_number.ToString();
            }
        }

        /// <summary>
        /// Order: badges are redrawn, the current selection is re-read from the profile into the
        /// panel, then balances are updated; the message is not used.
        /// </summary>
        public void RefreshCurView(CustomView view, IMessage message)
        {
            InitWingPlane(view);
            SelectWingPlane(curSelectIndex);
            UpdateProfileItem(view, null);
        }

        public void UpdateProfileItem(CustomView view, IMessage message)
        {
            // Both totals come from GetMoneyNumByType with the MoneyType enum cast to int.
            goldNum.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.coin).ToString();
            diamondNum.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.diamond).ToString();
        }

        public void UseSuccess(CustomView view, IMessage message)
        {
            // A Unity object converts to false when null or destroyed, so a missing effect node
            // only skips the sound and effect.
            if (effect_use)
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/fight.wav");

                // Disabling and then re-enabling fires OnDisable and OnEnable, so components that
                // start when enabled play again even if the effect was already active.
                this.effect_use.gameObject.SetActive(false);

                this.effect_use.gameObject.SetActive(true);
            }
        }

        public void UnlockSuccess(CustomView view, IMessage message)
        {
            // Same null-tolerant restart as UseSuccess, with the unlock effect and the buy sound.
            if (effect_unlock)
            {
                Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/buy.wav");

                this.effect_unlock.gameObject.SetActive(false);

                this.effect_unlock.gameObject.SetActive(true);
            }
        }
    }

}
