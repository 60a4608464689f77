/*
 * Drives the store screen, which lists remote-purchase goods on a coin page and a diamond page.
 * Start caches the currency labels and the goods panel template, wires the buttons, then calls
 * RefreshCurView. That call rebuilds both goods lists from config, redraws the current page
 * through SelectPage and InitGoods, and updates the balances. A purchase goes through a
 * confirmation message box before the request is sent. SetCurStorePage only records a page, which
 * is shown at the next SelectPage call.
 */
using GameFramework;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace LANVAZA.UI
{
	public class StoreViewScript
	{
		private List<lanvaza_goods> goldList = new List<lanvaza_goods>();
		private List<lanvaza_goods> diamondList = new List<lanvaza_goods>();
		/// <summary>
		/// Goods panels for the current page; InitGoods indexes this list in step with the goods
		/// list, so panel i shows goods i.
		/// </summary>
		private List<Transform> panelList = new List<Transform>();
		private List<Button> pageButtons = new List<Button>();
		private Text gameDiamondNum;
		private Text gameGoldNum;

		/// <summary>
		/// Template for one goods entry; RefreshCurView adds it to panelList before any panels are
		/// laid out.
		/// </summary>
		private Transform panelTemp;
		private Button curSelectPageButton;
		private lanvaza_goods curWantBuyGoodsInfo;

		/// <summary>
		/// The page SelectPage last showed; it defaults to coins and is the page RefreshCurView
		/// redraws.
		/// </summary>
		private StorePageType curStorePageView = StorePageType.Gold;

		public void Start(CustomView view)
		{
			this.gameDiamondNum = view.transform.Find("Top/GameDiamond/Num").GetComponent<Text>();
			this.gameGoldNum = view.transform.Find("Top/GameCoin/Text").GetComponent<Text>();
			this.panelTemp = view.transform.Find("Center/PanelBg/ScrollView/Viewport/Goodss/Goods");

			InitButtonEvent(view);
			RefreshCurView(view, null);
		}

		private void BuyGoods(int goodsId)
        {
			TcpSendMsgFunc.SendShopBuyCoin(goodsId);
        }

        private void InitGoods(List<lanvaza_goods> goodsList)
		{
			// The loop below indexes panelList up to goodsList.Count, so it relies on this call
			// leaving at least that many panels.
			ZFXDUIUtil.InitPanelCount(ref panelList, goodsList.ToArray(), panelTemp);
			for (int i = 0; i < goodsList.Count; i++)
			{
				Text GoodsNumText = panelList[i].transform.Find("GoodsNum").GetComponent<Text>();
				Image GoodsImage = panelList[i].transform.Find("TargetImage").GetComponent<Image>();
				Button ConfirmButton = panelList[i].transform.Find("ConfirmButton").GetComponent<Button>();
				Image IconImage = panelList[i].transform.Find("Award/Icon").GetComponent<Image>();
				Text RewardNum = panelList[i].transform.Find("Award/Num").GetComponent<Text>();
				Text ConfirmButtonText = ConfirmButton.transform.Find("Num").GetComponent<Text>();
				Image PaymentImage = ConfirmButton.transform.Find("moneyIcon").GetComponent<Image>();
				Image UnitImage = ConfirmButton.transform.Find("danwei").GetComponent<Image>();

				panelList[i].gameObject.SetActive(true);
				GoodsNumText.text = goodsList[i].count.ToString();
				LANVAZAUtil.SetGoodsIcon(GoodsImage, goodsList[i].asset);
				ConfirmButtonText.text = goodsList[i].money_number.ToString();
				LANVAZAUtil.SetMoneyIcon(PaymentImage, goodsList[i].money_type);
				// Clears handlers from the last time this panel was filled, so reusing a panel
				// across page switches leaves only one purchase handler on it.
				ConfirmButton.onClick.RemoveAllListeners();
				ConfirmButton.onClick.AddListener(() =>
				{
					GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
					lanvaza_goods curWantBuyGoodsInfo = null;

					// The clicked button is a direct child of its panel, so its parent identifies
					// the panel and, through the shared index, the goods; if no panel matches,
					// nothing is bought.
					var goodsPanelTransform = EventSystem.current.currentSelectedGameObject.transform;
					for (int j = 0; j < panelList.Count; j++)
					{
						if (goodsPanelTransform.parent == panelList[j])
						{
							curWantBuyGoodsInfo = goodsList[j];
						}
					}
					if (curWantBuyGoodsInfo == null)
					{
						return;
					}

					// The purchase request is sent only from the confirm callback; the cancel
					// callback just closes the box.
					Singleton<UIManager>.Instance.OpenMessageBox(curWantBuyGoodsInfo.confirm_agin_content, "confirm", () =>
					{
						TcpSendMsgFunc.SendShopBuyCoin(curWantBuyGoodsInfo.id);
						curWantBuyGoodsInfo = null;
						Singleton<UIManager>.Instance.CloseMessageBox();
					}, "取消", () =>
					{
						Singleton<UIManager>.Instance.CloseMessageBox();
					});
				});
			}
		}


		private void InitButtonEvent(CustomView view)
		{
			Button BackButton = view.transform.Find("Top/BackButton").GetComponent<Button>();
			BackButton.onClick.RemoveAllListeners();
			BackButton.onClick.AddListener(() =>
			{
				GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
				Singleton<UIManager>.Instance.CloseUI("Assets/LANVAZA/UI/Store/Resources/Store/UI_Store.prefab", true);
				Singleton<UIManager>.Instance.OpenUI("Assets/LANVAZA/UI/MainMenu/Resources/MainMenu/UI_MainMenu.prefab", false);
			});

			// 子pageButton
			Button GoldPageButton = view.transform.Find("Center/PanelBg/GoldButton").GetComponent<Button>();
			Button DiamondPageButton = view.transform.Find("Center/PanelBg/DiamondButton").GetComponent<Button>();
			       
            // The order matters: SelectPage picks the highlighted button with
            // pageButtons[(int)type], so Diamond must map to index 0 and Gold to index 1.
            this.pageButtons.Add(DiamondPageButton);
            this.pageButtons.Add(GoldPageButton);

            GoldPageButton.onClick.RemoveAllListeners();
			GoldPageButton.onClick.AddListener(() =>
			{
				GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
				this.SelectPage(StorePageType.Gold);
			});

			DiamondPageButton.onClick.RemoveAllListeners();
			DiamondPageButton.onClick.AddListener(() =>
			{
				GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
				this.SelectPage(StorePageType.Diamond);
			});


			Button diamondPageButton = view.transform.Find("Top/GameDiamond/Button").GetComponent<Button>();
			// These top-bar buttons switch pages only when another page is showing, which avoids
			// rebuilding the page already on screen.
			diamondPageButton.onClick.AddListener(() =>
			{
				GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
				if (curStorePageView != StorePageType.Diamond)
				{
					this.SelectPage(StorePageType.Diamond);
				}
			});

			Button coinPageButton = view.transform.Find("Top/GameCoin/Button").GetComponent<Button>();
			coinPageButton.onClick.AddListener(() =>
			{
				GameFramework.Singleton<AudioManager>.Instance.PlayAudio("Assets/Resources/Audios/MainMenu/click.wav");
				if (curStorePageView != StorePageType.Gold)
				{
					this.SelectPage(StorePageType.Gold);
				}
			});


		}

		public void RefreshCurView(CustomView view, IMessage message)
		{
			// The guard keeps repeated refreshes from adding the template twice.
			if (!panelList.Contains(panelTemp))
			{
				this.panelList.Add(this.panelTemp);
			}

			// Only goods bought remotely are listed. The Contains checks below stop entries piling
			// up when the view is refreshed more than once, and goods paid in any other currency
			// are ignored.
			lanvaza_goods[] goodss = Array.FindAll(SingletonPtr<ConfigData>.Instance.lanvaza_goodss, c => c.buy_type == exchange_goods_type.remote);

			for (int i = 0; i < goodss.Length; i++)
			{
				if (goodss[i].money_type == exchange_currency_type.coin)
				{
					if (!goldList.Contains(goodss[i]))
					{
						goldList.Add(goodss[i]);
					}
				}
				else if (goodss[i].money_type == exchange_currency_type.diamond)
				{
					if (!diamondList.Contains(goodss[i]))
					{
						diamondList.Add(goodss[i]);
					}
				}
			}

			// Redraws the current page, including one set earlier by SetCurStorePage, then
			// refreshes the balance labels.
			SelectPage(curStorePageView);
			RefreshItemProfile();
		}

        private void SelectPage(StorePageType type)
        {
            this.curStorePageView = type;
            switch (type)
            {
                case StorePageType.Diamond:  this.InitGoods(this.diamondList); break;
                case StorePageType.Gold: this.InitGoods(this.goldList); break;
            }
            // Turns off the previous highlight before lighting the new one; on the first call
            // there is no previous button.
            if (this.curSelectPageButton != null)
            {
                this.curSelectPageButton.transform.Find("Select").gameObject.SetActive(false);
            }

            this.curSelectPageButton = this.pageButtons[(int)type];
            this.curSelectPageButton.transform.Find("Select").gameObject.SetActive(true);
        }

        private void RefreshItemProfile()
		{
			this.gameGoldNum.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.coin).ToString();
			this.gameDiamondNum.text = SingletonPtr<ProfileData>.Instance.GetMoneyNumByType((int)MoneyType.diamond).ToString();
		}

		public void SetCurStorePage(CustomView view, IMessage message)
		{
			// The body is expected to hold the page's boxed int value; the page is not rebuilt
			// here.
			StorePageType pageType = (StorePageType)(int)message.Body;
			this.curStorePageView = pageType;
		}
    }
}
