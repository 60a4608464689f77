/*
 * Fills the hangar skin panel for one aircraft: it finds that aircraft's skins in the config and
 * gives each list item a name, an icon and one of three states (equipped, owned or for sale). Each
 * state has its own buttons, and those buttons send use or buy requests. The view's transforms are
 * looked up once and cached in fields, so RefreshSkinPanel can be called again and again. Choosing
 * an item moves a single "select" marker and redraws the shared model preview, description and
 * stat rows through SelectSkin.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LANVAZA.UI
{
	/// <summary>
	/// 机库视图皮肤面板
	/// </summary>
	public class HangarSkinViewScript
	{
		//皮肤面板
		private Transform skinPanel;
		//皮肤预览模型
		private Transform skinModel;
		/// <summary>
		/// Template item; it becomes element 0 of skinItemsList when the transforms are first
		/// cached.
		/// </summary>
		private Transform skinDefaultItem;

		/// <summary>
		/// Item transforms. Position i shows configList[i], and the click handlers find an item's
		/// skin through its sibling index.
		/// </summary>
		private List<Transform> skinItemsList = new List<Transform>();

		//当前选择的飞机选项
		private Transform curSelectSkin;
		/// <summary>
		/// The UseButton of the equipped skin, kept so its interactable flag can be restored when
		/// another item becomes the equipped one.
		/// </summary>
		private Transform curUseSkin;
		//皮肤描述
		private Text descriptionText;
		/// <summary>
		/// Stat rows found by child names "0", "1", … in order. SetContext fills them from index 0
		/// upward.
		/// </summary>
		private List<Transform> propertyList = new List<Transform>();
		//当前想购买的皮肤Id
		int curWantBuySkinId = -1;

		/// <summary>
		/// Caches the view's transforms early, so later refreshes skip the lookups.
		/// </summary>
		public void Start(CustomView view)
		{
			SetLocalComponentAndTransform(view);
		}

		public void RefreshSkinPanel(CustomView view, IMessage message)
		{
			// The message body must be an int index into lanvaza_aircrafts, not an aircraft id.
			int curAircraftIndex = (int)message.Body;
			SetLocalComponentAndTransform(view);
			int aircraftId = SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts[curAircraftIndex].id;
			// Keeps only the skins whose aircraft_id matches. Their order sets which list item
			// shows which skin.
			lanvaza_aircraft_skin[] configList = Array.FindAll(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, c => c.aircraft_id == aircraftId);

			// skinItemsList must hold at least configList.Length items after this, because the
			// loop reads skinItemsList[i] for every config entry.
			ZFXDUIUtil.InitPanelCount(ref skinItemsList, configList, skinDefaultItem);
			// Cleared so the first equipped skin found in this pass, or item 0 as a fallback, gets
			// selected.
			curSelectSkin = null;
			for (int i = 0; i < configList.Length; i++)
			{
				Image icon = skinItemsList[i].transform.Find("icon/Image").GetComponent<Image>();
				Text skinName = skinItemsList[i].transform.Find("Text").GetComponent<Text>();
				Transform greenTip = skinItemsList[i].transform.Find("greenTip");
				Transform redTip = skinItemsList[i].transform.Find("redTip");
				Button buyButton = skinItemsList[i].transform.Find("BuyButton").GetComponent<Button>();
				Button useButton = skinItemsList[i].transform.Find("UseButton").GetComponent<Button>();
				Button selectButton = skinItemsList[i].GetComponent<Button>();
				Image moneyIcon = skinItemsList[i].Find("BuyButton/Money/icon").GetComponent<Image>();
				Text moneyNum = skinItemsList[i].Find("BuyButton/Money/Num").GetComponent<Text>();
				Transform select = skinItemsList[i].Find("select");
				lanvaza_goods goodsInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.item_id == configList[i].id);

				selectButton.onClick.RemoveAllListeners();
				selectButton.onClick.AddListener(() =>
				 {
					 AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
					 // Finds the clicked item by matching the selected GameObject against the
					 // list. Its index then picks the skin from configList.
					 Transform curItem = EventSystem.current.currentSelectedGameObject.transform;
					 for (int j = 0; j < skinItemsList.Count; j++)
					 {
						 if (skinItemsList[j] == curItem)
						 {
							 Debug.Log("select skin " + j);
							 SelectSkin(j, configList[j].id);
							 break;
						 }
					 }
				 });
				skinName.text = configList[i].name;
				LANVAZAUtil.SetGoodsIcon(icon, goodsInfo.asset);
				useButton.onClick.RemoveAllListeners();
				buyButton.onClick.RemoveAllListeners();
				// Every item starts hidden and unmarked, because items are reused between
				// refreshes. Only the branch below shows the parts that fit the item's state.
				greenTip.gameObject.SetActive(false);
				redTip.gameObject.SetActive(false);
				useButton.gameObject.SetActive(false);
				buyButton.gameObject.SetActive(false);
				select.gameObject.SetActive(false);
				useButton.transform.Find("Used").gameObject.SetActive(false);
				useButton.transform.Find("Has").gameObject.SetActive(false);

				// With no skins owned (null) every item shows as for sale
				if (SingletonPtr<ProfileData>.Instance.ProfileSkin != null && Array.Find(SingletonPtr<ProfileData>.Instance.ProfileSkin, c => c == configList[i].id) != 0)
				{
					//飞机列表里有
					if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => c.skin_id == configList[i].id) != null)
					{
						// The equipped skin is selected when the panel opens, unless an earlier
						// item already took the selection.
						if (curSelectSkin == null)
							SelectSkin(i, configList[i].id);
						// The previous used button gets its interactable flag back before the
						// field moves to this item. Only the latest equipped item stays disabled.
						if (curUseSkin == null)
							curUseSkin = useButton.transform;
						else
						{
							curUseSkin.GetComponent<Button>().interactable = true;
							curUseSkin = useButton.transform;
						}
						useButton.interactable = false;
						useButton.transform.Find("Used").gameObject.SetActive(true);

					}
					else//没有的话就是未使用
					{
						useButton.onClick.RemoveAllListeners();
						useButton.transform.Find("Has").gameObject.SetActive(true);
						useButton.onClick.AddListener(() =>
						{
							AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");

							// The button's parent is the list item. Its sibling index maps back to
							// configList, so the use request carries the current aircraft id and
							// this skin's id.
							Transform curItem = EventSystem.current.currentSelectedGameObject.transform.parent;
							int curItemIndex = Array.Find(skinItemsList.ToArray(), c => c == curItem).GetSiblingIndex();
							TcpSendMsgFunc.SendAircraftUseSkin(aircraftId,configList[curItemIndex].id);
						});
					}

					greenTip.gameObject.SetActive(true);
					useButton.gameObject.SetActive(true);
				}
				else
				{
					// You can only buy a skin if you own its aircraft. Otherwise the buy button
					// shows but is disabled.
					if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => c.id == configList[i].aircraft_id) == null)
						buyButton.interactable = false;
					else
						buyButton.interactable = true;
					redTip.gameObject.SetActive(true);
					buyButton.gameObject.SetActive(true);
					LANVAZAUtil.SetMoneyIcon(moneyIcon, goodsInfo.money_type);
					moneyNum.text = goodsInfo.money_number.ToString();
					buyButton.onClick.RemoveAllListeners();
					buyButton.onClick.AddListener(() =>
					{
						AudioManager.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
						Transform curItem = EventSystem.current.currentSelectedGameObject.transform.parent;
                        int curItemIndex = Array.Find(skinItemsList.ToArray(), c => c == curItem).GetSiblingIndex();
                        // The aircraft ownership is checked again when the button is clicked. If
                        // the aircraft isn't owned, a notice box opens and no buy request is sent.
                        if (Array.Find(SingletonPtr<ProfileData>.Instance.ProfileAircrafts, c => c.id == configList[curItemIndex].aircraft_id) == null)
						{
							UIManager.Instance.OpenMessageBox("请先购买飞机", "confirm", () =>UIManager.Instance.CloseMessageBox());
							return;
						}
						Debug.Log("configList[curItemIndex].id = " + configList[curItemIndex].id);
						lanvaza_goods goods = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.item_id == configList[curItemIndex].id);
						// The goods entry's confirm text is the prompt. Confirming sends the buy
						// request and closes the box, and cancel only closes it.
						UIManager.Instance.OpenMessageBox(goods.confirm_agin_content, "confirm", () =>
						{
							TcpSendMsgFunc.SendAircraftBuySkin(configList[curItemIndex].id);
							UIManager.Instance.CloseMessageBox();
						}, "取消", UIManager.Instance.CloseMessageBox);
					});

				}
				// On the last item, if no equipped skin was selected, the first item is selected
				// so the preview never stays empty. For example, with three for-sale skins, item 0
				// gets selected when i is 2.
				if (curSelectSkin == null && i == configList.Length - 1 && skinItemsList[0] != null)
				{
					SelectSkin(0, configList[0].id);
				}
			}
		}

		private void SetLocalComponentAndTransform(CustomView view)
		{
            // Runs the lookups only once. After that, skinPanel is set and later calls return at
            // once.
            if (skinPanel == null)
			{
				skinPanel = view.transform.Find("Skin");

				skinModel = skinPanel.Find("PropertyBg/Model");
				skinDefaultItem = skinPanel.Find("ScrollView/Viewport/Skins/Skin0");
				// Puts the template at the front of skinItemsList, so it also serves as the first
				// skin item.
				skinItemsList.Add(skinDefaultItem);

				descriptionText = skinPanel.Find("PropertyBg/DescriptionBg/Description").GetComponent<Text>();
				Transform property = skinPanel.Find("PropertyBg/DescriptionBg/property");
				for (int i = 0; i < property.GetChildCount(); i++)
				{
					propertyList.Add(property.Find(i.ToString()));
				}
			}
		}

		private void SelectSkin(int itemIndex, int skinId)
		{
            // Only one "select" marker is visible at a time. The previous one is hidden before the
            // new one is shown.
            if (curSelectSkin != null)
				curSelectSkin.gameObject.SetActive(false);
			curSelectSkin = skinItemsList[itemIndex].Find("select");
			curSelectSkin.gameObject.SetActive(true);
			// The skin id is matched against the goods item_id. That goods entry then drives both
			// the model preview and the text.
			lanvaza_goods goodsInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.item_id == skinId);
			SetPreView(goodsInfo);
			SetContext(goodsInfo.item_id);
		}
        private void SetPreView(lanvaza_goods goodsInfo)
		{
			lanvaza_aircraft_skin skin = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, c => c.id == goodsInfo.item_id);
			LANVAZAUtil.SetAircraftMode(skinModel, skin);
        }


		/// <summary>
		/// Looks up the skin config again by id and writes its description and stat bonuses into
		/// the shared rows.
		/// </summary>
		private void SetContext(int skinId)
		{
			lanvaza_aircraft_skin skinConfig = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, c => c.id == skinId);
			descriptionText.text = skinConfig.context;
			for (int i = 0; i < propertyList.Count; i++)
			{
				propertyList[i].gameObject.SetActive(false);
			}
			// Only stats above zero get a row, packed from row 0 in the order att, crit, def, hp,
			// movespeed. For example, crit 5 and hp 10 with the others at 0 show "暴击 +5" in row 0
			// and "血值 +10" in row 1. The property container needs as many rows as a skin can have
			// positive stats.
			int count = 0;
			if (skinConfig.att > 0)
			{
				propertyList[count].Find("type").GetComponent<Text>().text = "攻击";
				propertyList[count].Find("value").GetComponent<Text>().text = "+" + skinConfig.att;
				propertyList[count++].gameObject.SetActive(true);
			}
			if (skinConfig.crit > 0)
			{
				propertyList[count].Find("type").GetComponent<Text>().text = "暴击";
				propertyList[count].Find("value").GetComponent<Text>().text = "+" + skinConfig.crit;
				propertyList[count++].gameObject.SetActive(true);
			}
			if (skinConfig.def > 0)
			{
				propertyList[count].Find("type").GetComponent<Text>().text = "防御";
				propertyList[count].Find("value").GetComponent<Text>().text = "+" + skinConfig.def;
				propertyList[count++].gameObject.SetActive(true);
			}
			if (skinConfig.hp > 0)
			{
				propertyList[count].Find("type").GetComponent<Text>().text = "血值";
				propertyList[count].Find("value").GetComponent<Text>().text = "+" + skinConfig.hp;
				propertyList[count++].gameObject.SetActive(true);
			}
			if (skinConfig.movespeed > 0)
			{
				propertyList[count].Find("type").GetComponent<Text>().text = "移速";
				propertyList[count].Find("value").GetComponent<Text>().text = "+" + skinConfig.movespeed;
				propertyList[count++].gameObject.SetActive(true);
			}
		}
	}
}
