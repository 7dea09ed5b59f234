/*
 * Hosts the shop, which has a gold tab and a car tab. Each tab is a panel of item components
 * (UIShopGold, UIShopCar) that call back into Buy with a product ID. Buy passes the ID to
 * StoreHelper and, in the callback, applies the result to the saved profile, refreshes every item
 * and raises onProcessPurchase so screens such as car selection can rebuild. SwitchUI resets
 * labels and items before showing the chosen tab, so each switch reflects the current owned state.
 */
using UnityEngine;
using System;
using Assets.Game.Scripts.Data;
using ELROREL.Core;
using Assets.Game.Scripts.Platform;
using Assets.Game.Scripts.Model;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu("Game/UI/UIShop")]
	public class UIShop : UIBase
	{
		#region Attributes
		
		public UILabel lab_Title;
		public GameObject but_Close;
		public GameObject but_SelectGoldUI;
		public GameObject but_SelectCarUI;
		public GameObject but_RestorePurchase;
		
		public UIButton uibutton_SelectGoldUI;
		public UIButton uibutton_SelectCarUI;
		
		public UILabel lab_SelectGoldUI;
		public UILabel lab_SelectCarUI;
		public UILabel lab_RestorePurchase;
		
		public GameObject arrow_Gold;
		public GameObject arrow_Car;

		public GameObject panel_Gold;
		public GameObject panel_Car;

		public UIShopGold[] ui_ShopGolds;
		public UIShopCar[] ui_ShopCars;

		// Raised after a paid purchase has been applied and saved.
		public static event Action onProcessPurchase;

		#endregion
		
		#region Init
		
		public override void Init()
		{
			UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
			UIEventListener.Get(but_SelectGoldUI).onPress += onSelectGoldUIButtonPressHandler;
			UIEventListener.Get(but_SelectCarUI).onPress += onSelectCarUIButtonPressHandler;
			UIEventListener.Get(but_RestorePurchase).onPress += onRestorePurchaseButtonPressHandler;
		}
		
		#endregion
		
		#region Method
		
		public override void Reset()
		{
			lab_Title.text = LanguageHelper.Instance.GetString("SHOP");
			lab_SelectGoldUI.text = LanguageHelper.Instance.GetString("GOLD");
			lab_SelectCarUI.text = LanguageHelper.Instance.GetString("VEHICLE");
			lab_RestorePurchase.text = LanguageHelper.Instance.GetString("RESTORE PURCHASE");
			
			onUpdateHandler();
		}
		
		public override void Dispose()
		{
			UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
			UIEventListener.Get(but_SelectGoldUI).onPress -= onSelectGoldUIButtonPressHandler;
			UIEventListener.Get(but_SelectCarUI).onPress -= onSelectCarUIButtonPressHandler;
			UIEventListener.Get(but_RestorePurchase).onPress -= onRestorePurchaseButtonPressHandler;
		}

		/// <summary>
		/// Both tab buttons also come here; an enum value other than Gold or Car only refreshes the
		/// items and leaves the panels as they were.
		/// </summary>
		public void SwitchUI(UIShopOpenType type)
		{
			Reset();
			
			switch(type)
			{
			case UIShopOpenType.Gold:
				openGoldUI();
				break;
			case UIShopOpenType.Car:
				openCarUI();
				break;
			}
		}

		/// <summary>
		/// Hands the product to the store. Paid, the car of that productID becomes owned, or else
		/// the gold pack's gold is added; the data is saved and onProcessPurchase raised.
		/// </summary>
		public void Buy(string productID)
		{
			StoreHelper.Instance.Buy(productID, paid =>
			{
				// A payment that does not complete only shows an alert: no data is changed or
				// saved and the event is not raised.
				if(!paid)
				{
					Global.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("PAYMENT NOT COMPLETED"));
					return;
				}
				// The product ID decides the reward. One that matches a car model's productID
				// grants that car, and any other ID is treated as a gold pack whose amount comes
				// from GlobalRes.GetGold.
				CarModel carModel = GlobalRes.Instance.carModels.Find(c => c.productID == productID);
				if(carModel != null)
				{
					// A car that is already owned is not added again, so repeat purchases leave no
					// duplicates in ownedCarIDs.
					if(!GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(carModel.id))
					{
						GameLocalDataHelper.Instance.data.ownedCarIDs.Add(carModel.id);
					}
				}
				else
				{
					GameLocalDataHelper.Instance.data.gold += GlobalRes.Instance.GetGold(productID);
				}
				GameLocalDataHelper.Instance.Save();
				onUpdateHandler();
				if(onProcessPurchase != null)
				{
					onProcessPurchase();
				}
			});
		}

		/// <summary>
		/// The active tab's button gets the gray sprite and the other gets orange, with the arrow
		/// shown under the active tab.
		/// </summary>
		private void openGoldUI()
		{
			panel_Gold.SetActive(true);
			panel_Car.SetActive(false);

			uibutton_SelectGoldUI.normalSprite = "but_gray";
			uibutton_SelectCarUI.normalSprite = "but_orange";

			arrow_Gold.SetActive(true);
			arrow_Car.SetActive(false);
		}

		private void openCarUI()
		{
			panel_Gold.SetActive(false);
			panel_Car.SetActive(true);

			uibutton_SelectGoldUI.normalSprite = "but_orange";
			uibutton_SelectCarUI.normalSprite = "but_gray";

			arrow_Gold.SetActive(false);
			arrow_Car.SetActive(true);
		}

		/// <summary>
		/// Resets every gold and car item so their enabled state and owned markers follow the saved
		/// data.
		/// </summary>
		private void onUpdateHandler()
		{
			for(int i=0;i<ui_ShopGolds.Length;i++)
			{
				ui_ShopGolds[i].Reset();
			}
			for(int i=0;i<ui_ShopCars.Length;i++)
			{
				ui_ShopCars[i].Reset();
			}
		}
		
		#endregion
		
		#region Event/Delegate
		
		private void onSelectGoldUIButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				SwitchUI(UIShopOpenType.Gold);
			}
		}
		
		private void onSelectCarUIButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				SwitchUI(UIShopOpenType.Car);
			}
		}
		
		private void onRestorePurchaseButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				StoreHelper.Instance.Restore();
			}
		}
		
		private void onCloseButtonPressHandler(GameObject go,bool state)
		{
			if(!state)
			{
				Global.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
			}
		}

		#endregion
	}
}
