/*
 * Drives the hangar screen, where the player browses aircraft, sees which one is equipped, and
 * equips or buys the selected one. Start locates the equipped aircraft's config index, caches the
 * scene objects, and builds one button per config aircraft by cloning a template.
 * SetDefaultSelectAircraft then leads to SelectAircraft, which switches to the description tab,
 * which calls RefreshCurView, which calls RefreshHangarMainView, so every selection or tab change
 * redraws the lock icons, fight tag and buy/use controls. curSelectAircraft is a config-array
 * index shared by all of these, and it also serves as the index into aircraftButtonTransforms
 * because both lists run in the same order.
 */
using GameFramework;
using CYNOVIA.CenterService;
using System;
using System.Collections.Generic;
using UnitySocket;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LANVAZA.UI
{
    public class HangarViewScript
    {
        /// <summary>
        /// Container for the aircraft buttons; only assigned and read in this class, after
        /// SetLocalComponentAndTransform has run.
        /// </summary>
        private GameObject aircraftsParent;
        /// <summary>
        /// The one "Fight" marker currently shown in the aircraft list; SetFightingTag hides it
        /// before pointing it at another button.
        /// </summary>
        private GameObject fightTag;
        private GameObject fightingImage;
        private Image girlImage;
        private Transform effect_use;
        private Transform effect_unlock;

        private Text goldNum, diamondNum;
        private Button descriptionButton, fightButton;
        private Image moneyIconImage;
        private Text moneyNumText;

        /// <summary>
        /// One button per config aircraft, in config order, so position i matches
        /// lanvaza_aircrafts[i].
        /// </summary>
        private List<Transform> aircraftButtonTransforms = new List<Transform>();

        /// <summary>
        /// Keyed by aircraft id and filled once in LoadAssetsAndInit.
        /// </summary>
        private Dictionary<int, Sprite> aircraftAvatarAssetsMap = new Dictionary<int, Sprite>();
        private Dictionary<int, Sprite> aircraftGirlAssetsMap = new Dictionary<int, Sprite>();

        /// <summary>
        /// Indexed by casting a HangarViewState to int; Num sizes both arrays, so None has no slot.
        /// </summary>
        private Button[] childViewButtons = new Button[(int)HangarViewState.Num];
        private Transform[] childViewTransforms = new Transform[(int)HangarViewState.Num];

        /// <summary>
        /// Config index of the aircraft shown in the centre panel, not its id; it stays 0 if the
        /// equipped id matches no config entry.
        /// </summary>
        private int curSelectAircraft = 0;
        private HangarViewState curHangarViewState = HangarViewState.None;

        private CustomView customView;

        public void Start(CustomView view)
        {
            customView = view;

            // Runs before any UI setup because SelectAircraft, reached from InitAircrafts, reads
            // curSelectAircraft as the index of the equipped aircraft.
            for (int i = 0; i < ConfigData.Instance.lanvaza_aircrafts.Length; i++)
            {
                if (ConfigData.Instance.lanvaza_aircrafts[i].id == ProfileData.Instance.ProfilePlayer.cur_aircraft_id)
                    curSelectAircraft = i;
            }

            // Must come before LoadAssetsAndInit, which uses aircraftsParent, girlImage and the
            // tab arrays filled here.
            SetLocalComponentAndTransform(view);
            LoadAssetsAndInit(view);

            Button backButton = view.transform.Find("Top/BG/BackButton").GetComponent<Button>();
            // Clearing first keeps a repeated Start from stacking a second close-and-open handler
            // on the button.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() =>
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Hangar/Resources/Hangar/UI_Hangar.prefab", true);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab");
            });

            // 钻石金币界面按钮
            Button gold = view.transform.Find("Top/BG/Glod/Button").GetComponent<Button>();
            gold.onClick.AddListener(() => {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Hangar/Resources/Hangar/UI_Hangar.prefab", true);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab");
                // Sent after OpenUI so the store screen opens on the gold page rather than its
                // default page.
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Gold);
            });

            Button diamond = view.transform.Find("Top/BG/Diamond/Button").GetComponent<Button>();
            diamond.onClick.AddListener(() => {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Hangar/Resources/Hangar/UI_Hangar.prefab", true);
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab");
                Facade.Instance.SendMessageCommand("SetCurStorePage", (int)StorePageType.Diamond);
            });
        }

        private void SetLocalComponentAndTransform(CustomView view)
        {
            aircraftsParent = view.transform.Find("Bottom/ScrollView/Viewport/Aircrafts").gameObject;
            fightingImage = view.transform.Find("Bottom/Fight").gameObject;
            girlImage = view.transform.Find("Bottom/Girl").GetComponent<Image>();

            goldNum = view.transform.Find("Top/BG/Glod/Num").GetComponent<Text>();
            diamondNum = view.transform.Find("Top/BG/Diamond/Num").GetComponent<Text>();

            childViewTransforms[(int)HangarViewState.Hangar_Description] = view.transform.Find("Center/Label/Description");
            childViewTransforms[(int)HangarViewState.Hangar_Skin] = view.transform.Find("Center/Label/Skin");
            childViewTransforms[(int)HangarViewState.Hangar_Bullet] = view.transform.Find("Center/Label/Bullet");

            descriptionButton = view.transform.Find("Center/DesButton").GetComponent<Button>();
            fightButton = view.transform.Find("Center/FightButton").GetComponent<Button>();

            moneyIconImage = view.transform.Find("Center/Money/icon").GetComponent<Image>();
            moneyNumText = view.transform.Find("Center/Money/Num").GetComponent<Text>();

            effect_use = view.transform.Find("Effect/use_success");
            effect_unlock = view.transform.Find("Effect/unlock_success");


            childViewButtons[(int)HangarViewState.Hangar_Description] = view.transform.Find("Center/ButtonList/InfoButton").GetComponent<Button>();
            childViewButtons[(int)HangarViewState.Hangar_Skin] = view.transform.Find("Center/ButtonList/SkinButton").GetComponent<Button>();
            childViewButtons[(int)HangarViewState.Hangar_Bullet] = view.transform.Find("Center/ButtonList/BulletButton").GetComponent<Button>();
            // The bullet tab button is hidden at startup, but it still gets a listener below.
            childViewButtons[(int)HangarViewState.Hangar_Bullet].gameObject.SetActive(false);

            childViewButtons[(int)HangarViewState.Hangar_Description].onClick.AddListener(() => SetCurHangarViewState(HangarViewState.Hangar_Description));
            childViewButtons[(int)HangarViewState.Hangar_Skin].onClick.AddListener(() => SetCurHangarViewState(HangarViewState.Hangar_Skin));
            childViewButtons[(int)HangarViewState.Hangar_Bullet].onClick.AddListener(() => SetCurHangarViewState(HangarViewState.Hangar_Bullet));
        }

        private void LoadAssetsAndInit(CustomView view)
        {
            for (int i = 0; i < ConfigData.Instance.lanvaza_aircrafts.Length; i++)
            {
                lanvaza_aircraft aircraftInfo = ConfigData.Instance.lanvaza_aircrafts[i];
                // Dictionary.Add throws on a repeated key, so aircraft ids in the config must be
                // unique.
                aircraftAvatarAssetsMap.Add(ConfigData.Instance.lanvaza_aircrafts[i].id, LANVAZAUtil.SetAircraftAvatar(null, aircraftInfo.id));
                aircraftGirlAssetsMap.Add(ConfigData.Instance.lanvaza_aircrafts[i].id, LANVAZAUtil.SetAircraftGirl(null, aircraftInfo.id));
            }
            InitAircrafts(view);
        }


        private void InitAircrafts(CustomView view)
        {
            // The scene holds one template entry named "aircraft0"; every other entry is a copy of
            // it.
            Transform aircraft0 = aircraftsParent.transform.Find("aircraft0");
            for (int i = 0; i < ConfigData.Instance.lanvaza_aircrafts.Length; i++)
            {
                // Only list positions that have no button yet are created, so calling this again
                // does not duplicate entries.
                if (i > aircraftButtonTransforms.Count - 1)
                {
                    Transform aircraftClone;
                    // Index 0 reuses the template itself; for three aircraft the list becomes
                    // aircraft0 (template), aircraft1 and aircraft2 (copies).
                    if (i == 0)
                        aircraftClone = aircraft0;
                    else
                        aircraftClone = MonoBehaviour.Instantiate(aircraft0);

                    aircraftClone.SetParent(aircraft0.parent);
                    // Scale is copied back after reparenting so a clone matches the template's
                    // size inside the layout.
                    aircraftClone.localScale = aircraft0.localScale;
                    // The numeric suffix is the config index; the click handler in
                    // RefreshHangarMainView parses it back out of the name.
                    aircraftClone.name = "aircraft" + i.ToString();
                    aircraftButtonTransforms.Add(aircraftClone);
                    LANVAZAUtil.SetAircraftAvatar(aircraftClone.Find("avatar").GetComponent<Image>(), ConfigData.Instance.lanvaza_aircrafts[i].id);
                }
            }
            SetDefaultSelectAircraft();
        }

        /// <summary>
        /// Reapplies lock icons, click handlers and the fight tag to every button, then picks which
        /// action controls to show for the selected aircraft: none if it is already equipped, a
        /// fight button if it is owned, or a price and buy button if it is not owned.
        /// </summary>
        public void RefreshHangarMainView(CustomView view, IMessage message)
        {
            UpdateProfileItem(view, message);

            for (int i = 0; i < aircraftButtonTransforms.Count; i++)
            {
                Transform aircraftClone = aircraftButtonTransforms[i];
                // Array.Find returns null when the player's owned list has no entry with this
                // config id, and that case shows the lock overlay.
                if (Array.Find(ProfileData.Instance.ProfileAircrafts, (c) => c.id == ConfigData.Instance.lanvaza_aircrafts[i].id) == null)
                    aircraftClone.Find("Lock").gameObject.SetActive(true);
                else
                    aircraftClone.Find("Lock").gameObject.SetActive(false);

                Button button = aircraftClone.GetComponent<Button>();
                // Handlers are rebuilt on every refresh, so clearing them keeps a click from
                // running several times.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                    // For "aircraft2", Substring(8) gives "2", so SelectAircraft(2) runs; the
                    // index comes from the name, not from the loop variable.
                    SelectAircraft(int.Parse(aircraftClone.name.Substring("aircraft".Length)));
                });

                if (ProfileData.Instance.ProfilePlayer.cur_aircraft_id == ConfigData.Instance.lanvaza_aircrafts[i].id)
                {
                    SetFightingTag(i);
                }
            }

            // The large fight image shows only when the selected aircraft is also the equipped
            // one.
            if (ConfigData.Instance.lanvaza_aircrafts[curSelectAircraft].id == ProfileData.Instance.ProfilePlayer.cur_aircraft_id)
            {
                fightingImage.SetActive(true);
            }
            else
                fightingImage.SetActive(false);

            int curDisplayAircraftId = ConfigData.Instance.lanvaza_aircrafts[curSelectAircraft].id;

            // All action controls are cleared and hidden first so that each branch below only
            // turns on what it needs.
            descriptionButton.onClick.RemoveAllListeners();
            fightButton.onClick.RemoveAllListeners();
            moneyIconImage.gameObject.SetActive(false);
            moneyNumText.gameObject.SetActive(false);
            descriptionButton.gameObject.SetActive(false);
            fightButton.gameObject.SetActive(false);
            if (curDisplayAircraftId == ProfileData.Instance.ProfilePlayer.cur_aircraft_id)
            {
                descriptionButton.gameObject.SetActive(false);
                // An equipped aircraft needs no fight or buy action, so the method returns with
                // every action control hidden.
                return;
            }

            if(Array.Find(ProfileData.Instance.ProfileAircrafts, (c)=>c.id == curDisplayAircraftId) != null)
            {
                fightButton.gameObject.SetActive(true);
                fightButton.onClick.AddListener(()=>
                {
                    GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");
                    // The id is a local copy captured at refresh time, so a later selection change
                    // does not alter what this handler sends.
                    TcpSendMsgFunc.SendAircraftUseAircraft(curDisplayAircraftId);
                    Debug.Log("curSelectAircraft : " + curSelectAircraft + ", id : " + curDisplayAircraftId);
                });
            }
            else
            {
                // Not owned: descriptionButton acts as the buy button, and the price comes from
                // the goods entry whose item_id equals the aircraft id.
                descriptionButton.gameObject.SetActive(true);
                lanvaza_goods goodsInfo = Array.Find(ConfigData.Instance.lanvaza_goodss, (c) => c.item_id == curDisplayAircraftId);
                LANVAZAUtil.SetMoneyIcon(moneyIconImage, goodsInfo.money_type);
                moneyNumText.text = goodsInfo.money_number.ToString();
                moneyIconImage.gameObject.SetActive(true);
                moneyNumText.gameObject.SetActive(true);
                descriptionButton.onClick.AddListener(() =>
                {
                    GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/click.wav");

                    // The balance is checked again at click time. With enough currency a confirm
                    // box is shown that sends the buy request, otherwise a box saying the unlock
                    // failed for lack of currency.
                    if(ProfileData.Instance.GetMoneyNumByType(goodsInfo.money_type) >= goodsInfo.money_number)
                    {
                        UIManager.Instance.OpenMessageBox(goodsInfo.confirm_agin_content, "confirm", () => {
                            TcpSendMsgFunc.SendAircraftBuyAircraft(curDisplayAircraftId);
                            UIManager.Instance.CloseMessageBox();
                        }, "取消", () => UIManager.Instance.CloseMessageBox());
                    }
                    else
                        UIManager.Instance.OpenMessageBox("解锁失败：货币不足", "confirm", () => UIManager.Instance.CloseMessageBox(), string.Empty, null);
                });
                
            }
           
        }

        /// <summary>
        /// Hides the selection marker on every non-equipped entry and calls SelectAircraft for the
        /// equipped one. If no entry matches, SelectAircraft is not reached and the view state
        /// stays None.
        /// </summary>
        private void SetDefaultSelectAircraft()
        {
            for (int listId = 0; listId < aircraftButtonTransforms.Count; listId++)
            {
                if (ConfigData.Instance.lanvaza_aircrafts[listId].id == ProfileData.Instance.ProfilePlayer.cur_aircraft_id)
                {
                    // Passes curSelectAircraft, which Start set to the equipped aircraft's index,
                    // so the selection starts on the equipped aircraft.
                    SelectAircraft(curSelectAircraft);
                }
                else
                    aircraftButtonTransforms[listId].Find("select").gameObject.SetActive(false);
            }
        }

        private void SelectAircraft(int listId)
        {
            // The marker on the previous index is hidden before curSelectAircraft moves, which
            // keeps exactly one marker shown.
            aircraftButtonTransforms[curSelectAircraft].Find("select").gameObject.SetActive(false);
            curSelectAircraft = listId;
            aircraftButtonTransforms[curSelectAircraft].Find("select").gameObject.SetActive(true);

            LANVAZAUtil.SetAircraftGirl(girlImage, ConfigData.Instance.lanvaza_aircrafts[curSelectAircraft].id);
            // Always resets to the description tab, and this leads to a full redraw through
            // RefreshCurView.
            SetCurHangarViewState(HangarViewState.Hangar_Description);
        }

        private void SetFightingTag(int listId)
        {
            if (fightTag != null)
                fightTag.SetActive(false);
            fightTag = aircraftButtonTransforms[listId].Find("Fight").gameObject;
            fightTag.SetActive(true);
        }

        /// <summary>
        /// Ignores both parameters and reads the coin and diamond balances straight from
        /// ProfileData.
        /// </summary>
        public void UpdateProfileItem(CustomView view, IMessage message)
        {
            this.goldNum.text = ProfileData.Instance.GetMoneyNumByType((int)MoneyType.coin).ToString();
            this.diamondNum.text = ProfileData.Instance.GetMoneyNumByType((int)MoneyType.diamond).ToString();
        }

        /// <summary>
        /// Asks the active tab's panel to refresh for the selected config index (not the aircraft
        /// id), then redraws the main hangar controls. With state None no panel command is sent.
        /// </summary>
        public void RefreshCurView(CustomView view, IMessage message)
        {
            switch (curHangarViewState)
            {
                case HangarViewState.Hangar_Description:
                    Facade.Instance.SendMessageCommand("RefeshDescriptionPanel", curSelectAircraft);
                    break;

                case HangarViewState.Hangar_Skin:
                    Facade.Instance.SendMessageCommand("RefreshSkinPanel", curSelectAircraft);
                    break;

                case HangarViewState.Hangar_Bullet:
                    Facade.Instance.SendMessageCommand("RefreshBulletPanel", curSelectAircraft);
                    break;
            }
            RefreshHangarMainView(view, message);
        }

        private void SetCurHangarViewState(HangarViewState state)
        {
            // None has no panel or button in the arrays, so there is nothing to hide on the first
            // switch.
            if (curHangarViewState != HangarViewState.None)
            {
                childViewTransforms[(int)curHangarViewState].gameObject.SetActive(false);
                childViewButtons[(int)curHangarViewState].transform.Find("select").gameObject.SetActive(false);
            }
            curHangarViewState = state;

            childViewTransforms[(int)curHangarViewState].gameObject.SetActive(true);
            childViewButtons[(int)curHangarViewState].transform.Find("select").gameObject.SetActive(true);


            // A null message is safe here because UpdateProfileItem and RefreshHangarMainView
            // never read it.
            RefreshCurView(customView, null);
        }

        //使用成功特效
        public void UseSuccess(CustomView view, IMessage message)
        {
            if (effect_use)
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/fight.wav");
                // Turning the effect off and on again makes it replay even while it is still
                // active from the last use.
                effect_use.gameObject.SetActive(false);
                effect_use.gameObject.SetActive(true);
            }
        }

        //解锁成功特效
        public void UnlockSuccess(CustomView view, IMessage message)
        {
            // The Unity object check skips the effect when the transform is missing or destroyed.
            if (effect_unlock)
            {
                GameFramework.Singleton<AudioManager>.Instance.PlayAudio(@"Assets/Resources/Audios/MainMenu/buy.wav");
                effect_unlock.gameObject.SetActive(false);
                effect_unlock.gameObject.SetActive(true);
            }
        }
    }
}
